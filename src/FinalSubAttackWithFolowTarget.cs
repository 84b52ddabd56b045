/*
 * A variant of FinalSubAttack that follows the target through its own field. That field is cleared
 * when the attack completes, and local position is reset then too. Its Update replaces the
 * parent's, so the parent's victim tracking does not run.
 */
using UnityEngine;

public class FinalSubAttackWithFolowTarget : FinalSubAttack
{
    private Transform transformToFolow;

    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        if (cachedTr == null || _attackableTr == null)
        {
            CompleteAttackProcess();
            return;
        }
        transformToFolow = _attackableTr;
        // Snapped here; the base call then sets the parent's destination and victim fields.
        cachedTr.position = _attackableTr.position;
        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset, callback);
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition,
        float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        // The base call then sets the world position to the same vector, overriding this local
        // placement.
        cachedTr.localPosition = _attackablePosition;
        base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset, callback);
    }

    protected override void CompleteAttackProcess()
    {
        base.CompleteAttackProcess();
        cachedTr.localPosition = Vector3.zero;
        transformToFolow = null;
    }

    protected override void Update()
    {
        if (transformToFolow != null)
        {
            // Once the target is destroyed, Unity's null check stops the following and the effect
            // stays where it was.
            cachedTr.position = transformToFolow.position;
        }
    }
}
