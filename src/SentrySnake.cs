/*
 * AI snake built from a single actor whose head is re-steered on every tenth update. When the main
 * snake is close enough, it moves horizontally toward it; otherwise it moves downward. Init hooks
 * LocalUpdate and OnDestroy to the game mode and attaches both death handlers before the actor is
 * placed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SentrySnake : AISnake
{
    public SentrySnake()
    {
    }

    const int AI_ROTATE_CHECK_FRAMES = 10;
    int skipsTillNextAICheck = AI_ROTATE_CHECK_FRAMES;

    public override AISnake Init(
      SimpleGameMode _gameMode,
      List<BaseActor> _actorsToAdd,
      Vector2 _initialPosition,
      float _aiSpeedCoef,
      Snake _mainSnake,
      Callbacks.SnakeDeadCallback _snakeDeadCallback)
    {
        gameMode = _gameMode;
        gameMode.UpdateCall += LocalUpdate;
        gameMode.Destoy += OnDestroy;
        this.mainSnake = _mainSnake;
        Dead += SnakeIsDead;
        Dead += _snakeDeadCallback;
        // Any actors beyond the first are destroyed with a warning. A null or empty list kills the
        // snake at once with DeadReason.Cheat.
        if (_actorsToAdd != null && _actorsToAdd.Count > 0)
        {
            InitFirst(_actorsToAdd[0], null, _initialPosition);
            if (_actorsToAdd.Count > 1)
            {
                for (var i = 1; i < _actorsToAdd.Count; i++)
                {
                    UnityEngine.Object.Destroy(_actorsToAdd[i].gameObject);
                }
                Logger.Log(LogMode.Warning, LoggerLogType.Snake, "SentrySnake has mode then 1 actor in snake, skip others");
            }
        }
        else
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Snake, "SentrySnake has mode then 0 actor in snake, skip others");
            SnakeIsDead(this, DeadReason.Cheat);
        }
        // Returns the same instance so the caller can use the base-typed result directly.
        return this;
    }
    protected override void LocalUpdate(float _deltaTime)
    {
        if (LocalUpdateAction != null)
        {
            LocalUpdateAction();
        }
        // Counts update calls, not time: with the constant at 10, the steering check runs on every
        // tenth call and the counter then resets to 10.
        skipsTillNextAICheck--;
        if (skipsTillNextAICheck <= 0)
        {
            skipsTillNextAICheck = AI_ROTATE_CHECK_FRAMES;
            UpdateLookAtMainSnake();
        }
    }

    void UpdateLookAtMainSnake()
    {
        var headPosition = HeadActor.CurrentPosition;
        var mainSnakePosition = mainSnake.GetFirst().Value.WantedPosition;
        // Head minus main snake, so a positive x means the head is to the right and must turn left
        // to close in.
        var deltaPosition = headPosition - mainSnakePosition;
        var normalizedDeltaPosition = VectorNormalizer.GetNormalize01(deltaPosition);

        // Compared against a squared length. Beyond the threshold the main snake is ignored and
        // the head keeps heading down.
        if (deltaPosition.SqrMagnitude() > BlackBoard.SentrySnakeDistanceToIgnoreMainSnake)
        {
            HeadActor.StartMoveAnimation(InputMovementDirection.Down.GetVector());
        }
        else if (normalizedDeltaPosition.x > 0.2f)
        {
            HeadActor.StartMoveAnimation(InputMovementDirection.Left.GetVector());
        }
        else if (normalizedDeltaPosition.x < -0.2f)
        {
            HeadActor.StartMoveAnimation(InputMovementDirection.Right.GetVector());
        }
        else
        {
            HeadActor.StartMoveAnimation(InputMovementDirection.Down.GetVector());
        }
    }
}
