/*
 * Boss variant that fights in phases. Init gives it a model built in code, wraps it as the only
 * actor of an AI snake, calls for minions, and two seconds later starts the snake moving right.
 * When the last minion dies, the inherited countdown calls EnableDamagable, which here hides the
 * boss, stops its attacks and starts rounds of pooled missiles aimed at the main snake's head from
 * three sides. Afterwards the boss slides to a boss spawn position, reappears and only then
 * becomes damagable. Death follows a delayed animation before the base handler runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class GuardBoss : BaseBoss 
{
    [SerializeField] private GameObject bossView;
    [SerializeField] private GuardAnimationController guardAnimationController;
    readonly Vector3 MOVE_VECTOR = new Vector3(5, 0, 0);
    /// <summary>
    /// With the default of 0, destruction follows the start of the run-away almost at once.
    /// </summary>
    [SerializeField] private float timeRunSec = 0.0f;
    [SerializeField] private Collider2D bossCollider;
    BossAISnake snake = null;
    /// <summary>
    /// Each count is one round of three missiles: left, top and right.
    /// </summary>
    [SerializeField] private float misslesCount = 5;
    [SerializeField] private float missilesLifetime = 1;
    [SerializeField] private float missilesDamage = -20.0f;
    [SerializeField] private float offsetValue = 150;
    [SerializeField] private int secondsToGetToWantedPosition = 2;
    [SerializeField] private int stepsToGetToWantedPosition = 10;

    public override void Init(Vector2 _position)
    {
        // BossHealth is used for both max and current health of the model built here.
        SetModel(new ActorModel()
        {
            Speed = 1.2f,
            MaxHealth = BossHealth,
            CurrentHealth = BossHealth,
            groupDamageId = AttackGroupId.Player,
            groupAttackId = AttackGroupId.Player,
            IsBoss = true
        });
        GameManager.Instance.GamePool.InitBossElementByName(ResourcesManager.GetMissle("GuardBossMissile"), "GUARD_BOSS_ATTACK");
        actorCollider2D.enabled = true;
        // The snake stays inactive until CreateMinionsAndAI enables it after its delay.
        snake = GameManager.Instance.GameMode.AddAISnake<BossAISnake>(new List<BaseActor>() { this }, _position, null);
        snake.SetActivity(false);
        StartCoroutine(CreateMinionsAndAI(_position));
    }

    IEnumerator CreateMinionsAndAI(Vector2 _position)
    {
        guardAnimationController.CallHelp();
        CreateMinions();
        yield return new WaitForSeconds(2.0f);
        snake.SetActivity(true);
        snake.OnInputUpdated(InputMovementDirection.Right);
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS_MINIONS);
    }
    /// <summary>
    /// Runs when the minion count reaches zero, but starts the missile phase instead of opening the
    /// boss. The base EnableDamagable is only called at the end of SetPositionInTime.
    /// </summary>
    protected override void EnableDamagable()
    {
        RadarSystem.Instance.RemovePoint(this.radarMarker);
        bossView.SetActive(false);
        bossCollider.enabled = false;
        attackableComponent.attackActive = false;
        // Damage stays frozen during the missile phase while the boss is hidden.
        damagableComponent.DamageFreezed = true;
        snake.OnDestroy();
        StartCoroutine(SendGuardMisslesAttacks());
    }

    IEnumerator SendGuardMisslesAttacks()
    {
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_SURVIVE_BOSS_ATTACKS);
        var xOffset = 0.0f;
        var yOffset = 0.0f;
        for (int i = 0; i < misslesCount; i++)
        {
            // The head position is captured before the waits, so every missile in the round aims
            // at where the head was at the start of the round.
            var mainHeadPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.CurrentPosition;
            xOffset = Random.Range(-offsetValue, offsetValue);
            yOffset = Random.Range(-offsetValue, offsetValue);

            // Each missile waits one missilesLifetime first, so a round takes three lifetimes,
            // e.g. 5 rounds at 1 s last about 15 s.
            yield return new WaitForSeconds(missilesLifetime);
            var missileGO = GameManager.Instance.GamePool.GetPullable("GUARD_BOSS_ATTACK", GameManager.Instance.GameMode.GameObject.transform, "GUARD_BOSS_ATTACK");
            var missile = missileGO.GetComponent<BossGuardMissleAttack>();
            // Left missile: starts 0.75 screen widths left of the head, offset vertically by
            // yOffset, rotated 90°, with 1.5 widths passed as speed. For example, on a 1920-wide
            // screen it starts 1440 left.
            missile.Setup(mainHeadPosition - new Vector2(Screen.width * 0.75f, yOffset), Quaternion.Euler(0, 0, 90), missilesLifetime, Screen.width * 1.5f, missilesDamage);

            yield return new WaitForSeconds(missilesLifetime);
            missileGO = GameManager.Instance.GamePool.GetPullable("GUARD_BOSS_ATTACK", GameManager.Instance.GameMode.GameObject.transform, "GUARD_BOSS_ATTACK");
            missile = missileGO.GetComponent<BossGuardMissleAttack>();
            // Top missile: starts 0.75 screen heights above the head, shifted horizontally by
            // xOffset, and uses the screen height for its speed.
            missile.Setup(mainHeadPosition + new Vector2(xOffset, Screen.height * 0.75f), Quaternion.Euler(0, 0, 0), missilesLifetime, Screen.height * 1.5f, missilesDamage);

            yield return new WaitForSeconds(missilesLifetime);
            missileGO = GameManager.Instance.GamePool.GetPullable("GUARD_BOSS_ATTACK", GameManager.Instance.GameMode.GameObject.transform, "GUARD_BOSS_ATTACK");
            missile = missileGO.GetComponent<BossGuardMissleAttack>();
            // Right missile mirrors the left one, rotated -90°, with the same yOffset added
            // instead of subtracted.
            missile.Setup(mainHeadPosition + new Vector2(Screen.width * 0.75f, yOffset), Quaternion.Euler(0,0,-90), missilesLifetime, Screen.width * 1.5f, missilesDamage);
        }
        StartCoroutine(SetPositionInTime(2, GetSpawnPositionForBoss()));
    }

    IEnumerator SetPositionInTime(float _timeToWait, Vector2 _position)
    {
        yield return new WaitForSeconds(_timeToWait);
        // Runs steps + 1 times with t going from 0 to 1. Each lerp starts from the already moved
        // position, so most of the distance is covered early, and the final step at t = 1 lands
        // exactly on the target. For example, 10 steps over 2 s gives 11 moves 0.2 s apart.
        for (int i = 0; i <= stepsToGetToWantedPosition; i++)
        {
            this.Transform.localPosition = Vector3.Lerp(Transform.localPosition, _position, (float)i / (float)stepsToGetToWantedPosition);
            yield return new WaitForSeconds((float)secondsToGetToWantedPosition / (float)stepsToGetToWantedPosition);
        }
        // A new radar marker is added because EnableDamagable removed the previous one.
        this.SetRadarmarker(RadarSystem.Instance.AddRadarPoint(Color.blue, this));
        bossView.SetActive(true);
        bossCollider.enabled = true;
        guardAnimationController.Broken();
        // Hit animations are hooked up only now that the boss can take damage again.
        damagableComponent.DamageReceivedEvent += DamageReceived;
        this.HealthComponent.Init(BossHealth, this.BossDestroyed);
        // This is where the boss rejoins the damagable list and damage is unfrozen.
        base.EnableDamagable();
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS);
    }

    Vector2 GetSpawnPositionForBoss()
    {
        return GameManager.Instance.SpawnZonesHolder.GetBossSpawnPosition();
    }

    protected override void BossDestroyed(DeadReason _reason)
    {
        DisableDamagable(true);
        // The collider is disabled before the delayed destruction, so the boss no longer blocks or
        // gets hit while leaving.
        bossCollider.enabled = false;
        if (LastBossInQueue)
        {
            guardAnimationController.IsDead();
            StartCoroutine(DestroyInTime(3f, _reason));
        }
        else
        {
            guardAnimationController.StartRunAway();
            StartCoroutine(RunAway());
            StartCoroutine(DestroyInTime(timeRunSec, _reason));
        }
    }

    IEnumerator RunAway()
    {
        for (int i = 0; i < 1000; i++)
        {
            Transform.localPosition += MOVE_VECTOR;
            yield return null;
        }
    }

    IEnumerator DestroyInTime(float delay, DeadReason _reason)
    {
        yield return new WaitForSeconds(delay);
        // Calls BaseBoss.BossDestroyed directly, which runs DestroyBoss below and then ends the
        // game or adds the next boss.
        base.BossDestroyed(_reason);
    }

    void DamageReceived(float _damage)
    {
        guardAnimationController.GetDamage();
    }

    /// <summary>
    /// Returns false without destroying anything; removal happens only through DestroyBoss.
    /// </summary>
    public override bool DestroyThis(DeadReason _reason)
    {
        return false;
    }

    public override bool DestroyBoss(DeadReason _reason)
    {
        damagableComponent.DamageReceivedEvent -= DamageReceived;
        Destroy(gameObject);
        UnassignUpdatedModelEvent();
        Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "BOSS destroyed");
        return false;

    }
}
