/*
 * Turns a pickup into a freeze power-up. Start builds a speed effect that sets speed to zero for
 * duration seconds. On pickup it marks the main snake with a Freeze effect, then gives each enemy
 * in range that effect plus a freeze visual bound to that enemy.
 */
using UnityEngine;

public class FreezePowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private float range = 150f;
    [SerializeField]
    private float duration = 10f;

    private AbilityEffectModel effectToApply;

    protected override void Start()
    {
        base.Start();

        // One effect instance is built once and handed to every enemy this pickup freezes.
        effectToApply = new AbilityEffectModel()
        {
            ApplyerType = ActorModelCoeficientsApplpayerType.SetValue,
            coeficient = 0f,
            CoeficientType = ActorModelCoeficientsType.Speed,
            EffectDurationInSeconds = this.duration,
            Priority = 1
        };
    }

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        GameManager.Instance.GameMode.EffectController.AddEffect(GameManager.Instance.GameMode.MainSnake.SnakeId, EffectType.Freeze.ToString(), duration);

        // The range is squared, so 150 is passed as 22500.
        var allMonsters = GameManager.Instance.DamagablesHolder.GetDamagablesInRange(cachedTr.position, AttackGroupId.Enemies, range * range, AttackType.Splash);
        foreach (var monster in allMonsters)
        {
            SetupEffect(monster.Key);
        }
    }

    protected virtual void SetupEffect(DamagableComponent damagable)
    {
        if (damagable.ModelComponent == null)
        {
            return;
        }

        // Enemies flagged IgnorePowerUpEffects get neither the slowdown nor the visual.
        if (damagable.ModelComponent.IgnorePowerUpEffects)
        {
            return;
        }

        damagable.ModelComponent.AddEffect(effectToApply);

        GameObject vfxObj = GameManager.Instance.GamePool.GetPullable("FreezeVFX");
        vfxObj.SetActive(true);

        DestroyedObjectLootFieldComponent destroyedObject = vfxObj.GetComponent<DestroyedObjectLootFieldComponent>();
        // Binding the visual to the enemy's actor ends it early if that actor is destroyed before
        // duration runs out.
        destroyedObject.ShowAtPosition(damagable.ModelComponent.BaseActor.Transform.position, duration, null, damagable.ModelComponent.BaseActor);
    }
}
