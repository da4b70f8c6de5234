/*
 * Restarts the game on click, but only once the interstitial call invokes its callback, which then
 * finds the GameSystem by tag and calls InitGame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FinishButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(HandleClick);
    }

    private void HandleClick()
    {
        VoodooSauce.ShowInterstitial(() =>
        {
            GameObject.FindGameObjectWithTag("GameSystem").GetComponent<GameSystem>().InitGame(false);
        });
    }
}
