/*
 * Resets the part pool and launches 200 celebration pieces. 100 start from the lower left at
 * (-800, -800) and move rightward, and 100 start from the lower right and move leftward, because
 * the direction sign passed to Init mirrors their motion.
 */
using UnityEngine;

public class FinishAnimationMgr : MonoBehaviour
{
    public Pool finishAnimationParts;

    public void Init()
    {
        finishAnimationParts.Init();

        for (int i = 0; i < 100; i++)
        {
            FinishAnimationPart fap = (FinishAnimationPart)finishAnimationParts.GetPart();
            fap.GetComponent<RectTransform>().localPosition = new Vector3(-800, -800, 0);
            fap.Init(1);
        }

        for (int i = 0; i < 100; i++)
        {
            FinishAnimationPart fap = (FinishAnimationPart)finishAnimationParts.GetPart();
            fap.GetComponent<RectTransform>().localPosition = new Vector3(800, -800, 0);
            fap.Init(-1);
        }
    }
}
