/*
 * A sub-attack that flies from the attacker to a target while playing its sprite sequence,
 * stretched to last as long as the flight. Awake keeps a copy of the configured timings and their
 * sum. Each start computes the flight time from the distance and rescales the live timings from
 * that copy. Update then interpolates from the start point toward the target's live position until
 * the flight time passes. It uses a fixed point instead when only positions were given or the
 * target is gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ProjectileSubAttack : ImageSwitchingSubAttack
{ 
    //протект - в наследниках использую

    protected bool StartFlight;  
    protected float timeInFlight;
    protected float timeToAchiveTarget;
    protected float[] AttacksTimingCopy;
    protected float totalTime;

    protected Vector3 startFlightPosition;
    protected Vector3 destinationPositionPoint;

    protected Vector3 destinationPosition
    {
        get
        {
            // Follows a moving target; Unity's null check also falls back to the point when the
            // target is destroyed.
            if (attackableTr != null)
            {
                return attackableTr.position;
            }
            return destinationPositionPoint;
        }
    }

    protected Transform attackableTr;
    
    public float speedPixelsPerSecond = 320f;
    
    protected override void Awake()
    {
        base.Awake();
        // Kept as the unscaled source, because CalculateSpeed overwrites AttacksTiming on every
        // start.
        AttacksTimingCopy = new float[AttacksTiming.Length];
        AttacksTiming.CopyTo(AttacksTimingCopy, 0);
        foreach (var item in AttacksTimingCopy)
        {
            totalTime += item;
        }
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Transform _attackerTr, Transform _attackableTr, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        // The target is set before CalculateSpeed so the distance uses its current position.
        attackableTr = _attackableTr;
        cachedTr.position = _attackerTr.position;
        startFlightPosition = cachedTr.position;
        CalculateSpeed();
        base.StartSubAttack(_attackerModel, _attackerTr, _attackableTr, _speedCoef, _initialRotation, _imageOffset, callback);
    }
    
    public override void StartSubAttack(ActorModel _attackerModel, Vector3 _attackerPosition, Vector3 _attackablePosition, float _speedCoef, Vector3 _initialRotation, Vector3 _imageOffset, Callbacks.DamagablesCallback callback)
    {
        attackableTr = null;
        cachedTr.position = _attackerPosition;
        destinationPositionPoint = _attackablePosition;
        // Flight starts from the attacker position.
        startFlightPosition = cachedTr.position;

        CalculateSpeed();
        base.StartSubAttack(_attackerModel, _attackerPosition, _attackablePosition, _speedCoef, _initialRotation, _imageOffset, callback);
    }

    protected override IEnumerator StartSubAttackProcess()
    {
        StartFlight = true;
        // Flight begins in Update as the sequence starts, so movement and frames run side by side.
        yield return base.StartSubAttackProcess();
    }
    
    protected virtual void Update()
    {
        if (!StartFlight)
        {
            return;
        }

        timeInFlight += Time.deltaTime;
        // The ratio can briefly pass 1; Vector3.Lerp clamps it, so the projectile holds on the
        // destination.
        cachedTr.position = Vector3.Lerp(startFlightPosition, destinationPosition, timeInFlight / timeToAchiveTarget);

        // Stops only after the flight time has passed, then resets the timer for the next use.
        if (timeInFlight > timeToAchiveTarget)
        {
            timeInFlight = 0f;
            StartFlight = false;
        }
    }

    protected virtual void CalculateSpeed()
    {
        timeInFlight = 0f;
        // Divides VectorNormalizer.SqrtGetMagnitudeXY of the offset by the speed squared.
        timeToAchiveTarget =
            VectorNormalizer.SqrtGetMagnitudeXY(startFlightPosition - destinationPosition) /
            (speedPixelsPerSecond * speedPixelsPerSecond);

        for (int i = 0; i < AttacksTiming.Length; i++)
        {
            // Rescales the timings so that all repeats together span the flight: copies of 0.1 and
            // 0.3 (total 0.4), a flight of 1.6 and repeatCount 2 give 0.2 and 0.6, which is 0.8
            // per pass and 1.6 overall.
            AttacksTiming[i] = AttacksTimingCopy[i] * timeToAchiveTarget / totalTime / repeatCount;
        }
    }

    protected override void CompleteAttackProcess()
    {
        base.CompleteAttackProcess();
        // Drops the target so a later reuse does not track it.
        attackableTr = null;
    }
}
