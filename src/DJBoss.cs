/*
 * Boss variant that fires up to two timed volleys of pooled missiles from configured spawn points
 * until its animator reports death. Hits trigger a damage animation. Once minions are cleared, the
 * objective text switches to destroying the boss. On death it either plays a death animation or
 * leaves a corpse object and runs off screen. After a delay it hands off to the base death
 * handling, which ends the game or adds the next boss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class DJBoss : BaseBoss
{
    [SerializeField] private DjBossAnimationController bossAnimator;
    readonly Vector3 MOVE_VECTOR = new Vector3(5, 0, 0);
    [SerializeField] private GameObject missile1Prefab;
    [SerializeField] private GameObject deadGOToLeave;
    [SerializeField] private GameObject missile2Prefab;
    [SerializeField] private float timeRunSec = 5.0f;
    [SerializeField] private List<Transform> missiles1Positions = new List<Transform>();
    /// <summary>
    /// Zero or less disables this volley, because Init starts its coroutine only for positive
    /// values.
    /// </summary>
    [SerializeField] private float timeToSpawnMissles1 = -1.0f;
    [SerializeField] private float missiles1SpeedPixelsPerSecond = 6.0f * 48;
    [SerializeField] private float missiles1Lifetime = 5.0f;
    [SerializeField] private float missiles1Damage = -20.0f;
    [SerializeField] private List<Transform> missiles2Positions = new List<Transform>();
    [SerializeField] private float timeToSpawnMissles2 = -1.0f;
    [SerializeField] private float missiles2SpeedPixelsPerSecond = 6.0f * 48;
    [SerializeField] private float missiles2Lifetime = 5.0f;
    [SerializeField] private float missiles2Damage = -20.0f;

    public override void Init(Vector2 _position)
    {
        base.Init(_position);
        // Both prefabs are registered under the same names that the spawn coroutines later request
        // from the pool.
        GameManager.Instance.GamePool.InitBossElementByName(missile1Prefab, "DJ_BOSS_ATTACK1");
        GameManager.Instance.GamePool.InitBossElementByName(missile2Prefab, "DJ_BOSS_ATTACK2");
        if (timeToSpawnMissles1 > 0f)
        {
            StartCoroutine(StartSpawningMissiles("DJ_BOSS_ATTACK1", missiles1Positions, timeToSpawnMissles1, missiles1SpeedPixelsPerSecond, missiles1Lifetime, missiles1Damage));
        }

        if (timeToSpawnMissles2 > 0f)
        {
            StartCoroutine(StartSpawningMissiles("DJ_BOSS_ATTACK2", missiles2Positions, timeToSpawnMissles2, missiles2SpeedPixelsPerSecond, missiles2Lifetime, missiles2Damage));
        }
        damagableComponent.DamageReceivedEvent += DamageReceived;
        actorCollider2D.enabled = true;
        // Health is initialized again with BossDestroyed, which resolves to this class's override.
        this.HealthComponent.Init(BossHealth, this.BossDestroyed);
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS_MINIONS);
    }

    IEnumerator StartSpawningMissiles(string _missilePrefabName, List<Transform> _missilesPositions, float _delay, float _speed, float _lifetime, float _damage)
    {
        yield return null;
        while(!bossAnimator.isDead)
        {
            yield return new WaitForSeconds(_delay);
            // Checked again after the wait, so a death during the delay stops any further volley.
            if (bossAnimator.isDead)
                yield break;
            foreach (var transform in _missilesPositions)
            {
                
                // Missiles are parented to the boss's parent rather than the boss, so destroying
                // the boss object does not take them with it.
                var missileGO = GameManager.Instance.GamePool.GetPullable(_missilePrefabName, this.Transform.parent, _missilePrefabName);
                var missile = missileGO.GetComponent<MissleAttack>();
                // Here transform is the loop's spawn point, not the boss's own transform.
                missile.Setup(transform.position, transform.rotation, _lifetime, _speed, _damage);
            }
        }
    }
    protected override void BossDestroyed(DeadReason _reason)
    {
        // The radar point goes away immediately, while object destruction waits in DestroyInTime.
        RadarSystem.Instance.RemovePoint(this.radarMarker);
        // Passing true hides the health slider permanently instead of temporarily.
        DisableDamagable(true);
        if (LastBossInQueue)
        {
            bossAnimator.Dead();
            StartCoroutine(DestroyInTime(3f, _reason));
        }
        else
        {
            if (deadGOToLeave != null)
                Instantiate(deadGOToLeave, Transform.position, Quaternion.identity, Transform.parent);
            bossAnimator.StartRunAway();
            StartCoroutine(RunAway());
            // Destruction is delayed by timeRunSec so the run-away movement and animation can play
            // first.
            StartCoroutine(DestroyInTime(timeRunSec, _reason));
        }

    }

    protected override void EnableDamagable()
    {
        base.EnableDamagable();
        GameManager.Instance.GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_DESTROY_BOSS);
    }

    IEnumerator RunAway()
    {
        // Moves 5 units right per frame for up to 1000 frames (5000 units); destroying the object
        // stops the coroutine earlier.
        for (int i = 0; i < 1000; i++)
        {
            Transform.localPosition += MOVE_VECTOR;
            yield return null;
        }
    }

    IEnumerator DestroyInTime(float delay, DeadReason _reason)
    {
        yield return new WaitForSeconds(delay);
        // Calls BaseBoss.BossDestroyed directly, bypassing this override; that runs DestroyBoss
        // and then ends the game or adds the next boss.
        base.BossDestroyed(_reason);
    }

    void DamageReceived(float _damage)
    {
        bossAnimator.GetDamage();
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
        // Unsubscribed before destruction so the damagable stops calling into this boss.
        damagableComponent.DamageReceivedEvent -= DamageReceived;
        Destroy(gameObject);
        UnassignUpdatedModelEvent();
        Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "BOSS destroyed");
        return false;

    }

}
