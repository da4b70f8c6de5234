/*
 * PurchaseDelegateGS gives the registered purchase callbacks a receiver that ignores every result.
 * GameSystem caps the frame rate, starts a game and signs the player in. It moves through home,
 * game and finish states: held mouse input is forwarded to GameMgr, and the first input leaves the
 * home screen.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseDelegateGS : IPurchaseDelegate
{

    public void OnInitializeSuccess()
    {

    }

    public void OnInitializeFailure(InitializationFailureReason reason)
    {

    }

    public void OnPurchaseComplete(string productId)
    {

    }

    public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
    {

    }
}

public class GameSystem : MonoBehaviour
{
    private GameState _gameState;

    // References
    public GameMgr gameMgr;
    public UIMgr uiMgr;

    public GameState GetGameState()
    {
        return _gameState;
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
        VoodooSauce.RegisterPurchaseDelegate(new PurchaseDelegateGS());
    }

    void Start()
    {
        InitGame(false);
        Social.localUser.Authenticate((bool success) => {
            
        });
    }

    // Update is called once per frame
    void Update()
    {
        // While the primary button or touch is held, the horizontal mouse-axis delta drives the
        // game.
        if (Input.GetMouseButton(0))
        {
            HandleDelta(Input.GetAxis("Mouse X"));
        }
    }

    public void InitGame(bool isContinue)
    {
        _gameState = GameState.home;

        gameMgr.Init();

        uiMgr.ShowStartMenu();
        uiMgr.ToggleSettingsButton(true);
    }

    public void HandleDelta(float delta)
    {
        // Any first input on the home screen switches to the game menu and still reaches GameMgr
        // in the same call.
        if (_gameState == GameState.home)
        {
            _gameState = GameState.game;
            uiMgr.ShowGameMenu();
        }
        

        gameMgr.HandleDelta(delta);
    }

    public void FinishGame(bool isSuccess)
    {
        // The guard keeps repeated calls from reopening the finish menu until InitGame resets the
        // state to home.
        if (_gameState != GameState.finish)
        {
            uiMgr.ShowFinishMenu();
            _gameState = GameState.finish;
        }
    }

}
