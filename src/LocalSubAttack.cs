/*
 * A sub-attack that plays its sprite sequence at the attacker's position. Both overloads place it
 * once at start and then hand off to the base start. The position is not updated afterwards.
 */
using UnityEngine;
public class LocalSubAttack : ImageSwitchingSubAttack
{ 

    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset,
        Callbacks.DamagablesCallback callback)
    {
        // A snapshot only: the effect stays here if the attacker moves.
        cachedTr.position = _attackerTr.position;
        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset,
            callback);
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition,
        float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        cachedTr.position = _attackerPosition;
        base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset,
            callback);
    }
}
