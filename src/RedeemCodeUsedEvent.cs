/*
 * Global event with no data; RedeemCodeUsedAchievementProcessor accepts it.
 */
using UnityEngine;

public class RedeemCodeUsedEvent : BaseAchievementEvent
{
}
