using UnityEngine;

/// <summary>
/// When this actor's attack lands, may start a repeating sub-attack on the target that re-applies
/// the effects.
/// </summary>
public class DealDamageAbilityActivatedComponent : BaseAbilityComponent
{
    [SerializeField] private RepeatOverTimeAttackSubAttack subAttack;
    [SerializeField] private float delayBetween = 0;
    [SerializeField] private float duration = 0;
    private AbilityModel modelToApply;
    private AttackableComponent attackableComponent;
    [SerializeField] private float chanse = 0.1f;
    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        this.modelToApply = modelToApply;
        // AttackableComponent is looked up on the parent actor. Without it the ability does nothing.
        attackableComponent = _tr.parent.GetComponent<AttackableComponent>();
        if (attackableComponent != null)
        {
            attackableComponent.AttackApplayedEvent += OnAttackApplayedEvent;
        }
        base.Init(modelToApply, model);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (attackableComponent != null)
        {
            attackableComponent.AttackApplayedEvent -= OnAttackApplayedEvent;
        }
    }

    private void OnAttackApplayedEvent(DamagableComponent _damagable)
    {
        // A target without a model (a map piece) takes no effects. Otherwise returns when chanse
        // beats the roll, so it proceeds with probability 1 - chanse; 0.1 gives 90%.
        if (_damagable.ModelComponent == null || chanse > Random.Range(0.0f,1.0f))
        {
            return;
        }

        var target = _damagable.ModelComponent.BaseActor;
        if (target == null)
        {
            Debug.LogError("_damagable.ModelComponent.BaseActor == null");
            return;
        }

        // Parented to the target's panel so the sub-attack follows the target.
        var instance = Instantiate(subAttack, target.Panel);
        instance.transform.localPosition = Vector3.zero;
        instance.Init(delayBetween, duration, () => 
        {
            _damagable.ModelComponent.AddEffect(modelToApply.effects);
        }, null);
    }
}
