/*
 * Turns a pickup into an incognito power-up. Picking it up adds an effect entry for the main
 * snake. Then, for timeToDisable seconds, every actor in the main snake cannot be damaged and has
 * its transparency set to coeficientOfVisibility.
 */
using UnityEngine;

public class IncognitoModePowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private EffectType effectType;

    [SerializeField]
    private float timeToDisable = 10f;

    [SerializeField]
    private float coeficientOfVisibility = 0.5f;

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;

        var snakeId = GameManager.Instance.GameMode.MainSnake.SnakeId;
        GameManager.Instance.GameMode.EffectController.AddEffect(snakeId, effectType.ToString(), timeToDisable);

        // Priority 10 is passed with the transparency effect. One instance is shared by every
        // actor in the snake.
        var effect = new AbilityEffectModel()
        {
            ApplyerType = ActorModelCoeficientsApplpayerType.SetValue,
            coeficient = this.coeficientOfVisibility,
            CoeficientType = ActorModelCoeficientsType.Transparency,
            Priority = 10,
            EffectDurationInSeconds = this.timeToDisable
        };

        foreach (var actor in GameManager.Instance.GameMode.MainSnake.ActorsInSnake)
        {
            // Both the damage immunity and the transparency use the same duration as the snake's
            // effect entry.
            actor.DisableDamagableForTime(this.timeToDisable);
            actor.ModelComponent.AddEffect(effect);
        }
    }
}
