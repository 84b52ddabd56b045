/*
 * Global event carrying a count of actors sold.
 */
using UnityEngine;

public class ActorsSoldEvent : BaseAchievementEvent
{
    public int count;
}
