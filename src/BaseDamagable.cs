/*
 * A breakable map obstacle with health, whose displayed atlas cell follows its remaining health.
 * When the snake's head hits it, it either hurts the snake or breaks. Start subscribes to the
 * health component's change event and applies the full-health image. DestroyThis unsubscribes and
 * raises a global destroyed event.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseDamagable : BaseMeshFieldComponent
{
    [SerializeField] private HealthComponent healthComponent;
    [SerializeField] private List<Vector2> healthStatuses;

    [SerializeField] private float impactDamage = -50f;
    
    protected override void Start()
    {
        base.Start();
        healthComponent.healthChangedEvent += OnHealthChanged;
        // Applies the full-health image before any damage arrives.
        OnHealthChanged(1f, false, 0f, null);
    }

    public override void DestroyThis(DeadReason _reason)
    {
        base.DestroyThis(_reason);
        healthComponent.healthChangedEvent -= OnHealthChanged;
        EventsSystem.ProccessEvent(new DestructiblesDestroyedEvent());
    }

    private void OnHealthChanged(float _percenageValue, bool _critical, float _deltaValue, BaseActor _attacker)
    {
        // Maps the health fraction to a status entry, from the first entry at full health to the
        // last at empty. With 5 entries and 0.6 the index is 4 - (int)(4 * 0.6) = 4 - 2 = 2.
        int index = Mathf.Clamp(healthStatuses.Count - 1 - (int)((healthStatuses.Count - 1) * _percenageValue), 0, healthStatuses.Count - 1);
        imageSettings.z = healthStatuses[index].x;
        imageSettings.w = healthStatuses[index].y;
        
        UpdateImagePosition(imageSettings);
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - damagable ");
        // When HeadCrashed returns false the obstacle destroys itself; otherwise it stays in
        // place.
        if (!_head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, true))
        {
            DestroyThis(DeadReason.CollisionObstacle);
        }
    }
}
