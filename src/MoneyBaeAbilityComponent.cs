/*
 * One-shot ability that adds coeficientToAdd to the game's coin coefficient when started, and
 * subtracts it again when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyBaeAbilityComponent : BaseAbilityComponent
{
    [SerializeField] private float coeficientToAdd = 0.5f;
    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        return new List<ModelHolderComponent>() { _baseActor.ModelComponent };
    }

    /// <summary>
    /// Runs once at Init instead of starting the timed loop.
    /// </summary>
    public override void StartLoop()
    {
        PlayAttackArt(GetAllApplyables());
    }
    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        GameManager.Instance.UpdateCoinsCoeficient(coeficientToAdd);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Without a GameManager there is no coefficient to undo.
        if (GameManager.Instance == null)
        {
            return;
        }
        GameManager.Instance.UpdateCoinsCoeficient(-coeficientToAdd);
    }
}
