/*
 * Runs a boss that is shielded by pooled wall objects and must have them all knocked down before
 * it can be hurt. Init registers the pooled wall, paper and death-attack prefabs, fills every wall
 * slot, subscribes to damage and attack events, builds the boss model and initialises health with
 * BossDestroyed as the death callback. filledWallsIndexes and wallsLeft track the walls.
 * WallDestroyed and the optional respawn coroutine update them, and WallAmoundUpdated switches the
 * objective text and damageability whenever the count changes. On death the boss plays out its
 * exit and a timed barrage of attacks around the main snake, then defers to the base teardown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class OfficeBoss : BaseBoss
{
    [SerializeField]
    private List<Transform> wallsPositions = new List<Transform>();

    [SerializeField]
    private BossWallComponent wallTransform;

    [SerializeField]
    private Transform paperFX;

    /// <summary>
    /// Seconds between wall respawn checks. Zero or negative disables respawning.
    /// </summary>
    [SerializeField]
    private float timeToCreateNewWall = -1f;

    [SerializeField]
    private float attackRadius = 150f;

    [SerializeField]
    private float totalTimeToSpawnEffectInSec = 10f;

    [SerializeField]
    private float delayBetweenSpawnEffectInSec = 0.5f;

    /// <summary>
    /// Negative because health changes are signed: -100 removes 100 health before the target's
    /// defense scaling.
    /// </summary>
    [SerializeField]
    private float effectDamage = -100f;

    [SerializeField]
    private float effectRange = 5000f;

    [SerializeField]
    private float wallHealth = 50f;

    [SerializeField]
    private OfficeBossAnimationController bossAnimator;

    [SerializeField]
    private GameObject deadAttack;

    [SerializeField]
    private GameObject deadGOToLeave;

    private readonly Vector3 MOVE_VECTOR = new Vector3(-5f, 0f, 0f);

    /// <summary>
    /// One flag per wallsPositions entry, true while a wall occupies that slot. A wall's index maps
    /// back into it.
    /// </summary>
    private bool[] filledWallsIndexes;

    /// <summary>
    /// Zero or below makes the boss damageable. Any other value keeps it shielded.
    /// </summary>
    private int wallsLeft;

    private ActorModel model;

    /// <summary>
    /// The pool names registered here must match the names later passed to GetPullable.
    /// </summary>
    public override void Init(Vector2 _position)
    {
        base.Init(_position);
        GameManager.Instance.GamePool.InitBossElementByName(wallTransform.gameObject, "OFFICE_BOSS_WALL");
        GameManager.Instance.GamePool.InitBossElementByName(paperFX.gameObject, "OFFICE_BOSS_PAPER_FX");
        GameManager.Instance.GamePool.InitBossElementByName(deadAttack, "OFFICE_BOSS_DEATH_ATTACK");
        this.CreateWalls();
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS_PAPERWORK);
        if (this.timeToCreateNewWall > 0f)
        {
            base.StartCoroutine(this.CheckToCreateNewWall(this.timeToCreateNewWall));
        }
        this.damagableComponent.DamageReceivedEvent = (Callbacks.FloatCallback)Delegate.Combine(this.damagableComponent.DamageReceivedEvent, new Callbacks.FloatCallback(this.DamageReceived));
        if (this.attackableComponent != null)
        {
            this.attackableComponent.AttackDoneEvent = (Callbacks.EmptyCallback)Delegate.Combine(this.attackableComponent.AttackDoneEvent, new Callbacks.EmptyCallback(this.AttackSpawned));
        }
        base.actorCollider2D.enabled = true;
        // Both attack and damage groups are Player. effectRange becomes the splash range of
        // death-attack hits.
        this.model = new ActorModel
        {
            groupAttackId = AttackGroupId.Player,
            SplashRange = this.effectRange,
            groupDamageId = AttackGroupId.Player,
            IsBoss = true
        };
        this.SetModel(this.model);
        // Health is initialised after SetModel, so BossHealth and the BossDestroyed callback are
        // what the component holds when Init returns.
        this.HealthComponent.Init(this.BossHealth, new Callbacks.DeadCallback(this.BossDestroyed));
    }

    /// <summary>
    /// Each pass refills at most one slot, the lowest-index empty one. For example, with three
    /// slots and slot 1 empty, slot 1 is refilled and wallsLeft goes from 2 to 3.
    /// </summary>
    protected IEnumerator CheckToCreateNewWall(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (this.HealthComponent.Destroyed)
        {
            yield break;
        }
        for (int i = 0; i < this.filledWallsIndexes.Length; i++)
        {
            if (!this.filledWallsIndexes[i])
            {
                this.bossAnimator.SpawnMinion();
                this.CreateWall(i);
                this.wallsLeft++;
                this.WallAmoundUpdated();
                break;
            }
        }
        // Schedules the next check as a new coroutine, so the cycle repeats until the boss's
        // health target reaches zero.
        base.StartCoroutine(this.CheckToCreateNewWall(this.timeToCreateNewWall));
        yield break;
    }

    public override void SetNewPosition(Vector2 _wantedPosition)
    {
        this.Transform.localPosition = _wantedPosition;
    }

    /// <summary>
    /// The wall reports back to WallDestroyed with its slot index. Pool name and parent slot come
    /// from wallsPositions[index].
    /// </summary>
    protected void CreateWall(int index)
    {
        if (this.HealthComponent.Destroyed)
        {
            return;
        }
        GameObject pullable = GameManager.Instance.GamePool.GetPullable("OFFICE_BOSS_WALL", this.wallsPositions[index], "OFFICE_BOSS_WALL");
        BossWallComponent wall = pullable.GetComponent<BossWallComponent>();
        wall.Init(new Callbacks.BaseFieldComponentDeadCallback(this.WallDestroyed), index, this.wallHealth);
        this.filledWallsIndexes[index] = true;
    }

    /// <summary>
    /// Resizes the slot array to the current position list, so this must run before any respawn
    /// check reads it.
    /// </summary>
    protected void CreateWalls()
    {
        this.filledWallsIndexes = new bool[this.wallsPositions.Count];
        for (int i = 0; i < this.wallsPositions.Count; i++)
        {
            this.CreateWall(i);
        }
        this.wallsLeft = this.wallsPositions.Count;
        this.WallAmoundUpdated();
    }

    /// <summary>
    /// Unhooks first, so a pooled wall reused later does not report to this boss twice.
    /// </summary>
    protected void WallDestroyed(BaseFieldComponent _component, DeadReason _reason)
    {
        _component.DestroyedEvent = (Callbacks.BaseFieldComponentDeadCallback)Delegate.Remove(_component.DestroyedEvent, new Callbacks.BaseFieldComponentDeadCallback(this.WallDestroyed));
        this.filledWallsIndexes[(_component as BossWallComponent).index] = false;
        this.wallsLeft--;
        this.WallAmoundUpdated();
    }

    /// <summary>
    /// Called after every count change so the objective text and damageability always agree with
    /// wallsLeft.
    /// </summary>
    protected void WallAmoundUpdated()
    {
        if (this.wallsLeft <= 0)
        {
            GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS);
            this.EnableDamagable();
        }
        else
        {
            GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS_PAPERWORK);
            this.DisableDamagable(false);
        }
    }

    /// <summary>
    /// Empty override: the base version is not called, and this class does nothing when a minion
    /// dies.
    /// </summary>
    protected override void OnMinionDeadEvent(BaseSnake _deadSnake, DeadReason _reason)
    {
    }

    protected override void CreateMinions()
    {
        base.CreateMinions();
        this.bossAnimator.SpawnMinion();
    }

    /// <summary>
    /// Runs as the health component's dead callback. The last boss in the queue plays its death
    /// animation. Any other boss leaves deadGOToLeave behind and runs off screen.
    /// </summary>
    protected override void BossDestroyed(DeadReason _reason)
    {
        foreach (Transform current in this.wallsPositions)
        {
            current.gameObject.SetActive(false);
        }
        RadarSystem.Instance.RemovePoint(this.radarMarker);
        this.DisableDamagable(true);
        if (this.LastBossInQueue)
        {
            this.bossAnimator.Dead();
        }
        else
        {
            if (this.deadGOToLeave != null)
            {
                UnityEngine.Object.Instantiate<GameObject>(this.deadGOToLeave, this.Transform.position, Quaternion.identity, this.Transform.parent);
            }
            this.bossAnimator.StartRunAway();
            base.StartCoroutine(this.RunAway());
        }
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_SURVIVE_BOSS_ATTACKS);
        // Without a death-attack prefab the base teardown runs at once. Otherwise it waits until
        // the barrage has had its full time.
        float delay = (this.deadAttack != null) ? this.totalTimeToSpawnEffectInSec : 0f;
        base.StartCoroutine(this.DestroyInTime(delay, _reason));
        base.StartCoroutine(this.DeadEffectAttack());
    }

    /// <summary>
    /// Moves 5 units left per frame for 1000 frames, 5000 units in all. The speed therefore depends
    /// on frame rate.
    /// </summary>
    private IEnumerator RunAway()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 1000; i++)
        {
            this.Transform.localPosition += this.MOVE_VECTOR;
            yield return null;
        }
        yield break;
    }

    private IEnumerator DestroyInTime(float delay, DeadReason _reason)
    {
        yield return new WaitForSeconds(delay);
        base.BossDestroyed(_reason);
        yield break;
    }

    /// <summary>
    /// With the defaults of 10 s and 0.5 s the loop runs 20 times, spawning one attack per tick.
    /// </summary>
    private IEnumerator DeadEffectAttack()
    {
        float timeSpawned = 0f;
        while (timeSpawned < this.totalTimeToSpawnEffectInSec)
        {
            yield return new WaitForSeconds(this.delayBetweenSpawnEffectInSec);
            timeSpawned += this.delayBetweenSpawnEffectInSec;
            if (this.deadAttack != null)
            {
                GameObject pullable = GameManager.Instance.GamePool.GetPullable("OFFICE_BOSS_DEATH_ATTACK", this.Transform.parent, "OFFICE_BOSS_DEATH_ATTACK");
                BaseAttack attack = pullable.GetComponent<BaseAttack>();
                // Targets a random point in a square of side 2*attackRadius centred on the main
                // snake's head.
                Vector3 targetPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.LocalPosition + new Vector3(UnityEngine.Random.Range(-this.attackRadius, this.attackRadius), UnityEngine.Random.Range(-this.attackRadius, this.attackRadius), 0f);
                // The hit callback applies effectDamage to each non-null damagable, with the boss
                // as attacker.
                attack.StartAttack(this.model, base.name, this.Transform.localPosition, targetPosition, Vector3.zero, Vector3.zero, delegate (List<KeyValuePair<DamagableComponent, AttackType>> damagables)
                {
                    foreach (KeyValuePair<DamagableComponent, AttackType> current in damagables)
                    {
                        if (!(current.Key == null))
                        {
                            current.Key.ReceiveDamage(this.effectDamage, this);
                        }
                    }
                }, 1f);
            }
        }
        yield break;
    }

    private void DamageReceived(float _damage)
    {
        this.bossAnimator.GetDamage();
    }

    private void AttackSpawned()
    {
        this.bossAnimator.SpawnAttack();
    }

    /// <summary>
    /// Returns false without acting, so teardown goes only through BossDestroyed and DestroyBoss.
    /// </summary>
    public override bool DestroyThis(DeadReason _reason)
    {
        return false;
    }

    /// <summary>
    /// Unity's Destroy is deferred to the end of the frame, so the unsubscribe and log lines after
    /// it still run on this object.
    /// </summary>
    public override bool DestroyBoss(DeadReason _reason)
    {
        this.damagableComponent.DamageReceivedEvent = (Callbacks.FloatCallback)Delegate.Remove(this.damagableComponent.DamageReceivedEvent, new Callbacks.FloatCallback(this.DamageReceived));
        if (this.attackableComponent != null)
        {
            this.attackableComponent.AttackDoneEvent = (Callbacks.EmptyCallback)Delegate.Remove(this.attackableComponent.AttackDoneEvent, new Callbacks.EmptyCallback(this.AttackSpawned));
        }
        UnityEngine.Object.Destroy(base.gameObject);
        this.UnassignUpdatedModelEvent();
        Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, new object[]
        {
            "BOSS destroyed"
        });
        return false;
    }
}
