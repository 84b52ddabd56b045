/*
 * AI state that chases the player's snake. After the shared obstacle and mode checks, it turns its
 * head toward the target's head one turn at a time.
 */
using UnityEngine;

public class AggressiveStateNode : BaseSnakeStateMode
{
    public AggressiveStateNode(AISnake _snake, Snake _mainSnake) : base(_snake, _mainSnake)
    {
    }

    public override bool HalfTileDistancePassedReturnTrueIfCanNotContinue()
    {
        // Without a target head there is nothing to chase, so the step reports that it can
        // continue.
        if(mainSnake == null ||
            mainSnake.GetFirst() == null)
        {
            return false;
        }

        if(base.HalfTileDistancePassedReturnTrueIfCanNotContinue())
        {
            return true;
        }

        if(mainSnake.GetFirst() == null)
        {
            CheckSwitchToIdleMode();
            return true;
        }

        // The offset runs from the target head to where this head will be next step. Components
        // within ±0.2 are ignored. Turns are tried in the order Left, Right, Down, Up, and each is
        // sent only if HasHitCollider finds that side clear.
        BaseActor first = snake.GetFirst().Value;
        Vector2 futurePosition = first.WantedPosition + snake.GetCurrentDirection();
        Vector2 whereToGo = mainSnake.GetFirst().Value.WantedPosition;
        Vector2 offsetFromTarget = futurePosition - whereToGo;
        var offsetDirection = offsetFromTarget.GetNormalize01();
        if (offsetDirection.x > 0.2f && !HasHitCollider(first, InputMovementDirection.Left))
        {
            snake.OnInputUpdated(InputMovementDirection.Left);
            return true;
        }
        else if (offsetDirection.x < -0.2f && !HasHitCollider(first, InputMovementDirection.Right))
        {
            snake.OnInputUpdated(InputMovementDirection.Right);
            return true;
        }
        else if (offsetDirection.y > 0.2f && !HasHitCollider(first, InputMovementDirection.Down))
        {
            snake.OnInputUpdated(InputMovementDirection.Down);
            return true;
        }
        else if (offsetDirection.y < -0.2f && !HasHitCollider(first, InputMovementDirection.Up))
        {
            snake.OnInputUpdated(InputMovementDirection.Up);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The snake is already aggressive, so the base never replaces this node with a new aggressive
    /// one.
    /// </summary>
    protected override bool CheckSwitchToAgressiveMode()
    {
        return false;
    }
}
