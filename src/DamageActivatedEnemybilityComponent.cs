/*
 * On damage to its actor, applies the ability to the attacker's own model.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageActivatedEnemybilityComponent : DamageActivatedLockalAbilityComponent
{
    protected override void OnHealthChanged(float newPercentage, bool _critical, float deltaValue, BaseActor attacker)
    {
        if (criticalRequired && !_critical)
            return;

        if (deltaValue < 0)
        {
            if (chanse < Random.Range(0.0f, 1.0f))
            {
                return;
            }
            if (attacker == null) { return; }
            // Inherited ApplayEffect adds the ability model's effects to this single attacker.
            PlayAttackArt(new List<ModelHolderComponent>() { attacker.ModelComponent });
        }
    }
}
