/*
 * Describes one stat change that an ability makes to an ActorModel, and applies it. CoeficientType
 * picks the field, ApplyerType picks add, multiply or set, and coeficient is the amount.
 * DescriptionForEffect turns the same data into short UI text. ApplyEffectToModel changes the
 * model with the modifier scaling the whole coefficient, while ApplyEffectToModelSqaudBonus scales
 * only a multiplier's distance from 1. Both apply methods send numeric fields through the private
 * ApplyEffectAccordingType and then clamp health and defence.
 */
using System;
using UnityEngine;

[Serializable]
public class AbilityEffectModel
{
    public ActorModelCoeficientsType CoeficientType; 
    public ActorModelCoeficientsApplpayerType ApplyerType;
    public float coeficient;
    /// <summary>
    /// Only the head and body sprite cases read this string, and it becomes the new atlas id.
    /// </summary>
    public string valueToSet;
    public float EffectDurationInSeconds;
    public int Priority;
    public DateTime TimeBeenAdded = DateTime.MinValue;
    public AbilityEffectModel()
    {

    }

    /// <summary>
    /// Builds bonus text with a leading space, and the modifier scales the shown amount. For Add
    /// with coeficient 5 and modifier 2 the result is " +10".
    /// </summary>
    public string DescriptionForEffect(float coeficientModifier = 1)
    {
        switch (ApplyerType)
        {
            case ActorModelCoeficientsApplpayerType.Add:
                return string.Format(" +{0}", Mathf.RoundToInt(coeficient * coeficientModifier));
            case ActorModelCoeficientsApplpayerType.Multyply:
                // A multiplier above 1 shows as a percent gain, so 1.25 gives " +25%".
                if (coeficient > 1 )
                {
                    return string.Format(" +{0}%", Mathf.RoundToInt((coeficient - 1) * coeficientModifier * 100));
                }
                else
                {
                    // At or below 1 the change shows as a percent drop, so 0.8 gives " -20%".
                    // AttackDelay is the exception: a shorter delay shows as a gain, " +20%". A
                    // coefficient of exactly 1 yields " -0%".
                    if (CoeficientType == ActorModelCoeficientsType.AttackDelay)
                    {
                        return string.Format(" +{0}%", Mathf.RoundToInt((1 - coeficient) * coeficientModifier * 100));
                    }
                    return string.Format(" -{0}%", Mathf.RoundToInt((1 - coeficient) * coeficientModifier * 100));
                }
                
            // SetValue shows the rounded target value with no sign.
            case ActorModelCoeficientsApplpayerType.SetValue:
                return string.Format(" {0}", Mathf.RoundToInt(coeficient * coeficientModifier));

            // Unknown applyer types produce an empty string.
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Works like ApplyEffectToModel, except that a multiply effect has only its deviation from 1
    /// scaled: factor = 1 + (coeficient - 1) * modifier. With coeficient 1.5 and modifier 0.5 the
    /// field is multiplied by 1.25, where ApplyEffectToModel would use 0.75. With 0.8 and 0.5 the
    /// factor is 0.9. Add and SetValue effects go straight to ApplyEffectToModel.
    /// </summary>
    public virtual ActorModel ApplyEffectToModelSqaudBonus(ActorModel _modelToApply, float coeficientModifier = 1)
    {
        if(ApplyerType != ActorModelCoeficientsApplpayerType.Multyply)
        {
            return ApplyEffectToModel(_modelToApply, coeficientModifier);
        }

        switch (CoeficientType)
        {
            case ActorModelCoeficientsType.AttackDamage:
                ApplyEffectAccordingType(ref _modelToApply.Damage, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDelay:
                ApplyEffectAccordingType(ref _modelToApply.DelayInSec, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDistance:
                ApplyEffectAccordingType(ref _modelToApply.AttackDistance, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngle:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngle, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngleOffset:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngleOffset, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.CriticalChancePercent:
                ApplyEffectAccordingType(ref _modelToApply.CriticalChancePercent, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.Speed:
                ApplyEffectAccordingType(ref _modelToApply.Speed, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                break;
            case ActorModelCoeficientsType.CurrentHealth:
                ApplyEffectAccordingType(ref _modelToApply.CurrentHealth, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                // This clamp is upper only: health can rise at most to MaxHealth, and nothing here
                // bounds a lowering effect.
                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }
                break;
            case ActorModelCoeficientsType.MaxHealth:
                // Current health keeps its ratio to the maximum. Raising MaxHealth from 100 to 150
                // turns 40 current health into 60, and the result is then capped at the new
                // maximum.
                float oldMaxHealth = _modelToApply.MaxHealth;
                ApplyEffectAccordingType(ref _modelToApply.MaxHealth, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                _modelToApply.CurrentHealth *= _modelToApply.MaxHealth / oldMaxHealth;

                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }

                break;
            case ActorModelCoeficientsType.Defence:
                ApplyEffectAccordingType(ref _modelToApply.DefensePercent, 1 + ((coeficient - 1) * coeficientModifier), ApplyerType);
                // Defence is kept within 0 to 100 after any change.
                _modelToApply.DefensePercent = Mathf.Clamp(_modelToApply.DefensePercent, 0, 100);
                break;
            // Sprite swaps ignore both ApplyerType and coeficient. The atlas id is replaced by
            // valueToSet, and the palette swap id is cleared along with it.
            case ActorModelCoeficientsType.HeadSpriteImage:
                _modelToApply.HeadAtlasId = valueToSet;
                _modelToApply.HeadAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.BodySpriteImage:
                _modelToApply.BodyAtlasId = valueToSet;
                _modelToApply.BodyAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.Transparency:
                // Transparency and AbilitiesEnabled get the raw coeficient, so the modifier has no
                // effect on them in either apply method.
                ApplyEffectAccordingType(ref _modelToApply.Transparency, coeficient, ApplyerType);
                break;
            case ActorModelCoeficientsType.AbilitiesEnabled:
                ApplyEffectAccordingType(ref _modelToApply.AbilityEnabled, coeficient, ApplyerType);
                break;
            default:
                // Any other type only logs a warning and leaves the model unchanged.
                Debug.LogWarningFormat("apply not set coeficient type = {0}",  CoeficientType);
                break;
        }

        return _modelToApply;
    }
    /// <summary>
    /// The modifier multiplies the coefficient itself. An Add of 10 with modifier 0.5 adds 5, and a
    /// multiply of 1.2 with modifier 2 multiplies by 2.4. The changed model is returned.
    /// </summary>
    public virtual ActorModel ApplyEffectToModel(ActorModel _modelToApply, float coeficientModifier = 1)
    {
        switch (CoeficientType)
        {
            case ActorModelCoeficientsType.AttackDamage:
                ApplyEffectAccordingType(ref _modelToApply.Damage, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDelay:
                ApplyEffectAccordingType(ref _modelToApply.DelayInSec, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackDistance:
                ApplyEffectAccordingType(ref _modelToApply.AttackDistance, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngle:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngle, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.AttackAngleOffset:
                ApplyEffectAccordingType(ref _modelToApply.AttackAngleOffset, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.CriticalChancePercent:
                ApplyEffectAccordingType(ref _modelToApply.CriticalChancePercent, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.Speed:
                ApplyEffectAccordingType(ref _modelToApply.Speed, coeficient * coeficientModifier, ApplyerType);
                break;
            case ActorModelCoeficientsType.CurrentHealth:
                ApplyEffectAccordingType(ref _modelToApply.CurrentHealth, coeficient * coeficientModifier, ApplyerType);
                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }
                break;
            case ActorModelCoeficientsType.MaxHealth:
                float oldMaxHealth = _modelToApply.MaxHealth;
                ApplyEffectAccordingType(ref _modelToApply.MaxHealth, coeficient * coeficientModifier, ApplyerType);
                _modelToApply.CurrentHealth *= _modelToApply.MaxHealth / oldMaxHealth;

                if (_modelToApply.CurrentHealth > _modelToApply.MaxHealth)
                {
                    _modelToApply.CurrentHealth = _modelToApply.MaxHealth;
                }

                break;
            case ActorModelCoeficientsType.Defence:
                ApplyEffectAccordingType(ref _modelToApply.DefensePercent, coeficient * coeficientModifier, ApplyerType);
                _modelToApply.DefensePercent = Mathf.Clamp(_modelToApply.DefensePercent, 0, 100);
                break;
            case ActorModelCoeficientsType.HeadSpriteImage:
                _modelToApply.HeadAtlasId = valueToSet;
                _modelToApply.HeadAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.BodySpriteImage:
                _modelToApply.BodyAtlasId = valueToSet;
                _modelToApply.BodyAtlasPaletteSwapId = string.Empty;
                break;
            case ActorModelCoeficientsType.Transparency:
                ApplyEffectAccordingType(ref _modelToApply.Transparency, coeficient, ApplyerType);
                break;
            case ActorModelCoeficientsType.AbilitiesEnabled:
                ApplyEffectAccordingType(ref _modelToApply.AbilityEnabled, coeficient, ApplyerType);
                break;
            default:
                Debug.LogWarningFormat("apply not set coeficient type = {0}",  CoeficientType);
                break;
        }

        return _modelToApply;
    }

    /// <summary>
    /// Writes the result through ref. Add sums, Multyply multiplies and SetValue overwrites, so 10
    /// with Multyply 1.5 becomes 15. Any other type leaves the field untouched.
    /// </summary>
    private void ApplyEffectAccordingType(ref float _valueToUpdate, float _coeficientToApply, ActorModelCoeficientsApplpayerType _type)
    {
        switch (_type)
        {
            case ActorModelCoeficientsApplpayerType.Add:
                _valueToUpdate = _valueToUpdate + _coeficientToApply;
                break;
            case ActorModelCoeficientsApplpayerType.Multyply:
                _valueToUpdate = _valueToUpdate * _coeficientToApply;
                break;
            case ActorModelCoeficientsApplpayerType.SetValue:
                _valueToUpdate = _coeficientToApply;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// This is the string counterpart: only SetValue writes, and every other type leaves the string
    /// unchanged.
    /// </summary>
    private void ApplyEffectAccordingType(ref string _valueToUpdate, string value, ActorModelCoeficientsApplpayerType _type)
    {
        switch (_type)
        {
            case ActorModelCoeficientsApplpayerType.SetValue:
                _valueToUpdate = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Empty in this class; because it is virtual, a derived effect can run its own code when this
    /// is called.
    /// </summary>
    public virtual void EffectRemoved()
    {
    }
}
