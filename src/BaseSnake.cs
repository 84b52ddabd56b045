/*
 * Moves a chain of actors as one snake along a path of turn points. The actors sit in a linked
 * list, and a head flag chooses which end leads, so reversing never reorders the list.
 * RotationPoints holds the path newest-first. The head advances by direction and speed, and each
 * follower is placed at its pixel offset back along that path. LocalUpdate applies any pending
 * reversal, moves the body, adds queued actors once the path is long enough, and eases the speed
 * toward the slowest actor's. Destroyed actors' models are kept on a stack, so they can be revived
 * in reverse order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BaseSnake
{
	public enum SnakeHead
	{
		First = 0, Last
	}

    /// <summary>
    /// Pixel spacing between neighbouring actors along the path; the _SQR constant below is its
    /// square (32 × 32 = 1024).
    /// </summary>
    public const int POINTS_FOR_ONE_PLAYER_IN_LIST = 32;
    public const int POINTS_FOR_ONE_PLAYER_IN_LIST_RAY = 45;
    public const int POINTS_FOR_ONE_PLAYER_IN_LIST_SQR = 1024;
    public const int SNAKE_SPEED_PIXELS_PER_SECOND = 96;

    protected SnakeHead head = SnakeHead.First;
    public bool IsMainSnake = false;
    public bool IsDead = false;
    public Callbacks.SnakeDeadCallback Dead = null;
    public Callbacks.EmptyCallback LocalUpdateAction = null;

    protected bool _blockUpdate = false;
    protected LinkedList<BaseActor> actors = new LinkedList<BaseActor>();
    protected CameraFolower camerafolower;
    protected Vector2 direction = Vector2.down;
    protected Vector2 lastApplyedDirection = Vector2.down;
    /// <summary>
    /// Path history of turn points, index 0 newest. Followers trace back through it, so it must
    /// hold at least one point once a head exists.
    /// </summary>
    public List<Vector3> RotationPoints = new List<Vector3>();
    /// <summary>
    /// Actors waiting to join the tail. They count toward the size cap before they are in the body,
    /// and their GameObjects are destroyed if the snake dies first.
    /// </summary>
    protected Queue<BaseActor> actorsToBeAddedToSnake = new Queue<BaseActor>();
    private bool reversePending = false;
    /// <summary>
    /// Stack of models of destroyed actors, used for revival and popped LIFO. The list below keeps
    /// every model, even after its actor is revived.
    /// </summary>
    protected Stack<ActorModel> destroyedActorsModels = new Stack<ActorModel>();
    protected List<ActorModel> allDestroyedActorsModels = new List<ActorModel>();
    float currentSpeed = 1f;
    float wantedSpeed = 1f;

    public BaseSnake()
    {
    }

    public SnakeHead Head
    {
        get
        {
            return head;
        }
    }

    public LinkedList<BaseActor> ActorsInSnake
    {
        get
        {
            return actors;
        }
    }

    public float SaveSpaceTimeLeft
    {
        get;
        internal set;
    }

    public BaseActor HeadActor
    {
        get
        {
            return GetFirst().Value;
        }
    }

	public bool IgnoreYOLO
	{
		get
		{
			// True when there is nothing to revive or no room for it.
			return destroyedActorsModels.Count == 0 || SnakeIsFull;
		}
	}

    public int DestroyedActorsCount
    {
        get
        {
            return allDestroyedActorsModels.Count;
        }
    }

    public bool SnakeIsFull
    {
        get
        {
            return actors.Count == PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE;
        }
    }

    /// <summary>
    /// Adds the path length from the head back through every rotation point and returns its square,
    /// so it is compared against squared values on that same scale.
    /// </summary>
    public float CurrentHistoryDistance
    {
        get
        {
            float ret = 0;
            ret += VectorNormalizer.GetMagnitudeXY(HeadActor.LocalPosition - RotationPoints[0]);
            for (int i = 0; i < RotationPoints.Count - 1; i++)
            {
                ret += VectorNormalizer.GetMagnitudeXY(RotationPoints[i] - RotationPoints[i + 1]);
            }
            return ret * ret;
        }
    }

    public virtual void OnInputUpdated(InputMovementDirection newDirection)
    {
        if (GameManager.Instance.GameMode.GamePaused)
            return;

        // Input equal to the current direction or its exact reverse is dropped, not queued.
        if (InputMovementDirectionMethods.GetVector(newDirection) == direction)
            return;
        if (InputMovementDirectionMethods.GetVector(newDirection) * -1 == direction)
            return;

        if (GetFirst() == null)
            return;

        // A turn only takes effect once the head has moved far enough from the last turn point by
        // this spacing check. A turn then records the head's position as the new newest point, so
        // followers turn at that same spot.
        if(VectorNormalizer.SqrtGetMagnitudeXY(RotationPoints[0] - HeadActor.LocalPosition) >= POINTS_FOR_ONE_PLAYER_IN_LIST_SQR)
        {
            direction = InputMovementDirectionMethods.GetVector(newDirection);

            RotationPoints.Insert(0, HeadActor.LocalPosition);
        }
    }



    public LinkedListNode<BaseActor> GetFirst()
    {
        // With head set to Last, the list's last node leads and these four helpers walk the list
        // backwards.
        return head == SnakeHead.Last ? actors.Last : actors.First;
    }

    public LinkedListNode<BaseActor> GetLast()
    {
        return head == SnakeHead.Last ? actors.First : actors.Last;
    }

    protected LinkedListNode<BaseActor> GetNextAfter(LinkedListNode<BaseActor> node)
    {
        if (node == null)
            return null;

        return head == SnakeHead.Last ? node.Previous : node.Next;
    }

    protected LinkedListNode<BaseActor> GetPrevious(LinkedListNode<BaseActor> node)
    {
        if (node == null)
            return null;

        return head == SnakeHead.Last ? node.Next : node.Previous;
    }


    public void InitFirst(BaseActor _actor, CameraFolower _camerafolower, Vector2 _initialPosition)
    {
        actors.AddFirst(_actor);
        camerafolower = _camerafolower;
        _actor.IsHead = true;

        // The first wanted position is one step of wantedSpeed along the starting direction;
        // wantedSpeed is still its initial 1 here.
        var wantedPos = _initialPosition + direction * wantedSpeed;

        this.RotationPoints.Add(_initialPosition);

        _actor.AddToSnake(this, _initialPosition, wantedPos, 0, true);

        if (camerafolower != null)
            camerafolower.SetFolower(_actor.transform);

        // Re-reads the minimum speed whenever this actor's model changes.
        _actor.AssignUpdatedModelEvent(UpdateSnakeSpeed);
        this.UpdateSnakeSpeed();
        _actor.AddAbility();
    }

    protected void UpdateSnakeSpeed()
    {
        // Takes the slowest actor's Model.Speed; for example, speeds 1.2, 0.8 and 1.0 give 0.8.
        // LocalUpdate then eases currentSpeed toward it.
        wantedSpeed = HeadActor.Model.Speed;
        foreach (BaseActor actor in actors)
        {
            if (actor.Model.Speed < wantedSpeed)
                wantedSpeed = actor.Model.Speed;
        }
    }

    public void AddPlayer(BaseActor _actor)
    {
        // The cap counts queued actors too. With a cap of 4, three in the body and one queued, the
        // next actor is destroyed instead of queued.
        if (actors.Count + actorsToBeAddedToSnake.Count >= PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.Snake, string.Format("added more than {0} actors to snake, skip", PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE));
            Object.Destroy(_actor.gameObject);
            return;
        }

        this.actorsToBeAddedToSnake.Enqueue(_actor);
    }

    public void DestroyById(int id, DeadReason _reason)
    {
        LinkedListNode<BaseActor> actorToBeDestroyed = GetFirst();
        if (actorToBeDestroyed == null)
            return;

        // Steps id nodes from the current head, so id 0 is the head whichever end leads.
        for (int i = 0; actorToBeDestroyed.Value != null && i < id; actorToBeDestroyed = GetNextAfter(actorToBeDestroyed), i++)
        {
        }

        DestroyByLinkedNode(actorToBeDestroyed, _reason);
    }

    public void DestroyByBaseActor(BaseActor actorToBeDestroyed, DeadReason _reason)
    {
        var node = GetFirst();
        // If the actor is not found, node ends as null and DestroyByLinkedNode does nothing.
        while (node != null && node.Value != null && !node.Value.Equals(actorToBeDestroyed))
        {
            node = GetNextAfter(node);
        }

        DestroyByLinkedNode(node, _reason);
    }

    public void ReverSnake()
    {
        // Only flags the reversal; LocalUpdate performs it before moving, so several requests in
        // one frame give one reversal.
        this.reversePending = true;
    }

    private void PerformReverSnake()
    {
        if (GetFirst() == null)
            return;

        HeadActor.IsHead = false;

        if (head == SnakeHead.First)
            head = SnakeHead.Last;
        else
            head = SnakeHead.First;

        if (actors.Count == 1)
        {
            direction *= -1;
        }
        else
        {
            // Points the new head back the way it came. If it has not moved, it points away from
            // its neighbour instead.
            direction = (HeadActor.PreviousPosition - HeadActor.CurrentPosition).normalized;
            if (direction.Equals(Vector2.zero))
            {
                direction = (HeadActor.CurrentPosition - GetNextAfter(GetFirst()).Value.CurrentPosition).normalized;
            }
        }

        lastApplyedDirection = direction;

        //apply and move the HEAD
        var current = GetFirst();
        if (camerafolower != null)
            camerafolower.SetFolower(current.Value.transform);

        current.Value.IsHead = true;

        // The path is rebuilt from the actors' current positions in the new order, and offset
        // indexes are renumbered from 0 at the new head. Followers therefore keep their places,
        // just traversed the other way.
        RotationPoints.Clear();

        int i = 0;
        while (current != null)
        {
            current.Value.SetOffestIndexOffest(i++);

            RotationPoints.Add(current.Value.CurrentPosition);

            current = GetNextAfter(current);
        }

        UpdatePositionsForSnake(Time.deltaTime);
    }

	public virtual bool HeadCrashed(DeadReason _reason, float impactDamage, bool checkHeadCollision = true)
	{
        if(checkHeadCollision)
        {
            // заблокировать коллизии если робот идет по голове другого робота или в обратном направлении
            if (HeadActor.CheckHeadIgnoreCollisions())
            {
                return false;
            }
        }

        // The reversal is requested even while save-space is active; only the damage is skipped,
        // and false is returned.
        this.ReverSnake();
        if (SaveSpaceTimeLeft > 0)
            return false;

        GetFirst().Value.damagableComponent.ReceiveDamage(impactDamage);

        return true;
	}

    public void RestoreLastDestroyedActor()
    {
        if (destroyedActorsModels.Count == 0)
            return;

        // Revives the most recently destroyed actor first; an empty stack or a null entry does
        // nothing.
        ActorModel modelToChange = destroyedActorsModels.Pop();
        if (modelToChange == null)
            return;

        InventoryManager.ResurectInBattle(modelToChange.ID);

        GameManager.Instance.GameMode.AddplayerToSnake(modelToChange, this);

        EventsSystem.ProccessEvent(new ActorResurrectedEvent() { eventType = SystemEventType.Global, updatedActor = modelToChange });
    }



    public void StartSaveSpace(float _time, bool particlesExists)
    {
        // Actors queued later get the time still left when they join, in AddActorsToSnakeIfNeeded.
        SaveSpaceTimeLeft = _time;
        foreach (var actor in actors)
        {
            StartSaveSpaceEffect(actor, SaveSpaceTimeLeft, particlesExists);
        }
    }
    protected virtual void StartSaveSpaceEffect(BaseActor actorToUse, float time, bool particlesAlreadyExists)
    {
        List<AbilityEffectModel> coefsToSet = new List<AbilityEffectModel>()
                    {
                        new AbilityEffectModel()
                        {
                            // Priority 100 with SetValue fixes defence at 100 percent and
                            // transparency at 0.5 for the whole duration.
                            ApplyerType = ActorModelCoeficientsApplpayerType.SetValue,
                            coeficient = 100f,
                            CoeficientType = ActorModelCoeficientsType.Defence,
                            EffectDurationInSeconds = time,
                            Priority = 100
                        },
                        new AbilityEffectModel()
                        {
                            ApplyerType = ActorModelCoeficientsApplpayerType.SetValue,
                            coeficient = .5f,
                            CoeficientType = ActorModelCoeficientsType.Transparency,
                            EffectDurationInSeconds = time,
                            Priority = 100
                        }
                    };
        actorToUse.ModelComponent.AddEffect(coefsToSet);


        // When the caller says particles exist, an existing effect has its timer extended instead
        // of a second effect being spawned. If none is found, a new one is spawned.
        if (particlesAlreadyExists)
        {
            
            var existingParticles = actorToUse.GetComponentInChildren<DestroyOverTimeVFX>();

            if (existingParticles != null)
            {
                existingParticles.UpdateTimeLeft(time);
                return;
            }
        }

        GameObject vfxToUse = GameObject.Instantiate(ResourcesManager.GetSaveSpaceVFX(), actorToUse.Transform);
        vfxToUse.transform.localPosition = Vector3.zero;

        var destroyOverTimeVFX = vfxToUse.GetComponent<DestroyOverTimeVFX>();
        destroyOverTimeVFX.delay = time;
    }

    protected virtual void UpdatePositionsForSnake(float _deltaTime)
    {
        LinkedListNode<BaseActor> node = GetFirst();
        if (node == null)
            return;
        
        // The head advances from its wanted position, and every follower is then placed relative
        // to the head's new position. The head must therefore move first.
        node.Value.SetNewPosition(GetNewPositionForSnakeHead(node.Value.WantedPosition, direction, currentSpeed, _deltaTime));
        node = GetNextAfter(node);

        while (node != null)
        {
            node.Value.SetNewPosition(NewPosition(node.Value.CurrentPixelOffset, HeadActor.transform.localPosition));
            node = GetNextAfter(node);
        }

        // Only the entry at index MAX is removed, so an overlong history shrinks by one point per
        // frame.
        if (RotationPoints.Count > PublicVariables.MAX_ACTORS_MOVE_HISTORY_COUNT)
            RotationPoints.RemoveAt(PublicVariables.MAX_ACTORS_MOVE_HISTORY_COUNT);
    }

    /// <summary>
    /// Walks back from startLocation by _pixelOffest pixels along the path. For example, with
    /// offset 64 and startLocation 40 px past RotationPoints[0], 24 px remain and are measured
    /// along the segment from RotationPoints[0] toward RotationPoints[1].
    /// </summary>
    protected Vector2 NewPosition(int _pixelOffest, Vector3 startLocation)
    {
        float distance = VectorNormalizer.GetMagnitudeXY(startLocation - RotationPoints[0]);
        if (distance >= _pixelOffest)
        {
            return startLocation - VectorNormalizer.GetNormalize01(startLocation - RotationPoints[0]) * _pixelOffest;
        }
        else
            return NewPositionRecursive(_pixelOffest - distance, 1);
    }

    protected Vector2 NewPositionRecursive(float _pixelOffsetLeft, int _index)
    {
        // When the path runs out, a far-off fixed point is returned instead of a position on the
        // path.
        if (RotationPoints.Count <= _index)
            return Vector2.one * 100000;

        float distance = VectorNormalizer.GetMagnitudeXY(RotationPoints[_index] - RotationPoints[_index - 1]);
        if (distance > _pixelOffsetLeft)
        {
            return RotationPoints[_index - 1] - VectorNormalizer.GetNormalize01(RotationPoints[_index - 1] - RotationPoints[_index]) * (_pixelOffsetLeft);
        }
        else
            return NewPositionRecursive(_pixelOffsetLeft - distance, _index + 1);
    }

    protected virtual Vector2 GetNewPositionForSnakeHead(Vector2 _headWantedPosition, Vector2 _direction, float _snakeSpeed, float _deltaTime)
    {
        // For example, speed 1 at 0.02 s gives 1 × 96 × 0.02 = 1.92 px, which is also added to the
        // walked distance for the main snake.
        float deltaMove = _snakeSpeed * SNAKE_SPEED_PIXELS_PER_SECOND * _deltaTime;
        if (IsMainSnake)
            GameManager.Instance.RoundStats.DistanceWalked += deltaMove;
        return _headWantedPosition + _direction * deltaMove;
    }

    protected virtual void LocalUpdate(float _deltaTime)
    {
        if (_blockUpdate)
            return;


        if (LocalUpdateAction != null)
            LocalUpdateAction();

        // Save-space time counts down here. While it stays above zero, body destruction is ignored
        // and head crashes do no damage.
        if (SaveSpaceTimeLeft > 0)
            SaveSpaceTimeLeft -= _deltaTime;

        if (reversePending)
        {
            PerformReverSnake();
            reversePending = false;           
        }

        UpdatePositionsForSnake(_deltaTime);

        AddActorsToSnakeIfNeeded();

        // Closes a fixed share of the speed gap each frame: 0.02 s × 5 = 10%.
        currentSpeed = Mathf.Lerp(currentSpeed, wantedSpeed, _deltaTime * 5);
    }

    /// <summary>
    /// Marks the snake dead, notifies listeners and the event system, then destroys any actors
    /// still waiting to join.
    /// </summary>
    private void SnakeIdDead(DeadReason _reason)
    {
        IsDead = true;
        if (Dead != null)
            Dead(this, _reason);

        EventsSystem.ProccessEvent(new SnakeDeadEvent(this, _reason));

        while (actorsToBeAddedToSnake.Count > 0)
        {
            GameObject.Destroy(actorsToBeAddedToSnake.Dequeue().gameObject);
        }
    }

    private void DestroyByLinkedNode(LinkedListNode<BaseActor> actorToDestroy, DeadReason _reason)
    {
        if (actorToDestroy == null)
            return;

        if (GetFirst() == null)
            return;

        if (SaveSpaceTimeLeft > 0)
            return;

        // Read before DestroyThis, and the node is still in the list when the next-after lookups
        // below run.
        bool isDestrogHead = actorToDestroy.Value.IsHead;

        actorToDestroy.Value.DestroyThis(_reason);

        // Losing the last actor kills the snake and skips the kill and loss stats.
        if (actors.Count == 1)
        {
            actors.Remove(actorToDestroy);
            SnakeIdDead(_reason);
            return;
        }  
        
        if (!IsMainSnake)
        {
            GameManager.Instance.RoundStats.EnemiesKilled++;
        }
        else
        {
            GameManager.Instance.RoundStats.CharactersPerished++;
        }

        // The head's successor takes the head role and the camera. Offsets are renumbered from 0,
        // so the body closes up toward the new head.
        if (isDestrogHead)
        {
            GetNextAfter(GetFirst()).Value.IsHead = true;
            if (camerafolower != null)
                camerafolower.SetFolower(GetNextAfter(GetFirst()).Value.transform);

            DestroyActor(actorToDestroy);

            LinkedListNode<BaseActor> node = GetFirst();
            int i = 0;
            while (node != null)
            {
                node.Value.SetOffestIndexOffest(i++);
                node = GetNextAfter(node);
            }

        }
        else
        {
            // From the tail up to the destroyed node, each actor behind it gets AddSnakeOffest
            // before removal.
            LinkedListNode<BaseActor> node = GetLast();
            while (node != null && node.Value != null && !node.Equals(actorToDestroy))
            {
                node.Value.AddSnakeOffest();
                node = GetPrevious(node);
            }

            DestroyActor(actorToDestroy);

            UpdateSnakeSpeed();
        }
    }

    protected virtual void DestroyActor(LinkedListNode<BaseActor> _actorToDestroy)
    {
        if(IsMainSnake && _actorToDestroy != null)
        {
            InventoryManager.DeadInBattle(_actorToDestroy.Value.Model.ID);
        }

        actors.Remove(_actorToDestroy);
        // Stores a copy of the initial model on both the revival stack and the full record.
        destroyedActorsModels.Push(_actorToDestroy.Value.Model.CopyInitial());
        allDestroyedActorsModels.Add(destroyedActorsModels.Peek());
    }

    private void AddActorsToSnakeIfNeeded()
    {
        if (actorsToBeAddedToSnake.Count == 0)
            return;

        LinkedListNode<BaseActor> last = GetLast();

        if (last == null)
            return;

        // нужно что бы посдение такс сместился в хвост так строчке, тогда меняем
        if (CurrentHistoryDistance < Mathf.Pow((actors.Count + 1) * POINTS_FOR_ONE_PLAYER_IN_LIST, 2))
            return;

        var toAdd = actorsToBeAddedToSnake.Dequeue();
        // The new actor starts one spacing behind the current tail, aims at the tail's position,
        // and takes offset index actors.Count (the count before it is added).
        toAdd.AddToSnake(
            this, 
            NewPosition(last.Value.CurrentPixelOffset + POINTS_FOR_ONE_PLAYER_IN_LIST, last.Value.CurrentPosition), 
            last.Value.CurrentPosition, 
            actors.Count,
            false);

        // Tail is the list's last node when head is First and its first node when head is Last,
        // matching GetLast.
        switch (head)
        {
            case SnakeHead.First:
                actors.AddLast(toAdd);
                break;
            case SnakeHead.Last:
                actors.AddFirst(toAdd);
                break;
            default:
                break;
        }

        toAdd.AssignUpdatedModelEvent(UpdateSnakeSpeed);
        this.UpdateSnakeSpeed();
        toAdd.AddAbility();
        toAdd.name += actors.Count;

        if(SaveSpaceTimeLeft > 0)
        {
            StartSaveSpaceEffect(toAdd, SaveSpaceTimeLeft, false);
        }
    }
}
