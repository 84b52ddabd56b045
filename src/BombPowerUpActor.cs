/*
 * Turns a field pickup into a bomb. When the main snake's head touches it, it hits every enemy in
 * range at once, then fires a timed series of sub-attacks at random points nearby. The pickup
 * hides itself straight away but stays alive until its coroutine has spawned the last sub-attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private FinalSubAttack subAttack;
    [SerializeField]
    private Collider2D colliderComponent;
    [SerializeField]
    private float damage = -50f;
    [SerializeField]
    private float range = 150f;
    [SerializeField]
    private float amountOfSubAttacks = 5f;
    [SerializeField]
    private float timeToSpawsAttack = 2f;

    /// <summary>
    /// Matches the base collision handling but leaves out the immediate RemoveFromMap. SpawnAttacks
    /// removes the pickup once it has finished.
    /// </summary>
    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        if (!_head.Owner.IsMainSnake) return;

        if (!collected)
        {
            collected = true;

            PlayCollectedSound();
            OnPickUpBy(_head);
            ShowCollectedVFX();
        }
    }

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;

        // The distance passed in is squared, so the default range of 150 becomes 22500.
        var allMonsters = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(cachedTr.position, AttackGroupId.Enemies, range * range, AttackType.Splash);
        foreach (var monster in allMonsters)
        {
            monster.Key.ReceiveDamage(damage, null);
        }

        // The pickup is hidden rather than removed so the coroutine keeps running. ResetToDefault
        // turns both back on for reuse.
        colliderComponent.enabled = false;
        image.enabled = false;
        StartCoroutine(SpawnAttacks(_head));
    }

    private IEnumerator SpawnAttacks(BaseActor _head)
    {
        for (int i = 0; i < amountOfSubAttacks; i++)
        {
            // With 5 sub-attacks over 2 seconds, each waits 0.4 s, so the last one fires 2 s after
            // pickup.
            yield return new WaitForSeconds(timeToSpawsAttack / amountOfSubAttacks);

            var xOffset = Random.Range(-range, range);
            var yOffset = Random.Range(-range, range);
            var attack = Instantiate(subAttack, cachedTr.parent);

            attack.StartSubAttack(null, cachedTr.localPosition, cachedTr.position + new Vector3(xOffset, yOffset, yOffset), 1, Vector3.zero, Vector3.zero, null);
            // Sub-attacks are instantiated, not pooled, and each is destroyed timeToSpawsAttack
            // seconds after it spawns.
            Destroy(attack.gameObject, timeToSpawsAttack);
        }

        RemoveFromMap(DeadReason.Collected);
    }

    protected override void ResetToDefault()
    {
        base.ResetToDefault();
        colliderComponent.enabled = true;
        image.enabled = true;
    }
}
