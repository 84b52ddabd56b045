/*
 * Exposes one Transform for the object that holds markers.
 */
using UnityEngine;

public interface IMarkerHolder
{
    Transform GetHolderTransform { get; }
}
