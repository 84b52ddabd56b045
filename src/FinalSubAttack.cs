/*
 * A sub-attack that plays its image sequence on the victim. While the attack runs, Update moves it
 * each frame to the victim's current position. It uses the fixed destination instead when only
 * positions were given or the victim transform has been destroyed. OnDisable clears its local
 * position, started flag and victim, so the pooled object starts fresh next time.
 */
using UnityEngine;

public class FinalSubAttack : ImageSwitchingSubAttack
{
    protected Transform victimTr;
    private Vector3 destinationPosition;

    private bool attackStarted;

    private Vector3 CurrentDestinationPosition
    {
        get
        {
            // Unity's null check is also true for a destroyed transform, so the stored destination
            // takes over.
            if (victimTr != null)
            {
                return victimTr.position;
            }
            return destinationPosition;
        }
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        // Without its own transform or a target, it completes at once instead of playing.
        if (cachedTr == null || _attackableTr == null)
        {
            CompleteAttackProcess();
            return;
        }

        cachedTr.position = _attackableTr.position;
        destinationPosition = _attackableTr.position;
        victimTr = _attackableTr;
        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset, callback);

        attackStarted = true;
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition,
        float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        cachedTr.position = _attackablePosition;
        destinationPosition = _attackablePosition;
        base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset,
            callback);

        attackStarted = true;
    }

    protected virtual void Update()
    {
        if (!attackStarted)
        {
            return;
        }
        // Copies the position exactly each frame, with no smoothing.
        cachedTr.position = CurrentDestinationPosition;
    }

    private void OnDisable()
    {
        cachedTr.localPosition = Vector3.zero;
        attackStarted = false;
        victimTr = null;
    }
}
