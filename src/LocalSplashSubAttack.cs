/*
 * A splash centred on the attacker that plays the sprite sequence. On completion it hands the
 * callback every damagable within splash range of the attacker's current position. It uses the
 * starting position instead when only positions were given or the attacker has been destroyed. It
 * then reparents itself to cachedParent and deactivates, ready for reuse.
 */
using UnityEngine;

public class LocalSplashSubAttack : ImageSwitchingSubAttack
{
    protected Transform attackerTr;
    protected ActorModel model;
    private Vector3 startPosition;

    private Vector3 CurrentDestinationPosition
    {
        get
        {
            if (attackerTr != null)
            {
                return attackerTr.position;
            }
            return startPosition;
        }
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset,
        Callbacks.DamagablesCallback callback)
    {
        // A missing or destroyed attacker ends the attack without invoking the callback.
        if (gameObject == null || _attackerTr== null)
        {
            ReturnToParent();
            return;
        }

        gameObject.SetActive(true);
        attackerTr = _attackerTr;
        startPosition = _attackerTr.position;
        model = _attackerModel;

        if (_attackerTr != null && _attackerTr.GetChild(0) != null)
        {
            // Aligns the effect with the local position of the attacker's first child.
            cachedTr.localPosition = _attackerTr.GetChild(0).localPosition;
        }

        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset,
            callback);
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition,
        float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        gameObject.SetActive(true);
        // No transform to track, so the splash stays centred on the given attacker position.
        attackerTr = null;
        model = _attackerModel;
        cachedTr.position = _attackerPosition;
        startPosition = _attackerPosition;
        base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset,
            callback);
    }

    protected override void CompleteAttackProcess()
    {
        if (CompleteCallbackAction != null)
        {
            // The range is passed squared, so a SplashRange of 2 sends 4.
            CompleteCallbackAction.Invoke(GameManager.Instance.DamagablesHolder.GetDamagablesInRange(
                CurrentDestinationPosition, model.groupAttackId, model.SplashRange * model.SplashRange, AttackType.Splash));
        }
        // Runs even when there is no callback, so the object is always returned and hidden.
        ReturnToParent();
    }

    private void ReturnToParent()
    {
        cachedTr.SetParent(cachedParent);
        gameObject.SetActive(false);
    }
}
