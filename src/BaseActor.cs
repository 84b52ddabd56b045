/*
 * Drives one segment of a snake-like group. Awake caches the sibling components and disables the
 * collider. AddToSnake then attaches the actor to a BaseSnake, whose LocalUpdateAction calls Move
 * to place the transform. SetNewPosition steps the actor through a sliding window of three
 * positions that feeds the facing animation. SetModel sends health-driven death to the owning
 * snake, or to DestroyThis when there is no owner. Only the head reacts to collisions: it damages
 * what it hits and reports crashes to its owner, or takes damage itself when it has no owner.
 */
using System;
using System.Collections;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class BaseActor : MonoBehaviour
{
    /// <summary>
    /// Optional. Every member that reads it null-checks it and falls back to a fixed default.
    /// </summary>
    [SerializeField] protected AnimationController animationController;
    [SerializeField] public Transform Panel;
    private Transform cachedTr;
    private bool _isHead;

    /// <summary>
    /// Public multicast hooks raised by this actor: Destroyed from DestroyThis, PositionsAdded from
    /// SetNewPosition, AddedToSnake from AddToSnake, and CollisionDetected from
    /// CheckHeadIgnoreCollisions.
    /// </summary>
    public Callbacks.ActorDeadCallback Destroyed;
    public Callbacks.EmptyCallback PositionsAdded;
    public Callbacks.EmptyCallback AddedToSnake;
    public Callbacks.EmptyCallback CollisionDetected;

    public DamagableComponent damagableComponent;
    public AttackableComponent attackableComponent;

    private ModelHolderComponent modelComponent;
    /// <summary>
    /// Extra movement-list points on top of the slot offset, added by AddSnakeOffest and consumed
    /// one per SetNewPosition until zero.
    /// </summary>
    private int speedupTicks;
    /// <summary>
    /// Slot index in the owner's movement list, scaled by BaseSnake.POINTS_FOR_ONE_PLAYER_IN_LIST
    /// in CurrentPixelOffset.
    /// </summary>
    private int _currentOffsetInMovementList;
    private MaterilaKeySetter keySetter;
    /// <summary>
    /// Holds a single listener: AssignUpdatedModelEvent replaces it rather than adding to it.
    /// </summary>
    private Callbacks.EmptyCallback modelUpdatedEvent;
    protected Collider2D actorCollider2D;
    private bool ignoreCollisions = false;

    public Vector2 PreviousPosition { get; private set; }
    public Vector2 CurrentPosition { get; private set; }
    public Vector2 WantedPosition { get; private set; }
    public Collider2D Collider { get; private set; }

    public Vector3 CurrentMoveDirectionImageOffest
    {
        get
        {
            if (animationController != null)
            {
                return animationController.CurrentDirectionImageOffset;
            }
            return Vector3.zero;
        }
    }

    public Vector2 ForwardDirection
    {
        get
        {
            if (animationController != null)
            {
                return animationController.CurrentDirection;
            }
            return Vector2.down;
        }
    }

    public Transform Transform { get { return cachedTr; } }

    public Vector3 LocalPosition { get { return cachedTr.localPosition; } }

    public BaseSnake snakeOwner { get; private set; }

    public BaseSnake Owner { get { return snakeOwner; } }

    /// <summary>
    /// Switching head status also switches the collider: the head gets a solid collider and body
    /// segments become triggers.
    /// </summary>
    public bool IsHead
    {
        get
        {
            return _isHead;
        }

        set
        {
            _isHead = value;
            actorCollider2D.isTrigger = !_isHead;
        }
    }

    public HealthComponent HealthComponent { get; internal set; }

    public ModelHolderComponent ModelComponent { get { return modelComponent; } }

    public ActorModel Model { get { return modelComponent.LastCalculatedModel; } }

    /// <summary>
    /// Writing the constant as P, slot 3 with 2 speedup ticks gives 3P + 2.
    /// </summary>
    public int CurrentPixelOffset
    {
        get
        {
            return _currentOffsetInMovementList * BaseSnake.POINTS_FOR_ONE_PLAYER_IN_LIST + speedupTicks;
        }
    }

    /// <summary>
    /// Collider and actorCollider2D end up as the same component. Disabling it here keeps a new
    /// actor from colliding until InitInTime turns it back on.
    /// </summary>
    protected virtual void Awake()
    {
        cachedTr = GetComponent<Transform>();
        Collider = GetComponent<Collider2D>();
        modelComponent = GetComponent<ModelHolderComponent>();
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent += OnModelUpdated;
        }
        damagableComponent = GetComponent<DamagableComponent>();
        HealthComponent = GetComponent<HealthComponent>();
        attackableComponent = GetComponent<AttackableComponent>();
        keySetter = GetComponent<MaterilaKeySetter>();
        actorCollider2D = GetComponent<Collider2D>();
        actorCollider2D.enabled = false;
    }

    /// <summary>
    /// Hides the material and takes the actor out of the damagable list for the delay, so it cannot
    /// be targeted while appearing. It then restores the list entry, starts attacking, enables the
    /// collider and shows the material again.
    /// </summary>
    private IEnumerator InitInTime(float timeToWait)
    {
        if (keySetter != null)
        {
            keySetter.Hide();
        }
        damagableComponent.RemoveFromList();
        yield return new WaitForSeconds(timeToWait);
        damagableComponent.AddToList();
        attackableComponent.ActivateAttackFlow();
        actorCollider2D.enabled = true;
        if (keySetter != null)
        {
            keySetter.Show();
        }
    }

    public void AddToAttackableList()
    {
        damagableComponent.AddToList();
    }

    #region Movement

    private void Ondestroy()
    {
        snakeOwner.LocalUpdateAction -= Move;
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent -= OnModelUpdated;
        }
    }

    /// <summary>
    /// Reapplies textures for the new model first, then notifies the single listener set by
    /// AssignUpdatedModelEvent.
    /// </summary>
    private void OnModelUpdated(ActorModel _newModelDate)
    {
        SetAtlases(_newModelDate);
        if (modelUpdatedEvent != null)
        {
            modelUpdatedEvent();
        }
    }

    public void SetOffestIndexOffest(int _index)
    {
        _currentOffsetInMovementList = _index;
    }

    /// <summary>
    /// Moves one slot forward and adds P ticks, so CurrentPixelOffset is unchanged at first: (s-1)P
    /// + (t+P) = sP + t. The ticks then drain one per SetNewPosition, so the actor closes the gap
    /// gradually.
    /// </summary>
    public void AddSnakeOffest()
    {
        speedupTicks += BaseSnake.POINTS_FOR_ONE_PLAYER_IN_LIST;
        _currentOffsetInMovementList--;
    }

    /// <summary>
    /// Uses cachedTr, so it must run after Awake. It subscribes Move to the owner's update and
    /// seeds all three positions before any SetNewPosition call.
    /// </summary>
    public void AddToSnake(BaseSnake _snakeOwner, Vector2 _initPosition, Vector2 _wantedPosition, int offsetIndex, bool _isHead = false)
    {
        this.snakeOwner = _snakeOwner;
        this.snakeOwner.LocalUpdateAction += Move;
        SetOffestIndexOffest(offsetIndex);
        cachedTr.localPosition = _initPosition;
        // Extrapolates one step backwards so the actor appears already in motion. Init (0,0) with
        // wanted (1,0) gives previous (-1,0).
        PreviousPosition = _initPosition - (_wantedPosition - _initPosition);
        CurrentPosition = _initPosition;
        WantedPosition = _wantedPosition;

        StartMoveAnimation(_wantedPosition - _initPosition);

        if (AddedToSnake != null)
        {
            AddedToSnake();
        }

        // The head becomes damagable and collidable after 0 seconds; other segments wait 0.3
        // seconds.
        StartCoroutine(InitInTime(_isHead ? 0f : 0.3f));


    }

    /// <summary>
    /// Initialises health before assigning the model.
    /// </summary>
    public void SetModel(ActorModel _model)
    {
        if (HealthComponent != null)
        {
            // On death, an attached actor is removed through its owner, and an unattached one
            // destroys itself directly.
            HealthComponent.Init(_model.MaxHealth, (reason) =>
                {
                    if (Owner != null)
                    {
                        Owner.DestroyByBaseActor(this, reason);
                    }
                    else
                    {
                        DestroyThis(reason);
                    }
                }
            );
        }
        modelComponent.SetModel(_model);
    }

    /// <summary>
    /// Reads Model, so the model must already be calculated. It can spawn up to two ability objects
    /// parented to this actor: one for AbilityNameId above zero, and one for a healer.
    /// </summary>
    public void AddAbility()
    {
        if (Model.AbilityNameId > 0)
        {
            AbilityModel ability = SettingsProvider.Instance.Abilities.GetAbilityById(Model.AbilityNameId);
            if (ability == null)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "no ability with id " + Model.AbilityNameId);
            }
            else
            {
                GameObject abilityGo = Instantiate(ResourcesManager.GetAbilityById(ability.PrefabId), cachedTr);
                var abilityComponent = abilityGo.GetComponent<BaseAbilityComponent>();
                abilityComponent.Init(ability, Model);
            }
        }

        if (Model.isHealler)
        {
            AbilityModel ability = SettingsProvider.Instance.Abilities.GetAbilityById(Model.heallerAbilityId);
            if (ability == null)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "no ability with id " + Model.heallerAbilityId);
                // A missing healer ability stops here. A missing regular ability only logs, and
                // the method goes on to the healer check.
                return;
            }

            GameObject abilityGo = Instantiate(ResourcesManager.GetAbilityById(ability.PrefabId), cachedTr);
            var abilityComponent = abilityGo.GetComponent<BaseAbilityComponent>();
            abilityComponent.Init(ability, Model);
        }
    }

    /// <summary>
    /// Unknown ids are ignored without logging.
    /// </summary>
    public void ApplyAbilityId(int abilityId)
    {
        AbilityModel ability = SettingsProvider.Instance.Abilities.GetAbilityById(abilityId);
        if (ability == null)
        {
            return;
        }
        GameObject abilityGo = Instantiate(ResourcesManager.GetAbilityById(ability.PrefabId), cachedTr);
        var abilityComponent = abilityGo.GetComponent<BaseAbilityComponent>();
        // Set before Init so the spawned ability is configured as one-shot from the start.
        abilityComponent.LoopedAbility = false;
        abilityComponent.Init(ability, Model);
    }

    public void SetAtlases(ActorModel _model)
    {
        if (keySetter != null)
        {
            keySetter.SetNewTextures(_model);
        }
    }

    /// <summary>
    /// Shifts the three-point window by one step. With previous A, current B and wanted C, a call
    /// with D leaves B, C and D. The animation faces the new step, from C to D.
    /// </summary>
    public virtual void SetNewPosition(Vector2 _wantedPosition)
    {
        PreviousPosition = CurrentPosition;
        CurrentPosition = WantedPosition;
        WantedPosition = _wantedPosition;

        StartMoveAnimation(WantedPosition - CurrentPosition);

        if (animationController != null)
        {
            animationController.StartMovement();
        }

        if (PositionsAdded != null)
        {
            PositionsAdded();
        }
        // Never goes below zero.
        if (speedupTicks > 0)
        {
            speedupTicks--;
        }
    }

    /// <summary>
    /// Places the transform at CurrentPosition only; PreviousPosition and WantedPosition affect
    /// facing, not placement. Depth z is derived from y.
    /// </summary>
    public void Move()
    {
        transform.localPosition = new Vector3(CurrentPosition.x, CurrentPosition.y, CurrentPosition.y - (_currentOffsetInMovementList / 100));
    }

    /// <summary>
    /// Faces back toward the old PreviousPosition. CurrentPosition is not changed, and
    /// PreviousPosition takes the old WantedPosition.
    /// </summary>
    public void RevertDirection()
    {
        var temp = PreviousPosition;
        PreviousPosition = WantedPosition;
        StartMoveAnimation(temp - CurrentPosition);

    }
    #endregion

    /// <summary>
    /// Does nothing beyond a warning when there is no owner.
    /// </summary>
    public void DestroyByCollision(DeadReason _reson)
    {
        if (Owner == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Snake, "tried to destroy actor without snake owner");
            return;
        }
        Owner.DestroyByBaseActor(this, _reson);
    }

    /// <summary>
    /// Returns IsHead so the caller can tell whether a head died.
    /// </summary>
    public virtual bool DestroyThis(DeadReason _reason)
    {
        Logger.Log(LogMode.Warning, LoggerLogType.Snake, "actor destroyed = ", _reason);
        if (snakeOwner != null)
        {
            // Unsubscribes first so the owner stops moving this transform.
            snakeOwner.LocalUpdateAction -= Move;
        }

        if (animationController != null)
        {
            animationController.IsDead();
        }

        // Drops collision-ignore state and its listeners so they are not invoked after death.
        ignoreCollisions = false;
        CollisionDetected = null;

        if (Destroyed != null)
        {
            Destroyed(this, _reason);
        }

        EventsSystem.ProccessEvent(new ActorDeadEvent(this, _reason));

        // Main-snake actors leave a dead-actor object at z 0 in the same parent. Any other actor
        // shows the pooled DamagableDestroyedVFX at its local position.
        if (snakeOwner != null && snakeOwner.IsMainSnake)
        {
            GameObject deadActor = Instantiate(ResourcesManager.GetDeadActor(), cachedTr.parent);
            deadActor.transform.localPosition = new Vector3(cachedTr.localPosition.x, cachedTr.localPosition.y, 0);
        }
        else
        {
            GameObject effectVFX = GameManager.Instance.GamePool.GetPullable("DamagableDestroyedVFX");
            effectVFX.SetActive(true);
            DestroyedObjectLootFieldComponent component =
                effectVFX.GetComponent<DestroyedObjectLootFieldComponent>();
            component.ShowAtPosition(cachedTr.localPosition);
        }

        // Unity defers Destroy to the end of the frame, so the lines after it still run on a live
        // object.
        Destroy(gameObject);

        UnassignUpdatedModelEvent();

        return IsHead;
    }

    /// <summary>
    /// Vectors with squared length under 0.001 (length under about 0.032) are ignored, so a
    /// standstill keeps the last facing.
    /// </summary>
    public void StartMoveAnimation(Vector2 _direction)
    {
        if (animationController == null) return;

        if (_direction.sqrMagnitude < 0.001f)
        {
            return;
        }

        animationController.StartAnimationDirection(VectorNormalizer.GetNormalize01(_direction));
    }

    public void AssignUpdatedModelEvent(Callbacks.EmptyCallback _modelUpdatedCallback)
    {
        modelUpdatedEvent = _modelUpdatedCallback;
    }

    public void UnassignUpdatedModelEvent()
    {
        modelUpdatedEvent = null;
    }

    public void DisableDamagableForTime(float _timeToDisable)
    {
        damagableComponent.RemoveFromListForTime(_timeToDisable);
    }

    #region Collisions

    public void OnTriggerEnter2D(Collider2D _collision)
    {
        ProccessHeadTriggerEnter(_collision);
    }

    public void OnCollisionEnter2D(Collision2D _collision)
    {
        ProccessHeadCollisionEnter(_collision);
    }

    /// <summary>
    /// Listeners accumulate with each call. The flag and listeners are cleared in DestroyThis.
    /// </summary>
    public void StartIgnoreCollisions(Callbacks.EmptyCallback onCollisionDetected)
    {
        ignoreCollisions = true;
        CollisionDetected += onCollisionDetected;
    }

    /// <summary>
    /// While the flag is set, fires all listeners and returns true. The flag is not reset here.
    /// </summary>
    public bool CheckHeadIgnoreCollisions()
    {
        if (ignoreCollisions)
        {
            if (CollisionDetected != null)
            {
                CollisionDetected.Invoke();
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Trigger contacts can be obstacles or actors, so both checks run.
    /// </summary>
    protected virtual void ProccessHeadTriggerEnter(Collider2D _collision)
    {
        if (_isHead == false)
        {
            return;
        }

        ProcessCollisionWithObstacle(_collision);
        ProcessCollisionWithActor(_collision);
    }

    /// <summary>
    /// Solid contacts are checked only against actors.
    /// </summary>
    protected virtual void ProccessHeadCollisionEnter(Collision2D _collision)
    {
        if (_isHead == false)
        {
            return;
        }

        ProcessCollisionWithActor(_collision.collider);
    }

    /// <summary>
    /// Damages the obstacle when it has a DamagableComponent, then notifies its BaseFieldComponent,
    /// which must be present on anything tagged Obstacle.
    /// </summary>
    protected virtual void ProcessCollisionWithObstacle(Collider2D _collision)
    {
        if ("Obstacle".Equals(_collision.tag))
        {
            DamagableComponent collisionDamagableComponent = _collision.GetComponent<DamagableComponent>();
            if (collisionDamagableComponent != null)
            {
                collisionDamagableComponent.ReceiveDamage(attackableComponent.ImpactDamage, this);
            }

            _collision.GetComponent<BaseFieldComponent>().ComponentCollidedByHeadOfSnake(this);
        }
    }

    /// <summary>
    /// Only tagged Player objects with a BaseActor count. Actors with the same owner are skipped,
    /// including the case where both owners are null.
    /// </summary>
    protected virtual void ProcessCollisionWithActor(Collider2D _collision)
    {
        if ("Player" != _collision.tag)
        {
            return;
        }

        BaseActor actor = _collision.GetComponent<BaseActor>();
        if (actor == null)
        {
            return;
        }

        if (actor.snakeOwner == Owner)
        {
            return;
        }

        // A head is not damaged directly by another head.
        if (!actor.IsHead)
        {
            actor.damagableComponent.ReceiveDamage(attackableComponent.ImpactDamage, this);
        }

        if (Owner != null)
        {
            // The reason is named from the crashing snake's side: hitting a main-snake actor counts
            // as being punched by the player.
            DeadReason deadReason = actor.snakeOwner != null && actor.snakeOwner.IsMainSnake ? DeadReason.PunchedByPlayer : DeadReason.PunchedByEnemy;
            Owner.HeadCrashed(deadReason, actor.attackableComponent.ImpactDamage, false);
        }
        else
        {
            // An ownerless head takes the other actor's impact damage itself.
            damagableComponent.ReceiveDamage(actor.attackableComponent.ImpactDamage, actor);
        }
    }
    #endregion
}
