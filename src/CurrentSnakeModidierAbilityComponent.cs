/*
 * Looped ability that adds the ability model's effects to actors in the owner's snake, filtered by
 * tags. On destroy it removes those effects again from the snake's current members. It shows a
 * card for the main snake.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CurrentSnakeModidierAbilityComponent : BaseAbilityComponent
{
    [SerializeField] protected string[] tagsToContain = { };
    protected AbilityModel abilityModel;
    protected AbilityEffectCard card;


    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        abilityModel = modelToApply;
        OnModelUpdated(model);
        base.Init(modelToApply, model);
    }


    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        var modelsToReturn = new List<ModelHolderComponent>();

        foreach (var item in _baseActor.Owner.ActorsInSnake)
        {
            // An empty tag array matches every actor. Otherwise an actor must carry all the tags:
            // with tags {"a","b"}, an actor tagged {"a","b","c"} qualifies but one tagged {"a"}
            // does not.
            if (tagsToContain.Length == 0)
            {
                modelsToReturn.Add(item.ModelComponent);
            }
            else if (tagsToContain.All(t => item.ModelComponent.InitialModel.Tags.Contains(t)))
            {
                modelsToReturn.Add(item.ModelComponent);
            }
        }
        return modelsToReturn;
    }

    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var item in listToApply)
        {
            item.AddEffect(abilityModel.effects);
        }
        if (_baseActor.Owner.IsMainSnake)
        {
            card = ScreenController.Instance.GetExistPanel<BattlePanel>().StartEffect(abilityModel.effects[0]);
        }
    }
    protected void RemoveEffect(List<ModelHolderComponent> listToApply)
    {
        if (listToApply == null) return;
        foreach (var item in listToApply)
        {
            item.RemoveEffect(abilityModel.effects);
        }
    }
    protected override void OnDestroy()
    {
        // The list is recomputed at destroy time, so removal follows current snake membership and
        // tags, not the list used when the effects were added.
        RemoveEffect(GetAllApplyables());
        base.OnDestroy();
        if (card != null)
        {
            card.SelfDestroy();
        }
    }
}
