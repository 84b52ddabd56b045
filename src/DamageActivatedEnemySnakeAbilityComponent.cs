/*
 * On damage to its actor, applies the ability to every actor in the attacker's snake.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageActivatedEnemySnakeAbilityComponent : DamageActivatedLockalAbilityComponent
{
    protected override void OnHealthChanged(float newPercentage, bool _critical, float deltaValue, BaseActor attacker)
    {
        if (criticalRequired && !_critical)
            return;

        // The chance roll is made only for damage, after the critical filter and before the
        // null-attacker check.
        if (deltaValue < 0)
        {
            if (chanse < Random.Range(0.0f, 1.0f))
            {
                return;
            }
            if (attacker == null) { return; }
            List<ModelHolderComponent> itemsToPlay = new List<ModelHolderComponent>();
            // With attackArt set, the art aims at the first of these actors.
            foreach (var item in attacker.Owner.ActorsInSnake)
            {
                itemsToPlay.Add(item.ModelComponent);
            }
            PlayAttackArt(itemsToPlay);
        }
    }
}
