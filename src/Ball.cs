/*
 * Pooled physics ball. Init zeroes both velocities for reuse, and CanRemove reports it removable
 * once it falls below y = -1000 or after ForceRemove hides it.
 */
using UnityEngine;

public class Ball : IPoolable
{
    private bool _forceRemove;
    public void Init()
    {
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
        _forceRemove = false;
    }

    public void SetColor(Color color)
    {
        GetComponent<MeshRenderer>().material.color = color;
    }

    public void ForceRemove()
    {
        gameObject.SetActive(false);
        _forceRemove = true;
    }

    public override bool CanRemove()
    {
        return transform.position.y < -1000 || _forceRemove;
    }
}
