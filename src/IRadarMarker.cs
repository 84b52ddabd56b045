/*
 * Supplies the Sprite icon that stands for a radar marker.
 */
using UnityEngine;


public interface IRadarMarker
{
    Sprite Icon { get; }
}
