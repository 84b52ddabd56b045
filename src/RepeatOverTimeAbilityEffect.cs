/*
 * Looped ability that targets the first damagable ahead in the opposing group. For each effect in
 * the ability model, it spawns a RepeatOverTimeAttackSubAttack under that target's panel. Each
 * sub-attack is set up with delayBetween and duration, and its callback adds its own effect to the
 * target.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepeatOverTimeAbilityEffect : BaseAbilityComponent
{
    [SerializeField] private RepeatOverTimeAttackSubAttack subAttack;
    [SerializeField] private float delayBetween = 0;
    [SerializeField] private float duration = 0;
    [SerializeField] private float angleOffset;
    private AbilityModel abilityModel;

    AttackGroupId groupId = AttackGroupId.None;

    [SerializeField] private float distance = 30f;
    [SerializeField] private float angle = 180.0f;


    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        // The model and groupId are set before base.Init starts the loop that reads them.
        abilityModel = modelToApply;
        OnModelUpdated(model);
        base.Init(modelToApply, model);
    }
    public override void OnModelUpdated(ActorModel model)
    {
        base.OnModelUpdated(model);
        // Awake subscribes this method to ModelUpdatedEvent, so groupId follows model changes.
        // Healers target their damage group.
        groupId = model.isHealler ? model.groupDamageId : model.groupAttackId;
    }
    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        var modelsToReturn = new List<ModelHolderComponent>();

        var damagable = GameManager.Instance.DamagablesHolder.GetFirstDamagable(_baseActor.Transform,
            _baseActor.ForwardDirection,
            groupId,
            (distance * distance),
            angle,
            angleOffset);

        if (damagable == null) { return null; }
        if (damagable.ModelComponent == null) { return null; }
        modelsToReturn.Add(damagable.ModelComponent);

        return modelsToReturn;
    }
    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var itemInList in listToApply)
        {
            // Two effects give two separate sub-attacks per target on each application.
            foreach (var eff in abilityModel.effects)
            {
                if (itemInList.BaseActor == null)
                {
                    Debug.LogError("itemInList.BaseActor == null");
                    continue;
                }
                var instans = Instantiate(subAttack, itemInList.BaseActor.Panel);
                instans.transform.localPosition = Vector3.zero;
                instans.Init(delayBetween, duration, () =>
                {
                    // The foreach variable is fresh on each pass, so each callback adds its own
                    // effect.
                    itemInList.AddEffect(eff);
                }, () => { });
            }
        }
    }
}
