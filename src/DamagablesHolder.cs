/*
 * Keeps an ordered list of damagable components for attack queries. Priority entries go to the
 * front, so GetFirstDamagable, which returns the first match in list order, checks them first.
 * Both queries skip targets in the caller's own group and compare squared distances in the XY
 * plane only, because the Vector3 difference is converted to Vector2.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamagablesHolder
{
    List<DamagableComponent> damagblesComponents = new List<DamagableComponent>();

    public DamagablesHolder(IGameModeSetting _gameModeSettings)
    {
    }

    /// <summary>
    /// Duplicates are ignored, so adding an entry again with priority does not move it to the
    /// front.
    /// </summary>
    public void AddDamagableComponent(DamagableComponent _componentToAdd, bool withProirity)
    {
        if (damagblesComponents.Contains(_componentToAdd))
        {
            return;
        }

        if (withProirity)
        {
            damagblesComponents.Insert(0, _componentToAdd);
        }
        else
        {
            damagblesComponents.Add(_componentToAdd);
        }
    }

    /// <summary>
    /// Removing a missing entry does nothing.
    /// </summary>
    public void RemoveDamagableComponent(DamagableComponent _componentToRemove)
    {
        damagblesComponents.Remove(_componentToRemove);
    }


    /// <summary>
    /// getting first in order damagable in specific distance.
    /// </summary>
    public DamagableComponent GetFirstDamagable(Transform _attacker, Vector3 _attackerDirection, AttackGroupId _groupId,
        float _sqrAttakDistance, float _angle, float _angleOffset)
    {
        // Vector2.Angle is unsigned (0 to 180), so the accepted band is mirrored on both sides of
        // the direction. With _angleOffset 10 and _angle 30, targets 10 to 40 degrees off either
        // side pass.
        foreach (DamagableComponent damagable in damagblesComponents)
        {
            if (damagable.GroupId == _groupId)
            {
                continue;
            }

            Vector3 damagablePosition = damagable.Position;
            Vector3 attackerPosition = _attacker.position;

            // Strictly less, so a target exactly at the range edge is excluded.
            if (Vector2.SqrMagnitude(damagablePosition - attackerPosition) < _sqrAttakDistance)
            {
               
                    float angleToTarget = Vector2.Angle(_attackerDirection, damagablePosition - attackerPosition);
                    if (angleToTarget >= _angleOffset && angleToTarget <= _angle + _angleOffset)
                    {
                        return damagable;
                    }
                
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a new list on each call, with every entry tagged with the same _typeToSet.
    /// </summary>
    public List<KeyValuePair<DamagableComponent, AttackType>> GetDamagablesInRange(Vector3 _rangeCenterPosition, 
        AttackGroupId _groupId, float _sqrAttakDistance, AttackType _typeToSet)
    {
        List<KeyValuePair<DamagableComponent, AttackType>> _damagables = new List<KeyValuePair<DamagableComponent, 
            AttackType>> ();
        foreach (DamagableComponent damagable in damagblesComponents)
        {
            if (damagable.GroupId == _groupId)
            {
                continue;
            }

            if(damagable == null)
            {
                continue;
            }

            Vector3 damagablePosition = damagable.Position;

            if (Vector2.SqrMagnitude(damagablePosition - _rangeCenterPosition) < _sqrAttakDistance)
            {
                _damagables.Add(new KeyValuePair<DamagableComponent, AttackType>(damagable, _typeToSet));
            }
        }
        return _damagables;
    }
}
