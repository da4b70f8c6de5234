using System.Collections.Generic;
using UnityEngine;

public class Pool : MonoBehaviour
{
    public IPoolable prefab;
    public List<IPoolable> used = new List<IPoolable>();

    private List<IPoolable> _free = new List<IPoolable>();

    /// <summary>
    /// Hides every part in use and frees it for the next game.
    /// </summary>
    public void Init()
    {
        foreach (IPoolable part in used)
        {
            Free(part);
        }
        used.Clear();
    }

    /// <summary>
    /// Shows a free part, or a new copy of the prefab when none is free.
    /// </summary>
    public IPoolable GetPart()
    {
        IPoolable part;
        if (_free.Count > 0)
        {
            part = _free[_free.Count - 1];
            _free.RemoveAt(_free.Count - 1);
        }
        else
        {
            part = Instantiate(prefab, transform);
        }

        part.gameObject.SetActive(true);
        used.Add(part);
        return part;
    }

    void Update()
    {
        for (int i = used.Count - 1; i >= 0; i--)
        {
            if (used[i].CanRemove())
            {
                Free(used[i]);
                used.RemoveAt(i);
            }
        }
    }

    private void Free(IPoolable part)
    {
        part.gameObject.SetActive(false);
        _free.Add(part);
    }
}
