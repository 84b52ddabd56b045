/*
 * Damage-triggered ability that adds its effects to the actor's own snake members. An empty tag
 * array selects every member; otherwise only members whose InitialModel tags include every listed
 * tag are selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DamageActivatedSnakeAbilityComponent : DamageActivatedLockalAbilityComponent
{
    [SerializeField] protected string[] tagsToContain = { };

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        var modelsToReturn = new List<ModelHolderComponent>();

        // Members are read from the owner when damage arrives, so actors that joined later are
        // included.
        foreach (var item in _baseActor.Owner.ActorsInSnake)
        {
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
}
