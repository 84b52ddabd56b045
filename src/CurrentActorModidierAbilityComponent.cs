/*
 * Looped ability that adds the ability model's effects to its own actor on every cycle. When the
 * actor belongs to the main snake, it also shows an effect card on the BattlePanel.
 */
using System.Collections.Generic;
public class CurrentActorModidierAbilityComponent : BaseAbilityComponent
{
    private AbilityModel abilityModel;
    private AbilityEffectCard card;

    /// <summary>
    /// OnModelUpdated runs before base.Init so that DelayInSec is set before the loop starts.
    /// </summary>
    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        abilityModel = modelToApply;
        OnModelUpdated(model);
        base.Init(modelToApply,model);
    }

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        return new List<ModelHolderComponent>() { _baseActor.ModelComponent };
    }
    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var item in listToApply)
        {
            item.AddEffect(abilityModel.effects);
        }
        if (_baseActor.Owner.IsMainSnake)
        {
            // Uses only effects[0], so the ability model needs at least one effect.
            card=ScreenController.Instance.GetExistPanel<BattlePanel>().StartEffect(abilityModel.effects[0]);
        }
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The card kept from the last apply is removed with the component.
        if (card != null) 
        {
            card.SelfDestroy();
        }
    }
}
