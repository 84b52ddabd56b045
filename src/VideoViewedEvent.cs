/*
 * Global event with no data; VideoTheaterAchievementProcessor accepts it.
 */
using UnityEngine;

public class VideoViewedEvent : BaseAchievementEvent
{
}
