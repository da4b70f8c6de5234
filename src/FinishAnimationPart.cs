/*
 * A pooled confetti piece that flies in a straight line and spins for two seconds, after which
 * CanRemove reports it done.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishAnimationPart : IPoolable
{
    private float _timeLeft;
    private float _power;
    private float _angle;
    private int _dir;

    public override bool CanRemove()
    {
        return _timeLeft < 0;
    }

	public void Init(int dir)
    {
        GetComponent<Image>().color = Color.HSVToRGB(Random.Range(0f, 1f), 1f, 1f);
        _dir = dir;
        _timeLeft = 2;
        // Both arguments are ints, so the integer overload of Random.Range applies: speed is
        // 1500–3999 units per second and the launch angle 20–69 degrees.
        _power = Random.Range(1500, 4000);
        _angle = Random.Range(20, 70) * Mathf.Deg2Rad;
    }

    void Update()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.localPosition += new Vector3(Mathf.Cos(_angle) * _dir, Mathf.Sin(_angle), 0) * _power * Time.deltaTime;
        _timeLeft -= Time.deltaTime;
        // The spin rate is a tenth of the speed in degrees per second, and dir sets its sign.
        rt.rotation = Quaternion.Euler(0, 0, rt.rotation.eulerAngles.z - _power / 10 * Time.deltaTime * _dir);
        
    }
}
