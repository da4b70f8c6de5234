using UnityEngine;
using UnityEngine.UI;

public class GameCenterButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(HandleClick);
    }

    /// <summary>
    /// Opens the platform leaderboard; what it shows depends on the sign-in started in
    /// GameSystem.Start.
    /// </summary>
    private void HandleClick()
    {
        Social.ShowLeaderboardUI();
    }

}
