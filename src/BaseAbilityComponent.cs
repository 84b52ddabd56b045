/*
 * Runs an actor's ability from a child object. Awake finds the BaseActor and ModelHolderComponent
 * on the parent. Init starts a coroutine that keeps asking the subclass for targets through
 * GetAllApplyables. PlayAttackArt then either plays attackArt at the first target and applies the
 * effect in its callback, or calls ApplayEffect at once. Subclasses override the target query, the
 * effect, or StartLoop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

public class BaseAbilityComponent : MonoBehaviour
{
    [SerializeField] protected BaseAttack attackArt;
    public float DelayBetweenAttacks = 0.3f;
    public float DelayInSec = 0.5f;
    public bool LoopedAbility = true;
    protected Transform _tr;
    protected BaseActor _baseActor;
    protected ModelHolderComponent modelComponent;
    /// <summary>
    /// Targets found by the latest CheckAbilityToApply; null when the subclass found none.
    /// </summary>
    protected List<ModelHolderComponent> _lastDamagables;

    protected Coroutine loopCoroutine;

    protected Vector3 ActorDirectionImageOffest => _baseActor.CurrentMoveDirectionImageOffest;
    protected Vector2 ActorDirectionAttackForwardDirection => _baseActor.ForwardDirection;

    protected virtual void OnDestroy()
    {
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent -= OnModelUpdated;
        }
    }
    private void Awake()
    {
        _tr = transform;
        _baseActor = _tr.parent.GetComponent<BaseActor>();
        modelComponent = _tr.parent.GetComponent<ModelHolderComponent>();
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent += OnModelUpdated;
        }
    }

    public virtual void Init(AbilityModel modelToApply, ActorModel model)
    {
        StartLoop();
    }
    public virtual void StartLoop()
    {
        loopCoroutine = StartCoroutine(StartAbilityLoop());
    }
    public virtual void OnModelUpdated(ActorModel model)
    {
        if (model == null)
            return;
        DelayInSec = model.AbilityDelay;
    }


    /// <summary>
    /// With DelayBetweenAttacks 0.3 and DelayInSec 0.5, a check that finds targets is followed by
    /// about 0.8 s before the next one, while a miss retries after 0.3 s. If LoopedAbility is false
    /// from the start, the final check runs once, inside StartCoroutine.
    /// </summary>
    IEnumerator StartAbilityLoop()
    {
        while (LoopedAbility)
        {
            yield return new WaitForSeconds(DelayBetweenAttacks);
            if (CheckAbilityToApply())
            {
                yield return new WaitForSeconds(DelayInSec);
            }
        }
        CheckAbilityToApply();
    }

    public virtual bool CheckAbilityToApply()
    {
        // A disabled ability still reports true, so the loop keeps its long wait without applying
        // anything.
        if (_baseActor.ModelComponent.AbilityDisabled)
            return true;

        _lastDamagables = GetAllApplyables();

        // An empty list still counts as found; only null means no targets.
        if (_lastDamagables != null)
        {
            PlayAttackArt(_lastDamagables);
            return true;
        }
        return false;
    }

    protected virtual void PlayAttackArt(List<ModelHolderComponent> listToApply)
    {
        if (attackArt == null)
        {
            ApplayEffect(listToApply);
            return;
        }

        if (listToApply.Count == 0) return;

        if (modelComponent == null || modelComponent.LastCalculatedModel == null)
        {
            ApplayEffect(listToApply);
            return;
        }

        // The art is aimed at the first target only; the callback ignores the damagables it
        // receives and applies the effect to the whole list.
        attackArt.StartAttack(modelComponent.LastCalculatedModel, null, _tr, listToApply[0].transform, ActorDirectionAttackForwardDirection, ActorDirectionImageOffest, (List<KeyValuePair<DamagableComponent, AttackType>> damagables) =>
        {
            ApplayEffect(listToApply);
        }, 1f);
    }

    protected virtual List<ModelHolderComponent> GetAllApplyables()
    {
        return null;
    }
    protected virtual void ApplayEffect(List<ModelHolderComponent> listToApply)
    {

    }

}
