/*
 * Battle-channel event that names a dead actor and why it died; EnemyActorDeadProcessor counts
 * these.
 */
using UnityEngine;

public class ActorDeadEvent : BaseEvent
{
    public BaseActor actor;
    public DeadReason reason;

    public ActorDeadEvent()
    {
    }

    public ActorDeadEvent(BaseActor _actor, DeadReason _reason)
    {
        actor = _actor;
        reason = _reason;
    }
}
