/*
 * Battle-channel event that names a dead snake and why it died; EnemySnakeDeadProcessor counts
 * these.
 */
using UnityEngine;

public class SnakeDeadEvent : BaseEvent
{
    public BaseSnake snake;
    public DeadReason reason;

    public SnakeDeadEvent()
    {
    }

    public SnakeDeadEvent(BaseSnake _snake, DeadReason _reason)
    {
        snake = _snake;
        reason = _reason;
    }
}
