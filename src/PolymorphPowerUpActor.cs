/*
 * Turns a pickup into a polymorph power-up. Each enemy in radius that has a model, an actor and a
 * panel gets an ability applied and a sub-attack spawned on its panel. The main snake then gets a
 * Polymorph effect entry lasting as long as the longest duration that was applied.
 */
using UnityEngine;

public class PolymorphPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private FinalSubAttack subAttack;
    [SerializeField]
    private int abilityIdToAppy;
    [SerializeField]
    private int radius;

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        float maxEffectTime = 0f;

        // radius is an int that is squared here, so its default of 0 gives a zero range.
        var monstersOnMap = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(cachedTr.position, AttackGroupId.Enemies, radius * radius, AttackType.Splash);
        foreach (var monster in monstersOnMap)
        {
            if (monster.Key.ModelComponent == null)
                continue;
            
            if (monster.Key.ModelComponent.BaseActor == null)
                continue;
            
            // The sub-attack is parented to the panel, so enemies without one are skipped entirely
            // and get no effect.
            if (monster.Key.ModelComponent.BaseActor.Panel == null)
                continue;

            // AddEffect returns the applied duration. Durations of 4 s and 6 s leave maxEffectTime
            // at 6.
            var effectTime = monster.Key.ModelComponent.AddEffect(abilityIdToAppy);
            if(effectTime > maxEffectTime)
            {
                maxEffectTime = effectTime;
            }

            var subAttackInstans = Instantiate(subAttack, monster.Key.ModelComponent.BaseActor.Panel);
            // Placed at the panel's local origin so the attack starts on the enemy.
            subAttackInstans.transform.localPosition = Vector3.zero;

            subAttackInstans.StartSubAttack(null, null, monster.Key.transform, 1, Vector3.zero, Vector3.zero, null);
        }

        DestroyThis(DeadReason.Collected);

        // If no enemy was affected, no Polymorph entry is added.
        if (maxEffectTime > 0f)
        {
            GameManager.Instance.GameMode.EffectController.AddEffect(GameManager.Instance.GameMode.MainSnake.SnakeId, EffectType.Polymorph.ToString(), maxEffectTime);
        }
    }
}
