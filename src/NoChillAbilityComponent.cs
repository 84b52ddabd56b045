/*
 * One-shot ability that starts collision-ignoring on its actor and plays attack art on itself in
 * the callback passed to StartIgnoreCollisions.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoChillAbilityComponent : BaseAbilityComponent
{
    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }
        return new List<ModelHolderComponent>() { _baseActor.ModelComponent };
    }

    public override void StartLoop()
    {
        // The base ApplayEffect is empty, so the callback only plays the art.
        _baseActor.StartIgnoreCollisions(() => 
        {
            PlayAttackArt(GetAllApplyables());
        });
    }
}
