/*
 * Base AI state for an enemy snake, with its step method holding the shared logic. The step first
 * casts rays to both sides of the head and sends a new direction if a ray meets an object tagged
 * Obstacle. Otherwise it checks, in a fixed order, whether to hand the snake a new idle, retreat
 * or aggressive node. Derived nodes add their own steering after this and turn off the check for
 * their own state.
 */
using UnityEngine;

public class BaseSnakeStateMode : IStateNode
{
    protected AISnake snake;
    protected Snake mainSnake;
    private readonly Quaternion leftAngle = Quaternion.Euler(0, 0, 90);
    private readonly Quaternion rightAngle = Quaternion.Euler(0, 0, -90);
    /// <summary>
    /// This is the bitwise not of the Player mask, so rays test every layer except Player.
    /// </summary>
    private readonly int LAYER_MASK = ~LayerMask.GetMask(new string[] { "Player" });
    private const int TRYES_TO_CHECK_MOVEMENT = 8;

    public BaseSnakeStateMode(AISnake _snake, Snake _mainSnake)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.SnakeAI, "new mode = " + this.GetType());
        snake = _snake;
        mainSnake = _mainSnake;
    }

    public virtual bool HalfTileDistancePassedReturnTrueIfCanNotContinue()
    {

        // With no player snake or no head of its own, the step does nothing and reports that it
        // can continue.
        if(mainSnake == null)
        {
            return false;
        }

        if (snake.GetFirst() == null || snake.GetFirst().Value == null)
        {
            return false;
        }

        BaseActor first = snake.GetFirst().Value;
        InputMovementDirection newDirection = InputMovementDirection.Down;


        if (CheckAngle(leftAngle, first, ref newDirection))
        {
            return true;
        }
        if (CheckAngle(rightAngle, first, ref newDirection))
        {
            return true;
        }

        return CheckNewStateNodeReturnChanged();
    }

    private bool CheckAngle(Quaternion angleToCheck, BaseActor _first, ref InputMovementDirection newDirection)
    {
        if (CheckHit(_first, angleToCheck, ref newDirection))
        {
            snake.OnInputUpdated(newDirection);
            return true;
        }
        return false;
    }

    /// <summary>
    /// On an obstacle, it draws up to eight random directions, probes each one rotated by the same
    /// side angle, and stops at the first clear one. If all eight are blocked, the last direction
    /// drawn is still returned. The loop always runs at least once, so the direction drawn before
    /// it is replaced.
    /// </summary>
    private bool CheckHit(BaseActor _first,Quaternion _hitAngle, ref InputMovementDirection newDirection)
    {
        Vector2 startPosition, direction;
        SetupraycastPoints(_first, _hitAngle * _first.ForwardDirection, out startPosition, out direction);

        RaycastHit2D hit = Physics2D.Raycast(startPosition, direction, direction.magnitude, LAYER_MASK);

        if (HitCollidedWithObstacle(hit))
        {
            InputMovementDirection getneetedDirection = GetRandomDirection();
            for (int i = TRYES_TO_CHECK_MOVEMENT; HitCollidedWithObstacle(hit) && i > 0; i--)
            {
                getneetedDirection = GetRandomDirection();
                SetupraycastPoints(_first, _hitAngle * getneetedDirection.GetVector(), out startPosition, out direction);
                hit = Physics2D.Raycast(startPosition, _hitAngle * getneetedDirection.GetVector() , direction.magnitude, LAYER_MASK);
            }
            newDirection = getneetedDirection;
            Debug.DrawRay(startPosition, direction);
            return true;
        }
        Debug.DrawRay(startPosition, direction);
        return false;
    }

    private void SetupraycastPoints(BaseActor _first, Vector3 sideDirection, out Vector2 startPosition, out Vector2 direction)
    {
        // The offset is half the collider's size along the side axis. The ray starts on one edge
        // and ends on the opposite edge, pushed forward by POINTS_FOR_ONE_PLAYER_IN_LIST_RAY (k).
        // With extents (0.5, 0.5), side (1, 0) and forward (0, 1), the start is center + (0.5, 0)
        // and the ray is (-1, k).
        float changeToMoveFormCenter = Mathf.Abs(Vector2.Dot(sideDirection.GetNormalize01(), _first.Collider.bounds.extents));
        startPosition = _first.Collider.bounds.center + (sideDirection * changeToMoveFormCenter);
        Vector2 forwardPosition = _first.Collider.bounds.center - (sideDirection * changeToMoveFormCenter) + ((Vector3)_first.ForwardDirection * BaseSnake.POINTS_FOR_ONE_PLAYER_IN_LIST_RAY);
        direction = forwardPosition - startPosition;
    }

    private bool HitCollidedWithObstacle(RaycastHit2D _hit)
    {
        // A miss has a null collider and counts as clear.
        return _hit.collider != null && "Obstacle".Equals(_hit.collider.tag);
    }

    public virtual bool CheckNewStateNodeReturnChanged()
    {
        // Order matters: idle is tested before retreat and aggressive. When both distance
        // thresholds are met, idle wins, and the first switch ends the check.
        if (CheckSwitchToIdleMode())
        {
            return true;
        }
        if (CheckSwitchToRetreatMode())
        {
            return true;
        }
        if (CheckSwitchToAgressiveMode())
        {
            return true;
        }
        return false;
    }

    protected virtual InputMovementDirection GetRandomDirection()
    {
        // Range with int arguments excludes the upper bound, so the values 0 to 3 map to the first
        // four enum members.
        return (InputMovementDirection)UnityEngine.Random.Range(0, 4);
    }

    protected virtual bool CheckSwitchToRetreatMode()
    {
        float currentHealth = 0;
        float maxHealth = 0;
        foreach (var actor in snake.ActorsInSnake)
        {
            currentHealth += actor.Model.CurrentHealth;
            maxHealth += actor.Model.MaxHealth;
        }

        // Uses the total health of all actors. For example, 30 of 100 gives 0.3, which retreats
        // when the threshold is 0.4. An empty snake gives 0/0, which is NaN, so no switch happens.
        if (currentHealth / maxHealth < snake.BlackBoard.PersentageOfTotalHealthToBecomeRetreat)
        {
            snake.SetStateNode(new RetreatStateNode(snake, mainSnake));
            return true;
        }
        return false;
    }

    protected virtual bool CheckSwitchToIdleMode()
    {
        if(mainSnake.GetFirst() == null)
        {
            return false;
        }

        Vector2 futurePosition = snake.GetFirst().Value.WantedPosition + snake.GetCurrentDirection();
        Vector2 whereToGo = mainSnake.GetFirst().Value.WantedPosition;
        // The squared distance is compared directly with the blackboard value, so a threshold of 9
        // means 3 units. The aggressive check below works the same way.
        float distanceBetween = (futurePosition - whereToGo).sqrMagnitude;
        if (distanceBetween < snake.BlackBoard.AIDistanceToBecomeIDLE)
        {
            snake.SetStateNode(new IdleStateNode(snake, mainSnake));
            return true;
        }
        return false;
    }

    protected virtual bool CheckSwitchToAgressiveMode()
    {
        if (mainSnake.GetFirst() == null)
        {
            return false;
        }

        Vector2 futurePosition = snake.GetFirst().Value.WantedPosition + snake.GetCurrentDirection();
        Vector2 whereToGo = mainSnake.GetFirst().Value.WantedPosition;
        float distanceBetween = (futurePosition - whereToGo).sqrMagnitude;
        if (distanceBetween < snake.BlackBoard.AIDistanceToBecomeAGGRESSIVE)
        {
            snake.SetStateNode(new AggressiveStateNode(snake, mainSnake));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Probes both sides of the intended direction, rotated -90 and +90 degrees, and returns true
    /// if either ray meets an obstacle.
    /// </summary>
    protected bool HasHitCollider(BaseActor first, InputMovementDirection newDirection)
    {
        RaycastHit2D hit;
        Vector2 startPositionForRaycast;
        Vector2 forwardDirection;

        SetupraycastPoints(first, rightAngle * newDirection.GetVector(), out startPositionForRaycast, out forwardDirection);
        hit = Physics2D.Raycast(startPositionForRaycast, forwardDirection, forwardDirection.magnitude, LAYER_MASK);
        if (HitCollidedWithObstacle(hit))
        {
            return true;
        }
        SetupraycastPoints(first, leftAngle * newDirection.GetVector(), out startPositionForRaycast, out forwardDirection);
        hit = Physics2D.Raycast(startPositionForRaycast, forwardDirection, forwardDirection.magnitude, LAYER_MASK);
        if (HitCollidedWithObstacle(hit))
        {
            return true;
        }
        return false;
    }
}
