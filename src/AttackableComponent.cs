/*
 * Runs a repeating attack loop for an actor. ActivateAttackFlow starts a coroutine; each cycle
 * asks the global damagables holder for the first target inside a distance and angle cone and, if
 * one is found, takes a pooled attack object and starts it. The attack object later calls back
 * with any extra targets, and DealDamage applies damage to the primary target plus those extras.
 * Attack stats are copied from the model holder whenever its model updates, so the serialized
 * defaults apply only until the first update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BELDATEC.Combat.Core.AdventureScripts.Attacks;

[RequireComponent(typeof(BaseActor))]
public class AttackableComponent : MonoBehaviour
{
    public float DelayBetweenAttacks = 0.3f;

    public float Distance = 5f;

    public float Angle = 360f;
    public float AngleOffset = 0f;

    public float DelayInSec = 0.5f;

    public float ImpactDamage = -50f;

    public float SplashRange = 200f;

    public float Damage = -10f;
    /// <summary>
    /// A negative value makes Attack return before anything is spawned or added to the target list.
    /// </summary>
    protected int AttackNameId;
    /// <summary>
    /// Pool key built from AttackNameId, e.g. id 3 gives "Attack-3". It stays null until
    /// OnModelUpdated has run.
    /// </summary>
    protected string AttackResourceName;

    public float CritialcChanse;

    public float SplashDamage = -10f;

    public bool attackActive = true;

    [Header("Group for attackers")] public AttackGroupId GroupId = AttackGroupId.None;


    public Callbacks.EmptyCallback AttackDoneEvent;

    protected Transform _tr;
    protected BaseActor _baseActor;

    protected ModelHolderComponent modelComponent;
    public Callbacks.DamagableComponentCallback AttackApplayedEvent;
    protected DamagableComponent _lastDamagable;

    /// <summary>
    /// Targets for the current attack. Attack clears it and adds the primary target, and DealDamage
    /// appends the attack's own results before hitting every entry.
    /// </summary>
    protected List<KeyValuePair<DamagableComponent, AttackType>> damagables =
        new List<KeyValuePair<DamagableComponent, AttackType>>();

    private Vector3 ActorDirectionImageOffest
    {
        get { return _baseActor.CurrentMoveDirectionImageOffest; }
    }

    protected Vector2 ActorDirection
    {
        get { return _baseActor.ForwardDirection; }
    }


    /// <summary>
    /// Removes the handler registered in Awake so the model holder stops calling into a destroyed
    /// component.
    /// </summary>
    private void OnDestroy()
    {
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent -= OnModelUpdated;
        }
    }


    private void Awake()
    {
        // The model holder is optional here; without it, stats stay at their serialized values and
        // no update handler is attached.
        modelComponent = GetComponent<ModelHolderComponent>();
        if (modelComponent != null)
        {
            modelComponent.ModelUpdatedEvent += OnModelUpdated;
        }

        _tr = transform;
        _baseActor = GetComponent<BaseActor>();
    }

    public void ActivateAttackFlow()
    {
        StartCoroutine(StartAttackFlow());
    }

    /// <summary>
    /// Besides copying stats, this rebuilds AttackResourceName, so Attack can only find a pool
    /// entry after at least one model update.
    /// </summary>
    public virtual void OnModelUpdated(ActorModel _model)
    {
        Distance = _model.AttackDistance;
        Angle = _model.AttackAngle;
        AngleOffset = _model.AttackAngleOffset;
        DelayInSec = _model.DelayInSec;
        Damage = _model.Damage;
        CritialcChanse = _model.CriticalChancePercent;
        SplashDamage = _model.SplashDamage;
        SplashRange = _model.SplashRange;
        AttackNameId = _model.AttackNameId;
        AttackResourceName = $"Attack-{AttackNameId}";
        GroupId = _model.groupAttackId;
    }

    /// <summary>
    /// attackActive is checked once per cycle. Every cycle waits DelayBetweenAttacks, and a
    /// successful attack adds DelayInSec, e.g. 0.3 + 0.5 = 0.8 s between hits while a target stays
    /// in range. Clearing attackActive ends the loop after the current waits.
    /// </summary>
    protected virtual IEnumerator StartAttackFlow()
    {
        while (attackActive)
        {
            yield return new WaitForSeconds(DelayBetweenAttacks);
            if (MakeAttack())
                yield return new WaitForSeconds(DelayInSec);
        }
    }

    protected virtual bool MakeAttack()
    {
        if (GameManager.Instance == null)
        {
            return false;
        }
        // Distance is passed squared, e.g. 5 becomes 25.
        _lastDamagable = GameManager.Instance.DamagablesHolder.GetFirstDamagable(_tr, ActorDirection, GroupId, Distance*Distance, Angle, AngleOffset);
        if (_lastDamagable != null)
        {
            // Listeners are notified before Attack runs, so they also fire when Attack returns
            // early on a negative id or a missing pool entry.
            AttackDoneEvent?.Invoke();
            Attack(_lastDamagable);
            return true;
        }

        return false;
    }


    public virtual void Attack(DamagableComponent _damagable)
    {
        //deal damage to _damagable
        damagables.Clear();
        if (AttackNameId < 0)
        {
            return;
        }

        var attackGO = GameManager.Instance.GamePool.GetPullable(AttackResourceName);


        if (attackGO == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "no such attack with id ", AttackResourceName);
            return;
        }

        // The primary target is tagged Simple, so GetDamage gives it Damage rather than
        // SplashDamage.
        damagables.Add(new KeyValuePair<DamagableComponent, AttackType>(_damagable, AttackType.Simple));
        BaseAttack attack = attackGO.GetComponent<BaseAttack>();
        // No damage is dealt here; it is applied only when the attack object invokes the callback,
        // passing any further targets it found.
        attack.StartAttack(modelComponent.LastCalculatedModel, AttackResourceName, _tr, _damagable.transform,
            ActorDirection , ActorDirectionImageOffest, (damagables) => { DealDamage(damagables); }, 1.0f);
    }

    private void DealDamage(List<KeyValuePair<DamagableComponent, AttackType>> _damagablesFromAttack)
    {
        if (_damagablesFromAttack != null)
        {
            damagables.AddRange(_damagablesFromAttack);
        }

        foreach (var tryAttack in damagables)
        {
            // A destroyed Unity object compares equal to null, so targets that died between the
            // attack start and the callback are skipped.
            if (tryAttack.Key == null)
            {
                continue;
            }

            tryAttack.Key.ReceiveDamage(GetDamage(tryAttack.Value), _baseActor);
            if (AttackApplayedEvent != null)
            {
                AttackApplayedEvent(tryAttack.Key);
            }
        }
    }

    KeyValuePair<float, bool> GetDamage(AttackType type)
    {
        float dmg = 0.0f;
        switch (type)
        {
            case AttackType.Splash:
            {
                dmg = SplashDamage;
            }
                break;
            default:
            {
                dmg = Damage;
            }
                break;
        }

        // Random.Range(0, 1.0f) yields a value in [0, 1], so a chance of 0.25 crits about a
        // quarter of the time and 1 or more always. A critical hit scales the damage by the global
        // coefficient, e.g. -10 with a coefficient of 2 gives -20.
        bool critical = CritialcChanse >= UnityEngine.Random.Range(0, 1.0f);
        if (critical)
            dmg *= GameManager.Instance.CriticalDamageCoef;
        return new KeyValuePair<float, bool>(dmg, critical);
    }
}
