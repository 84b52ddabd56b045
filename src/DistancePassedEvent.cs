/*
 * Battle event carrying a distance value as a settable float.
 */
using UnityEngine;

public class DistancePassedEvent : BaseEvent
{
    public DistancePassedEvent(float _distance)
    {
        DistancePassed = _distance;
    }

    public float DistancePassed { get; set; }
}
