/*
 * A sub-attack that plays its sequence on the attacker and follows it every frame until
 * completion. At completion it returns to local zero and stops following. It needs a target
 * transform to start even though it tracks the attacker; without one it completes immediately.
 */
using UnityEngine;

public class LocalSubAttackWithFolowAttacker : ImageSwitchingSubAttack
{
    private Transform transformToFolow;


    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset,
        Callbacks.DamagablesCallback callback)
    {
        if (cachedTr == null || _attackableTr == null)
        {
            CompleteAttackProcess();
            return;
        }
        transformToFolow = _attackerTr;
        cachedTr.position = _attackerTr.position;
        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset,
            callback);
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition,
        float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        // The position overload has nothing to follow, so the effect stays where it is placed.
        cachedTr.position = _attackerPosition;
        base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset,
            callback);
    }

    protected override void CompleteAttackProcess()
    {
        base.CompleteAttackProcess();
        // Reset after base completion, so the next use starts at the parent's origin.
        cachedTr.localPosition = Vector3.zero;
        transformToFolow = null;
    }

    protected virtual void Update()
    {
        if (transformToFolow != null)
        {
            // A destroyed attacker stops the following, and the effect stays in place until
            // completion.
            cachedTr.position = transformToFolow.position;
        }
    }
}
