/*
 * One-shot ability that lowers the chance of level-end loot entries whose Value is the string
 * "Null" while it exists. It restores them on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnFleekAbilityComponent : BaseAbilityComponent
{
    [SerializeField] private float coeficient=0.2f;

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        return new List<ModelHolderComponent>() { _baseActor.ModelComponent };
    }

    public override void StartLoop()
    {
        PlayAttackArt(GetAllApplyables());
    }
    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        if (GameManager.Instance.GameMode.Settings.RollModel == null)
            return;

        foreach (var item in GameManager.Instance.GameMode.Settings.RollModel.GameLoot.LevelEndDroptable)
        {
            if (item.Value.Equals("Null"))
            {
                // With coeficient 0.2, a chance of 0.5 becomes 0.4.
                item.Chance = item.Chance * (1.0f - coeficient);
            }
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (GameManager.Instance == null)
        {
            return;
        }
        if (GameManager.Instance.GameMode.Settings.RollModel == null)
        {
            return;
        }
        foreach (var item in GameManager.Instance.GameMode.Settings.RollModel.GameLoot.LevelEndDroptable)
        {
            if (item.Value.Equals("Null"))
            {
                // The factor 1 + c/(1-c) equals 1/(1-c), which undoes the earlier scaling: 0.4 ×
                // 1.25 = 0.5. A coeficient of 1 would divide by zero.
                item.Chance = item.Chance * (1.0f + (coeficient / (1.0f - coeficient)));
            }
        }
    }
}
