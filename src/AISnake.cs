/*
 * Runs a computer-controlled snake on top of the shared snake movement. Init subscribes the snake
 * to the game mode's update and destroy events, builds its body, and starts it in an idle state.
 * Each update first moves the body through the base class. It then calls the current state node on
 * two frames out of every three. Death unsubscribes and tears the snake down, and each destroyed
 * body actor leaves loot where it stood.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISnake : Snake
{
    private const int AI_CHECK_FRAMES = 3;

    /// <summary>
    /// Behaviour node queried from LocalUpdate; SetStateNode swaps it, and Init always sets one
    /// before the first update can run.
    /// </summary>
    IStateNode currentStateNode = null;
    protected Snake mainSnake;
    public SnakeBlackBoard BlackBoard = new SnakeBlackBoard();

    /// <summary>
    /// Countdown for skipping state-node calls. Starting at 3, the calls go 2 (run), 1 (run), 0
    /// (reset to 3 and skip), so the node runs on two frames out of three.
    /// </summary>
    int skipsTillNextAICheck = AI_CHECK_FRAMES;
    float aiSpeedCoef = 0.5f;

    public AISnake()
    {
    }






    /// <summary>
    /// The first actor becomes the head at the given position with no camera follower. Every
    /// further actor only goes into the add queue, so the body grows on later updates as the path
    /// allows. SnakeIsDead is subscribed before the external callback, so it runs first. Returns
    /// this so calls can be chained.
    /// </summary>
    public virtual AISnake Init(SimpleGameMode _gameMode, List<BaseActor> _actorsToAdd, Vector2 _initialPosition,
     float _aiSpeedCoef, Snake _mainSnake, Callbacks.SnakeDeadCallback _snakeDeadCallback)
    {
        this.gameMode = _gameMode;
        this.gameMode.UpdateCall += LocalUpdate;
        this.gameMode.Destoy += OnDestroy;

        this.aiSpeedCoef = _aiSpeedCoef;
        mainSnake = _mainSnake;

        if (_actorsToAdd != null && _actorsToAdd.Count > 0)
        {
            this.InitFirst(_actorsToAdd[0], null, _initialPosition);

            for (int i = 1; i < _actorsToAdd.Count; i++)
            {
                this.AddPlayer(_actorsToAdd[i]);
            }
        }

        Dead += SnakeIsDead;
        Dead += _snakeDeadCallback;


        SetStateNode(new IdleStateNode(this, mainSnake));

        AddRadarPoint();
        return this;
    }



    protected virtual void AddRadarPoint()
    {
        RadarSystem.Instance.AddRadarPoint(Color.red, this);
    }



    public void SetStateNode(IStateNode newNode)
    {
        currentStateNode = newNode;
    }


    protected override void LocalUpdate(float _deltaTime)
    {
        base.LocalUpdate(_deltaTime);

        if ((skipsTillNextAICheck = skipsTillNextAICheck - 1) <= 0)
        {
            skipsTillNextAICheck = AI_CHECK_FRAMES;
            return;
        }

        currentStateNode.HalfTileDistancePassedReturnTrueIfCanNotContinue();
    }


    /// <summary>
    /// Same step as the base class, scaled by aiSpeedCoef, and it never adds to the walked-distance
    /// stats. For example, speed 1 at 0.02 s and a coefficient of 0.5 moves 96 × 0.02 × 0.5 = 0.96
    /// px.
    /// </summary>
    protected override Vector2 GetNewPositionForSnakeHead(Vector2 _headWantedPosition, Vector2 _direction, float _snakeSpeed, float _deltaTime)
    {
        return _headWantedPosition + _direction * _snakeSpeed * SNAKE_SPEED_PIXELS_PER_SECOND * _deltaTime * aiSpeedCoef;
    }


    public Vector2 GetCurrentDirection()
    {
        return direction;
    }



    /// <summary>
    /// Removes itself from Dead before clearing the whole delegate, so the handlers run once for
    /// this death and never again.
    /// </summary>
    public void SnakeIsDead(BaseSnake _deadSnake, DeadReason _reason)
    {
        Dead -= SnakeIsDead;
        OnDestroy();
        Dead = null;
    }


    protected override void DestroyActor(LinkedListNode<BaseActor> _actorToDestroy)
    {
        base.DestroyActor(_actorToDestroy);
        // The removed node's Value is still readable after base removal, so loot spawns at the
        // destroyed actor's last position.
        GameManager.Instance.GameMode.SpawnLootAtLocalPosition(_actorToDestroy.Value.Transform.position.x, _actorToDestroy.Value.Transform.position.y);
    }
}
