/*
 * Base for global events: the constructor moves them to the Global channel, and the analytics hook
 * does nothing.
 */
using UnityEngine;

public class BaseAchievementEvent : BaseEvent
{
    public BaseAchievementEvent() : base()
    {
        eventType = SystemEventType.Global;
    }

    public override void SendAnaliticsData()
    {

    }
}
