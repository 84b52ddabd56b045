/*
 * Battle event carrying an amount of damage dealt, as a float.
 */
using UnityEngine;

public class DamageDealEvent : BaseEvent
{
    public DamageDealEvent(float _damage)
    {
        DamageDeal = _damage;
    }

    public float DamageDeal { get; set; }
}
