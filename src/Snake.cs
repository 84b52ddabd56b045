/*
 * Snake with a GUID identifier that advances from the game mode's update event; the main snake
 * also steers from InputManager direction events. OnDestroy, called directly or through the game
 * mode's Destoy event, drops all of these subscriptions.
 */
using System;
using UnityEngine;

public class Snake : BaseSnake
{
    public Snake()
    {
        // snakeId is assigned here; the two-argument constructor chains to this one.
        snakeId = Guid.NewGuid().ToString();
    }

    public Snake(
      SimpleGameMode _gameMode,
      bool _isMain) : this()
    {
        IsMainSnake = _isMain;
        gameMode = _gameMode;
        gameMode.UpdateCall += LocalUpdate;
        gameMode.Destoy += OnDestroy;
        if (_isMain)
        {
            // Requires InputManager.Instance to exist when a main snake is constructed.
            InputManager.Instance.MovementTraked += OnInputUpdated;
        }
    }
    public string SnakeId
    {
        get
        {
            return snakeId;
        }
    }

    string snakeId;
    protected SimpleGameMode gameMode;
    private DistancePassedEvent distanceEvent = new DistancePassedEvent(0);

    public void OnDestroy()
    {
        gameMode.UpdateCall -= LocalUpdate;
        gameMode.Destoy -= OnDestroy;
        UnassignMovementUpdates();
    }

    public void UnassignMovementUpdates()
    {
        // The input manager may already be destroyed with its Instance cleared, in which case the
        // unsubscribe is skipped.
        if (InputManager.Instance != null)
        {
            InputManager.Instance.MovementTraked -= OnInputUpdated;
        }
    }

    protected override Vector2 GetNewPositionForSnakeHead(Vector2 _headWantedPosition, Vector2 _direction, float _snakeSpeed, float _deltaTime)
    {
        // One event object is reused on every step. It carries this step's distance: speed times
        // the pixels-per-second constant times the frame's delta time.
        distanceEvent.DistancePassed = _snakeSpeed * SNAKE_SPEED_PIXELS_PER_SECOND * _deltaTime;
        EventsSystem.ProccessEvent(distanceEvent);

        return base.GetNewPositionForSnakeHead(_headWantedPosition, _direction, _snakeSpeed, _deltaTime);
    }

    protected override void UpdatePositionsForSnake(float _deltaTime)
    {
        base.UpdatePositionsForSnake(_deltaTime);
    }
}
