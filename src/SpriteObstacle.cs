/*
 * Field obstacle that crashes the colliding snake head with impactDamage.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteObstacle : BaseMeshFieldComponent
{
    [SerializeField] private Image ImageToShow;
    [SerializeField] private Sprite spriteToSet;

    [SerializeField] private float impactDamage = -50f;

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - obstacle");
        // The damage value is negative, matching the negative-means-damage convention used by the
        // health handlers.
        _head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, false);
    }
}
