using UnityEngine;

public class BackgroundLight : MonoBehaviour
{
    private static float intervalLength = 12;

    private float _tl;

    // Use this for initialization
    void Awake()
    {
        _tl = 0;
    }

    void Start()
    {
        UpdateTransform();
    }

    // Update is called once per frame
    void Update()
    {
        _tl += Time.deltaTime;
        if (_tl > intervalLength) _tl -= intervalLength;
        UpdateTransform();
    }

    /// <summary>
    /// Sweeps the yaw from -30 to 30 and back over each 12-second cycle, holding at each end for
    /// 10% of a half cycle (0.6 s).
    /// </summary>
    private void UpdateTransform()
    {
        float x = -30;
        float tl = _tl;
        // Folds the second half of the cycle back onto the first, so the light returns along the
        // same path.
        if (tl > intervalLength / 2) tl = intervalLength - tl;
        float td = intervalLength / 2 * 0.1f;

        if (tl < td) x = -30;
        else if (tl < intervalLength / 2 - td) x = -30 + 60 * (tl - td) / (intervalLength / 2 - td * 2);
        else x = 30;

        transform.rotation = Quaternion.Euler(50, x, 0);
    }
}
