/*
 * Looped ability that finds the first damagable ahead of the actor in the opposing group. It skips
 * bosses and stops when its own snake is full. With some chance it destroys the target actor and
 * adds a copy of that actor's initial model to its own snake, with group ids taken from this
 * actor.
 */
using System.Collections.Generic;
using UnityEngine;

public class FOMOAbilityComponent : BaseAbilityComponent
{
    [SerializeField] private float angleOffset = 0.0f;
    [SerializeField] private float distance = 30f;
    [SerializeField] private float angle = 180.0f;
    [SerializeField] private float chanse = 0.5f;

    AttackGroupId groupId = AttackGroupId.None;

    
    public override void Init(AbilityModel modelToApply, ActorModel model)
    {
        // groupId is set after the loop starts. When LoopedAbility is true, the first check waits
        // DelayBetweenAttacks, so groupId is ready by then.
        base.Init(modelToApply,model);
        // Healers aim at their damage group, others at their attack group.
        groupId = model.isHealler ? model.groupDamageId : model.groupAttackId;
    }

    protected override List<ModelHolderComponent> GetAllApplyables()
    {
        if (_baseActor == null) { return null; }
        if (_baseActor.Owner == null) { return null; }

        // Returning null here makes the loop retry after only DelayBetweenAttacks.
        if (_baseActor.Owner.SnakeIsFull) { return null; }

        var modelsToReturn = new List<ModelHolderComponent>();

        var damagable = GameManager.Instance.DamagablesHolder.GetFirstDamagable(_baseActor.Transform,
            _baseActor.ForwardDirection,
            groupId,
            distance * distance,
            angle,
            angleOffset);

        if (damagable == null) { return null; }
        if (damagable.ModelComponent == null) { return null; }
        if(damagable.ModelComponent.LastCalculatedModel.IsBoss) { return null; }

        modelsToReturn.Add(damagable.ModelComponent);

        return modelsToReturn;
    }



    protected override void ApplayEffect(List<ModelHolderComponent> listToApply)
    {
        foreach (var item in listToApply)
        {
            // The conversion is skipped when the roll is below chanse, so 0.5 converts about half
            // the time.
            if (chanse > Random.Range(0.0f, 1.0f))
            {
                Logger.Log("FOMO skipped");
                continue;
            }
            if (item == null || item.gameObject == null)
            {
                return;
            }

            var newACtorModel = item.BaseActor.Model.CopyInitial();
            // The copy joins this actor's side using the same healer rule as groupId.
            newACtorModel.groupAttackId = _baseActor.Model.isHealler ? _baseActor.Model.groupDamageId : _baseActor.Model.groupAttackId;
            newACtorModel.groupDamageId = _baseActor.Model.groupDamageId;
            // The original actor is destroyed before the copy is added to this snake.
            item.BaseActor.Owner.DestroyByBaseActor(item.BaseActor, DeadReason.FOMO);
            GameManager.Instance.GameMode.AddplayerToSnake(newACtorModel, _baseActor.Owner);
        }
    }
}
