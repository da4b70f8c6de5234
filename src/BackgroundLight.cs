/*
 * Swings this object's rotation between yaw -30 and 30 degrees at a fixed pitch of 50 over a
 * 12-second cycle. Update advances a wrapping timer, and UpdateTransform turns that timer into an
 * angle.
 */
using UnityEngine;

public class BackgroundLight : MonoBehaviour
{
    private static float intervalLength = 12;

    private float _cycleTime;

    // Use this for initialization
    void Awake()
    {
        _cycleTime = 0;
    }

    void Start()
    {
        UpdateTransform();
    }

    // Update is called once per frame
    void Update()
    {
        _cycleTime += Time.deltaTime;
        // Subtracting keeps the overshoot so the cycle doesn't drift, and one subtraction is
        // enough while a frame lasts under 12 seconds.
        if (_cycleTime > intervalLength) _cycleTime -= intervalLength;
        UpdateTransform();
    }

    private void UpdateTransform()
    {
        float yaw = -30;
        float foldedTime = _cycleTime;
        // Folding mirrors the second half of the cycle, so 9 s maps to 3 s. holdTime is 0.6 s,
        // which gives a 0.6 s pause at each end and a 4.8 s ramp; for example, 3 s yields -30 +
        // 60*2.4/4.8 = 0.
        if (foldedTime > intervalLength / 2) foldedTime = intervalLength - foldedTime;
        float holdTime = intervalLength / 2 * 0.1f;

        if (foldedTime < holdTime) yaw = -30;
        else if (foldedTime < intervalLength / 2 - holdTime) yaw = -30 + 60 * (foldedTime - holdTime) / (intervalLength / 2 - holdTime * 2);
        else yaw = 30;

        transform.rotation = Quaternion.Euler(50, yaw, 0);
    }
}
