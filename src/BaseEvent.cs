/*
 * Root event type; it defaults to the Battle channel and has an empty analytics hook.
 */
using UnityEngine;

public class BaseEvent {

    public SystemEventType eventType = SystemEventType.Battle;

    public virtual void SendAnaliticsData()
    {

    }
}
