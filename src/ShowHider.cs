/*
 * Each frame, turns this object's direct children on or off by whether its world position lies
 * strictly inside a band on x (between right and left) or on y (between bottom and top).
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowHider : MonoBehaviour
{
    public bool horizontal;
    public bool vertical;
    public float left = 10f;
    public float right = -10f;
    public float bottom = -5f;
    public float top = 5f;

    /// <summary>
    /// Filled once in Awake, so children added later are never toggled.
    /// </summary>
    private List<GameObject> children = new List<GameObject>();

    private Transform _tr;

    private void Awake()
    {
        _tr = transform;
        for (int i = 0; i < _tr.childCount; i++)
        {
            children.Add(transform.GetChild(i).gameObject);
        }
    }

    private void Update()
    {
        if (horizontal)
        {
            SetAllActive(_tr.position.x < left && _tr.position.x > right);
        }

        // When both axes are enabled, this vertical result overrides the horizontal one because it
        // runs second.
        if (vertical)
        {
            SetAllActive(_tr.position.y < top && _tr.position.y > bottom);
        }
    }

    private void SetAllActive(bool active)
    {
        foreach (var child in children)
        {
            // SetActive is called only when the state differs from the wanted one.
            if (child.activeInHierarchy != active)
            {
                child.SetActive(active);
            }
        }
    }
}
