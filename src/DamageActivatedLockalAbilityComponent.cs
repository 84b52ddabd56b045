/*
 * Event-driven ability. It subscribes to the actor's healthChangedEvent instead of running the
 * timer loop. With its roll chance, it adds the ability model's effects to its own actor when
 * hurt. Subclasses change only the targets or the handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DamageActivatedLockalAbilityComponent : BaseAbilityComponent
{
    [SerializeField] protected bool criticalRequired;
    private AbilityModel abilityModel;
    private AbilityEffectCard card;
    [SerializeField] protected float chanse =0.5f;

    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        abilityModel = modelToApply;
        OnModelUpdated(model);
        // Needs _baseActor and its HealthComponent from Awake; the handler is removed in
        // OnDestroy.
        _baseActor.HealthComponent.healthChangedEvent += OnHealthChanged;
        base.Init(modelToApply,model);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (_baseActor != null && _baseActor.HealthComponent)
        {
            _baseActor.HealthComponent.healthChangedEvent -= OnHealthChanged;
        }
    }

    /// <summary>
    /// Left empty so the base coroutine never starts; hits drive the ability instead.
    /// </summary>
    public override void StartLoop()
    {
        
    }
    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var item in listToApply)
        {
            item.AddEffect(abilityModel.effects);
        }
    }

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner==null) { return null; }
        return new List<ModelHolderComponent>() { _baseActor.ModelComponent };
    }
    protected virtual void OnHealthChanged(float newPercentage, bool _critical, float deltaValue, BaseActor attacker)
    {
        if (criticalRequired && !_critical)
            return;
        // Random.Range returns a value from 0 to 1, so the ability goes on when the roll is at or
        // below chanse: 0.5 gives about 50%. The roll happens even on heals.
        if (chanse < UnityEngine.Random.Range(0.0f, 1.0f))
        {
            return;
        }

        if (deltaValue<0)
        {
            PlayAttackArt(GetAllApplyables());
        }
    }
}
