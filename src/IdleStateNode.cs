/*
 * AI state in which the snake only avoids obstacles and waits for a switch. It never re-enters
 * idle, so it can leave only for retreat or aggressive.
 */
using UnityEngine;

public class IdleStateNode : BaseSnakeStateMode
{
    public IdleStateNode(AISnake _snake, Snake _mainSnake) : base(_snake, _mainSnake)
    {
    }

    public override bool HalfTileDistancePassedReturnTrueIfCanNotContinue()
    {
        if(base.HalfTileDistancePassedReturnTrueIfCanNotContinue())
        {
            return true;
        }
        return false;
    }

    protected override bool CheckSwitchToIdleMode()
    {
        return false;
    }
}
