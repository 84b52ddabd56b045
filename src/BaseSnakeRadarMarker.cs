/*
 * Radar marker subtype with no members of its own beyond RadarMarker.
 */
using UnityEngine;

public class BaseSnakeRadarMarker : RadarMarker
{
}
