/*
 * Applies an ability to the snake head that picked this up. If effectTypeStr is set, it also adds
 * an effect entry for the main snake that lasts as long as the ability's longest effect.
 */
using UnityEngine;

public class EffectPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private int abilityIdToAppy;

    [SerializeField]
    private string effectTypeStr;

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;

        _head.ApplyAbilityId(this.abilityIdToAppy);

        // Without an effect type only the ability itself is applied.
        if (string.IsNullOrEmpty(effectTypeStr))
            return;

        float effectTime = 0f;
        var ability = SettingsProvider.Instance.Abilities.GetAbilityById(this.abilityIdToAppy);
        if (ability == null)
            return;

        // Effects lasting 3 s and 8 s give 8 s. If no effect has a positive duration, nothing is
        // added.
        foreach (var effect in ability.effects)
        {
            if (effect.EffectDurationInSeconds > effectTime)
            {
                effectTime = effect.EffectDurationInSeconds;
            }
        }

        if (effectTime > 0)
        {
            GameManager.Instance.GameMode.EffectController.AddEffect(GameManager.Instance.GameMode.MainSnake.SnakeId, effectTypeStr, effectTime);
        }
    }
}
