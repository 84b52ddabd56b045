/*
 * Makes the boss periodically burst out coins and hurt nearby player units once its displayed
 * health falls below half. A single endless coroutine waits a random delay, checks the animator's
 * death flag and the health threshold, then plays the attack animation. After that it deals splash
 * damage with a visual effect and spawns a random number of loot coins. Each coin flies along its
 * own quadratic Bezier arc from the boss to a random point, with its collider disabled until it
 * lands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class OfficeBossCoinsSpawner : MonoBehaviour
{
    [SerializeField]
    private string[] CoinsToSpawn;

    [SerializeField]
    private Vector2 Amount = new Vector2(5f, 10f);

    [SerializeField]
    private float Radius = 200f;

    [SerializeField]
    private Vector2 DurationTime = new Vector2(0.5f, 1.5f);

    [SerializeField]
    private Vector2 DelayBetweenAttacks = new Vector2(5f, 10f);

    [SerializeField]
    private float MaxHeight = 150f;

    [SerializeField]
    private OfficeBossAnimationController bossAnimator;

    [SerializeField]
    private HealthComponent healthComponent;

    [SerializeField]
    private FinalSubAttack subAttack;

    [SerializeField]
    private float Damage = -20f;

    private Transform cachedTr;

    private void Start()
    {
        this.cachedTr = base.transform;
        base.StartCoroutine(this.StartCoinsSpawner());
    }

    /// <summary>
    /// The loop ends only when the animator reports death. Waits happen before each check, so the
    /// first burst is at least DelayBetweenAttacks.x seconds after Start.
    /// </summary>
    private IEnumerator StartCoinsSpawner()
    {
        for (;;)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(this.DelayBetweenAttacks.x, this.DelayBetweenAttacks.y));
            if (this.bossAnimator.isDead)
            {
                break;
            }
            // Reads the eased display value, so the threshold trips slightly after the health
            // target crosses half.
            if (this.healthComponent.CurrentHealtAmount < this.healthComponent.InitialHealtAmount * 0.5f)
            {
                this.bossAnimator.SpawnAttack();
                yield return new WaitForSeconds(1f);
                this.ShowDamage(this.Radius);
                // Truncated to int, so 5 to 10 usually gives 5 to 9. The result is 10 only if the
                // float lands exactly on the maximum.
                int amount = (int)UnityEngine.Random.Range(this.Amount.x, this.Amount.y);
                for (int i = 0; i < amount; i++)
                {
                    string coinName = this.CoinsToSpawn[UnityEngine.Random.Range(0, this.CoinsToSpawn.Length)];
                    GameObject loot = GameManager.Instance.GameMode.SpawnLootByName(this.cachedTr.position, coinName);
                    Collider2D coinCollider = loot.GetComponent<Collider2D>();
                    if (coinCollider != null)
                    {
                        coinCollider.enabled = false;
                    }
                    // Pushes the offset 32 units away from zero. With Radius 200, x lands in -232
                    // to -32 or 32 to 232, which keeps coins off the boss itself.
                    float offsetX = UnityEngine.Random.Range(-this.Radius, this.Radius);
                    offsetX += Mathf.Sign(offsetX) * 32f;
                    // Mathf.Sign returns 1 for zero, so y always ends between 32 and Radius+32,
                    // above the spawn point.
                    float offsetY = UnityEngine.Random.Range(0f, this.Radius);
                    offsetY += Mathf.Sign(offsetY) * 32f;
                    float arcHeight = UnityEngine.Random.Range(0f, this.MaxHeight);
                    float duration = UnityEngine.Random.Range(this.DurationTime.x, this.DurationTime.y);
                    base.StartCoroutine(this.SpawnCoin(loot.transform, coinCollider, this.cachedTr.position, this.cachedTr.position + new Vector3(offsetX, offsetY), this.cachedTr.position + new Vector3(0f, arcHeight), duration));
                }
            }
        }
        yield break;
    }

    private void ShowDamage(float range)
    {
        // Passes the squared radius. The null attacker means these hits are not counted as damage
        // the main snake dealt.
        List<KeyValuePair<DamagableComponent, AttackType>> damagablesInRange = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(base.transform.position, AttackGroupId.Player, range * range, AttackType.Splash);
        foreach (KeyValuePair<DamagableComponent, AttackType> current in damagablesInRange)
        {
            current.Key.ReceiveDamage(this.Damage, null);
        }
        FinalSubAttack finalSubAttack = UnityEngine.Object.Instantiate<FinalSubAttack>(this.subAttack, this.cachedTr.parent);
        finalSubAttack.StartSubAttack(null, this.cachedTr.position, this.cachedTr.position, 1f, Vector3.zero, Vector3.zero, null);
        UnityEngine.Object.Destroy(finalSubAttack.gameObject, finalSubAttack.Duration);
    }

    /// <summary>
    /// Holds the collider disabled for the whole flight and re-enables it only at the end, so the
    /// coin cannot be collected mid-air.
    /// </summary>
    private IEnumerator SpawnCoin(Transform coin, Collider2D coinCollider, Vector3 startPosition, Vector3 endPosition, Vector3 offsetPosition, float duration)
    {
        float time = 0f;
        // Starts one frame in. The loop exits once time reaches duration, so the last placed point
        // is just short of endPosition and is not snapped to it.
        time += Time.deltaTime;
        while (time < duration)
        {
            coin.position = OfficeBossCoinsSpawner.GetBezierPoint(startPosition, offsetPosition, endPosition, time / duration);
            yield return null;
            time += Time.deltaTime;
        }
        if (coinCollider != null)
        {
            coinCollider.enabled = true;
        }
        yield break;
    }

    /// <summary>
    /// Quadratic Bezier built from nested lerps. At t = 0.5 it gives 0.25*start + 0.5*offset +
    /// 0.25*end, so the arc only approaches the control point.
    /// </summary>
    public static Vector3 GetBezierPoint(Vector3 startPoint, Vector3 offset, Vector3 endpoint, float t)
    {
        return Vector3.Lerp(Vector3.Lerp(startPoint, offset, t), Vector3.Lerp(offset, endpoint, t), t);
    }
}
