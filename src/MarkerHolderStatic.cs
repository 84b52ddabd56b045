/*
 * Marker holder that always returns the transform passed to its constructor.
 */
using UnityEngine;

public class MarkerHolderStatic : IMarkerHolder
{
    private Transform transform;

    public MarkerHolderStatic(Transform _transform)
    {
		transform = _transform;
    }

    public Transform GetHolderTransform
    {
        get
        {
			return transform;
        }
    }
}
