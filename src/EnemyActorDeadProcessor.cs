/*
 * Counts enemy actor deaths toward a kill goal. It accepts only ActorDeadEvent, ignores actors
 * with no Owner or owned by the main snake, and counts only OutOfHealth or CollisionActor deaths.
 * Reaching the target calls EventComplited.
 */
using UnityEngine;

public class EnemyActorDeadProcessor : BaseEventProcessor
{
    protected int valueNeededToCollect;
    protected int valueCollected;

    public EnemyActorDeadProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited = null, Callbacks.EmptyCallback _eventFailed = null) : base(_type, _eventComplited, _eventFailed)
    {
        valueNeededToCollect = _valueNeededToCollect;
    }

    public override string ShortDescription
    {
        get
        {
            return string.Format("{0} / {1}", valueCollected, valueNeededToCollect);
        }
    }

    public override string FullDescription
    {
        get
        {
            return LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_ENEMIES, valueCollected, valueNeededToCollect);
        }
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        ActorDeadEvent deadEvent = (ActorDeadEvent)eventToProcess;
        // Owner is checked for null first so that the IsMainSnake check below never dereferences
        // null.
        if (deadEvent.actor.Owner == null)
        {
            return;
        }

        if (deadEvent.actor.Owner.IsMainSnake)
        {
            return;
        }

        if (deadEvent.reason == DeadReason.OutOfHealth ||
            deadEvent.reason == DeadReason.CollisionActor)
        {
            valueCollected++;
        }

        // This check runs even when the death reason did not count, so a target of 0 completes on
        // the first event that passes the owner checks.
        if (valueCollected >= valueNeededToCollect)
        {
            EventComplited();
        }
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(ActorDeadEvent);
    }
}
