/*
 * Looped healer that picks the damaged snake member with the lowest WantedHealtAmount and calls
 * ReceiveDamage on it. The amount comes from this actor's Damage, with a chance of a critical
 * multiplier.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealerAbilityComponent : BaseAbilityComponent
{
    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        var modelsToReturn = new List<ModelHolderComponent>();
        float lowestWantedHealth = float.MaxValue;
        ModelHolderComponent modelItem = null;

        foreach (var item in _baseActor.Owner.ActorsInSnake)
        {
            // The comparison is strict, so on a tie the first member in snake order is kept.
            if (item.HealthComponent.Damaged && lowestWantedHealth > item.HealthComponent.WantedHealtAmount)
            {
                lowestWantedHealth = item.HealthComponent.WantedHealtAmount;
                modelItem = item.ModelComponent;
            }
        }

        // No damaged member gives null, so the loop rechecks after DelayBetweenAttacks.
        if (modelItem == null)
        {
            return null;
        }
        modelsToReturn.Add(modelItem);

        return modelsToReturn; 
    }
    public override void OnModelUpdated(ActorModel model)
    {
        if (model == null)
            return;
        // Takes its wait from model.DelayInSec instead of AbilityDelay.
        DelayInSec = model.DelayInSec;
    }

    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var item in listToApply)
        {
            var healAmount = _baseActor.ModelComponent.LastCalculatedModel.Damage;
            // Treated as a 0–1 fraction: a value of 0.25 gives about 25% criticals. For example,
            // Damage 10 with CriticalDamageCoef 2 gives 20.
            var critical = _baseActor.ModelComponent.LastCalculatedModel.CriticalChancePercent >= UnityEngine.Random.Range(0.0f, 1.0f);

            if (critical)
            {
                healAmount *= GameManager.Instance.CriticalDamageCoef;
            }

            item.BaseActor.HealthComponent.ReceiveDamage(healAmount, critical, _baseActor);
        }
    }

}
