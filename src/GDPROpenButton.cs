/*
 * Opens the GDPR settings on click, and hides itself when the asynchronous applicability check
 * reports that GDPR does not apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class GDPROpenButton : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(HandleClick);
        VoodooSauce.IsGDPRApplicable(HandleIsApplicableCheck);
    }

    private void HandleClick()
    {
        VoodooSauce.ShowGDPRSettings(null);
    }

    private void HandleIsApplicableCheck(bool isApplicable)
    {
        if (!isApplicable)
        {
            gameObject.SetActive(false);
        }
    }
}
