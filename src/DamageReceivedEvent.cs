/*
 * Battle event carrying the damage received and the attacking actor; only code in the same
 * assembly can set either property.
 */
using UnityEngine;

public class DamageReceivedEvent : BaseEvent
{

    public DamageReceivedEvent(float _damage, BaseActor _attacker)
    {
        this.DealedDamage = _damage;
        this.Attacker = _attacker;
    }

    public float DealedDamage { get; internal set; }

    public BaseActor Attacker { get; internal set; }
}
