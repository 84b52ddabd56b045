/*
 * Keeps an actor's base stats and the effects applied to it, and publishes the combined result.
 * InitialModel holds the base values and takes permanent effects directly, while other effects go
 * into the coefficient set; each change recomputes LastCalculatedModel as InitialModel multiplied
 * by the coefficients and raises ModelUpdatedEvent. SetModel must be called before effects are
 * added, because it creates the coefficient set; until then effects are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ModelHolderComponent : MonoBehaviour
{
    public Callbacks.ActorModelCallback ModelInitedEvent;
    public Callbacks.ActorModelCallback ModelUpdatedEvent;
    /// <summary>
    /// Mirrors LastCalculatedModel in a serialized field so it shows in the Unity inspector.
    /// </summary>
    [SerializeField]
    private ActorModel logModel;
    public ActorModel InitialModel;
    public BaseActor BaseActor;
    private ActorModelCoeficients coeficients;
    public bool IgnorePowerUpEffects = false;

    public ActorModel LastCalculatedModel { get; internal set; }

    /// <summary>
    /// Reads LastCalculatedModel, so SetModel must have run first; a negative AbilityEnabled value
    /// means disabled.
    /// </summary>
    public bool AbilityDisabled { get { return LastCalculatedModel.AbilityEnabled < 0; } }

    public void SetModel(ActorModel _model)
    {
        InitialModel = _model;
        LastCalculatedModel = _model;
        // Fresh coefficients drop every effect from a previous model; the update is sent before
        // ModelInitedEvent fires.
        coeficients = new ActorModelCoeficients();
        SendUpdatedModel();
        if (ModelInitedEvent != null)
        {
            ModelInitedEvent(InitialModel);
        }
    }

    public float AddEffect(int abilityId)
    {
        var ability = SettingsProvider.Instance.Abilities.GetAbilityById(abilityId);
        if (ability == null)
        {
            return 0;
        }
        return AddEffect(ability.effects);
    }

    /// <summary>
    /// Applies every effect before sending a single update and returns the longest duration:
    /// effects lasting 2 and 5 seconds return 5.
    /// </summary>
    public float AddEffect(List<AbilityEffectModel> _effectsToAdd)
    {
        float maximalDuration = 0f;
        foreach (var effect in _effectsToAdd)
        {
            ApplyEffect(effect);
            if (effect.EffectDurationInSeconds > maximalDuration)
            {
                maximalDuration = effect.EffectDurationInSeconds;
            }
        }
        SendUpdatedModel();
        return maximalDuration;
    }

    public void AddEffect(AbilityEffectModel _effectToAdd)
    {
        ApplyEffect(_effectToAdd);
        SendUpdatedModel();
    }

    private void ApplyEffect(AbilityEffectModel _effectToAdd)
    {
        if (coeficients == null)
        {
            return;
        }

        // A duration within ±0.1 s counts as permanent and changes the base model, so RemoveEffect
        // and CleenUpEffects cannot undo it.
        if (_effectToAdd.EffectDurationInSeconds >= -.1f && _effectToAdd.EffectDurationInSeconds <= .1f)
        {
            InitialModel += _effectToAdd;
            return;
        }

        coeficients.AddEffect(_effectToAdd);

        // Durations below -0.1 stay in the coefficients with no scheduled removal, until removed
        // explicitly or cleared.
        if (_effectToAdd.EffectDurationInSeconds < 0)
        {
            return;
        }

        _effectToAdd.TimeBeenAdded = TimeUtil.UtcNow;
        if (gameObject != null)
        {
            // The coroutine runs on this component, so deactivating its GameObject or destroying
            // the component stops the pending removal.
            StartCoroutine(RemoveEffectWithDelay(_effectToAdd));
        }
        else
        {
            RemoveEffect(_effectToAdd);
        }
    }

    public void RemoveEffect(List<AbilityEffectModel> _effectsToRemove)
    {
        foreach (var effect in _effectsToRemove)
        {
            coeficients.RemoveEffect(effect);
            effect.EffectRemoved();
        }
        SendUpdatedModel();
    }

    public void RemoveEffect(AbilityEffectModel _effectToRemove)
    {
        coeficients.RemoveEffect(_effectToRemove);
        _effectToRemove.EffectRemoved();
        SendUpdatedModel();
    }

    public void CleenUpEffects()
    {
        coeficients.Clear();
        SendUpdatedModel();
    }

    public void UpdateCurrentHealth(float newValue)
    {
        if (LastCalculatedModel == null)
        {
            return;
        }

        LastCalculatedModel.CurrentHealth = newValue;
        // Carries the health fraction back to the base model: new health 50 of a calculated max of
        // 200 is 25%, so a base max of 100 gets 25, capped at the base max.
        InitialModel.CurrentHealth = Mathf.Min(InitialModel.MaxHealth, InitialModel.MaxHealth * (LastCalculatedModel.CurrentHealth / LastCalculatedModel.MaxHealth));
    }

    private void SendUpdatedModel()
    {
        LastCalculatedModel = InitialModel * coeficients;
        logModel = LastCalculatedModel;
        if (ModelUpdatedEvent != null)
        {
            ModelUpdatedEvent(LastCalculatedModel);
        }
    }

    private IEnumerator RemoveEffectWithDelay(AbilityEffectModel _effect)
    {
        yield return new WaitForSeconds(_effect.EffectDurationInSeconds);
        RemoveEffect(_effect);
    }
}
