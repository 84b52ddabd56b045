/*
 * Actor that gives itself 200 health on Start and removes its GameObject when the health component
 * reports death, after the base actor's handling.
 */
using UnityEngine;

public class BaseAttackable : BaseActor {
    protected void Start()
    {
        HealthComponent _healthComponent = GetComponent<HealthComponent>();
        if (_healthComponent != null)
        {
            _healthComponent.Init(200, _reason => { DestroyThis(_reason); });
        }
    }

    public override bool DestroyThis(DeadReason _reason)
    {
        var wasHead = base.DestroyThis(_reason);
        Destroy(gameObject);
        return wasHead;
    }
}
