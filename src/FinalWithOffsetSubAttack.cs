/*
 * A projectile variant that starts at the attacker plus PositionOffset. Its flight always lasts
 * totalTime, because CalculateSpeed is empty and the frame timings stay as configured.
 */
using UnityEngine;

public class FinalWithOffsetSubAttack : ProjectileSubAttack
{
    public Vector3 PositionOffset = Vector3.zero;

    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset,
        Callbacks.DamagablesCallback callback)
    {
        attackableTr = _attackableTr;
        cachedTr.position = _attackerTr.position + PositionOffset;
        startFlightPosition = cachedTr.position;
        // Flight time equals the summed sequence time from Awake, so timings of 0.1 and 0.2 give
        // 0.3 seconds.
        timeToAchiveTarget = totalTime;
        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset, callback);
    }

    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset,
        Callbacks.DamagablesCallback callback)
    {
        // Skips the base start chain and starts the coroutine itself, so only the fields set here
        // are prepared.
        attackableTr = null;
        cachedTr.position = _attackerPosition + PositionOffset;
        destinationPositionPoint = _attackablePosition;
        startFlightPosition = cachedTr.position;
        timeToAchiveTarget = totalTime;
        CompleteCallbackAction = callback;
        speedCoef = _speedCoef;
        gameObject.SetActive(true);
        StartCoroutine(StartSubAttackProcess());
    }

    /// <summary>
    /// Left empty so that neither the flight time nor the frame timings are rescaled by distance.
    /// </summary>
    protected override void CalculateSpeed()
    {

    }
}
