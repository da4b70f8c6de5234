/*
 * Keeps exactly one of the start, game and finish menus shown, shows or hides the settings button,
 * and flashes a "+N" perfect label for one second through a coroutine. Each ShowPerfect hides the
 * label one second after its own start. A second call within that second is therefore hidden when
 * the first call's time runs out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIMgr : MonoBehaviour
{
    // References
    public GameObject startMenu;
    public GameObject gameMenu;
    public GameObject finishMenu;
    public GameObject settingsButton;
    public Text perfectOutput;

    public void ShowStartMenu()
    {
        ShowMenu(startMenu);
    }

    public void ShowGameMenu()
    {
        ShowMenu(gameMenu);
    }

    public void ShowFinishMenu()
    {
        ShowMenu(finishMenu);
    }

    /// <summary>
    /// Only one of the three menus is shown at a time.
    /// </summary>
    private void ShowMenu(GameObject menu)
    {
        startMenu.SetActive(menu == startMenu);
        gameMenu.SetActive(menu == gameMenu);
        finishMenu.SetActive(menu == finishMenu);
    }

    public void ToggleSettingsButton(bool isShown)
    {
        settingsButton.SetActive(isShown);
    }

    public void RenderPerfect(int toAdd)
    {
        StartCoroutine(ShowPerfect(toAdd));
    }

    private IEnumerator ShowPerfect(int toAdd)
    {
        perfectOutput.text = "完美 +" + toAdd;
        perfectOutput.gameObject.SetActive(true);
        yield return new WaitForSeconds(1);
        perfectOutput.gameObject.SetActive(false);
    }
}
