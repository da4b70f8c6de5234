using UnityEngine;
using UnityEngine.UI;

public class ScoreIncrementDisplayMgr : MonoBehaviour
{
    // References
    public Text scoreIncrementOutput;

    /// <summary>
    /// Hides the "+N" label left from the last game.
    /// </summary>
    public void Init()
    {
        scoreIncrementOutput.gameObject.SetActive(false);
    }
}
