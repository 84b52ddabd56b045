/*
 * An obstacle that stays in place: a head hit damages the snake's owner by impactDamage and adds
 * one to the round's collision count.
 */
using UnityEngine;

public class BaseObstacle : BaseMeshFieldComponent
{
    [SerializeField] protected float impactDamage = -50f;
    
    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - obstacle");
        _head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, false);
        GameManager.Instance.RoundStats.ObjectCollisions++;
    }
}
