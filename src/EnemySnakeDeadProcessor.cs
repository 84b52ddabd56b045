/*
 * Counts deaths of non-main snakes whose reason is OutOfHealth, taken only from SnakeDeadEvent,
 * and calls EventComplited once the count reaches the target. Unlike EnemyActorDeadProcessor,
 * collision deaths are not counted.
 */
using UnityEngine;

public class EnemySnakeDeadProcessor : BaseEventProcessor
{
    protected int valueNeededToCollect;
    protected int valueCollected;

    public EnemySnakeDeadProcessor(int _valueNeededToCollect, SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed) : base(_type, _eventComplited, _eventFailed)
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
            return string.Format(LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_SNAKES, valueCollected, valueNeededToCollect));
        }
    }

    public override void ProccessEvent(BaseEvent eventToProcess)
    {
        // Relies on SuitableEvent having filtered to SnakeDeadEvent; snake must be non-null,
        // because it is read without a check.
        SnakeDeadEvent deadEvent = (SnakeDeadEvent)eventToProcess;

        if (deadEvent.snake.IsMainSnake)
        {
            return;
        }

        if (deadEvent.reason != DeadReason.OutOfHealth)
        {
            return;
        }

        valueCollected++;

        // Example: with a target of 2, the second qualifying death completes the goal; skipped
        // deaths return early and never reach this check.
        if (valueCollected >= valueNeededToCollect)
        {
            EventComplited();
        }
    }

    public override bool SuitableEvent(BaseEvent eventToProcess)
    {
        return eventToProcess.GetType() == typeof(SnakeDeadEvent);
    }
}
