/*
 * Minion snake: a normal AI snake that starts aggressive, with a wider aggression range, shows as
 * a minion on the radar, and only bounces off head-on and boss collisions.
 */
using System.Collections.Generic;
using UnityEngine;

public class MinionAISnake : AISnake
{

    public MinionAISnake()
	{
	}



    protected override void AddRadarPoint()
    {
        RadarSystem.Instance.AddMinionRadarPoint(Color.red, this);
    }

    public override AISnake Init(SimpleGameMode _gameMode, List<BaseActor> _actorsToAdd, Vector2 _initialPosition,
     float _aiSpeedCoef, Snake _mainSnake, Callbacks.SnakeDeadCallback _snakeDeadCallback)
    {
        var ret = base.Init(_gameMode, _actorsToAdd, _initialPosition, _aiSpeedCoef, _mainSnake, _snakeDeadCallback);
        // Runs after base Init, which has already set the idle node, so the aggressive node set
        // here replaces it.
        this.BlackBoard.AIDistanceToBecomeAGGRESSIVE *= 5;

        SetStateNode(new AggressiveStateNode(this, mainSnake));

        return ret;
    }

    public override bool HeadCrashed(DeadReason _reason, float impactDamage, bool checkHeadCollision = true)
    {
        // These two collision kinds only reverse the minion, with no damage, and still report a
        // crash.
        if (_reason == DeadReason.CollisionHead || _reason == DeadReason.CollisionBoss)
        {
            this.ReverSnake();       

            return true;
        }
        else
            return base.HeadCrashed(_reason, impactDamage, checkHeadCollision);
    }
}
