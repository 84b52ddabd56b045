/*
 * Sets a layer on a Transform's GameObject and, through depth-first recursion, on all its
 * descendants.
 */
using UnityEngine;

public class LayerManager {

    public static void ChangeLayersRecursively(Transform _trans, int _layerId)
    {
        _trans.gameObject.layer = _layerId;
        foreach (Transform c in _trans) ChangeLayersRecursively(c, _layerId);
    }
}
