/*
 * AI state that steers the snake away from the player's snake after the shared obstacle and mode
 * checks.
 */
using UnityEngine;

public class RetreatStateNode : BaseSnakeStateMode
{
    public RetreatStateNode(AISnake _snake, Snake _mainSnake) : base(_snake, _mainSnake)
    {
    }

    public override bool HalfTileDistancePassedReturnTrueIfCanNotContinue()
    {
        if (base.HalfTileDistancePassedReturnTrueIfCanNotContinue())
        {
            return true;
        }

        if (mainSnake == null || mainSnake.GetFirst() == null ||
            snake.GetFirst() == null || snake.GetFirst().Value == null)
        {
            return false;
        }

        BaseActor first = snake.GetFirst().Value;
        Vector2 futurePosition = first.WantedPosition + snake.GetCurrentDirection();
        Vector2 whereToGo = mainSnake.GetFirst().Value.WantedPosition;
        Vector2 offsetFromTarget = futurePosition - whereToGo;
        var offsetDirection = offsetFromTarget.GetNormalize01();
        // These tests mirror the ones in AggressiveStateNode. Every x value passes at least one of
        // the first two tests, so Up or Down is sent only when the horizontal turns allowed by the
        // offset are blocked.
        if (offsetDirection.x < 0.2f && !HasHitCollider(first, InputMovementDirection.Left))
        {
            snake.OnInputUpdated(InputMovementDirection.Left);
            return true;
        }
        if (offsetDirection.x > -0.2f && !HasHitCollider(first, InputMovementDirection.Right))
        {
            snake.OnInputUpdated(InputMovementDirection.Right);
            return true;
        }
        if (offsetDirection.y > -0.2f && !HasHitCollider(first, InputMovementDirection.Up))
        {
            snake.OnInputUpdated(InputMovementDirection.Up);
            return true;
        }
        if (offsetDirection.y < 0.2f && !HasHitCollider(first, InputMovementDirection.Down))
        {
            snake.OnInputUpdated(InputMovementDirection.Down);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The snake is already retreating, so health checks never rebuild this node; the idle and
    /// aggressive switches still apply.
    /// </summary>
    protected override bool CheckSwitchToRetreatMode()
    {
        return false;
    }
}
