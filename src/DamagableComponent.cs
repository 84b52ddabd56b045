/*
 * Links a game object to the shared damage registry and turns incoming hits into health changes.
 * Awake caches the HealthComponent and ModelHolderComponent, subscribes to model updates and
 * registers with GameManager's DamagablesHolder. Unsubscribing and unregistering happen in
 * OnDestroy. A hit flows through ReceiveDamage: it is scaled by DefensePercent, passed to the
 * HealthComponent, added to the round stats and events when the main snake is involved, then sent
 * to DamageReceivedEvent listeners.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(HealthComponent))]
public class DamagableComponent : MonoBehaviour
{
    [SerializeField]
    private bool prioritized;

    [Header("Group for attackables")]
    public AttackGroupId GroupId = AttackGroupId.None;

    private Transform cachedTr;
    private HealthComponent healthComponent;

    private ModelHolderComponent modelComponent;

    public ModelHolderComponent ModelComponent
    {
        get { return this.modelComponent; }
    }

    /// <summary>
    /// While true, ReceiveDamage returns at once, so health, stats, events and DamageReceivedEvent
    /// are all skipped.
    /// </summary>
    public bool DamageFreezed{ get; set;}

    public float DefensePercent;

    /// <summary>
    /// Listeners get the unscaled damage value, before DefensePercent is applied.
    /// </summary>
    public Callbacks.FloatCallback DamageReceivedEvent;

    public Vector3 Position
    {
        get
        {
            return this.cachedTr.position;
        }
    }

    public Vector3 LocalPosition
    {
        get
        {
            return this.cachedTr.localPosition;
        } 
    }

    private void Awake()
    {
        this.modelComponent = GetComponent<ModelHolderComponent>();

        if (this.modelComponent != null)
        {
            this.modelComponent.ModelUpdatedEvent += this.OnModelUpdated;
        }

        this.cachedTr = base.transform;
        this.healthComponent = GetComponent<HealthComponent>();
        this.AddToList();
    }

    public void AddToList()
    {
        if (GameManager.Instance == null || GameManager.Instance.DamagablesHolder == null)
        {
            return;
        }
        GameManager.Instance.DamagablesHolder.AddDamagableComponent(this, this.prioritized);
    }

    public void RemoveFromList()
    {
        if (GameManager.Instance.DamagablesHolder == null)
        {
            return;
        }
        GameManager.Instance.DamagablesHolder.RemoveDamagableComponent(this);
    }

    /// <summary>
    /// Unregisters now, then Unity's Invoke calls AddToList by name after _delay seconds, so
    /// "AddToList" must keep matching that method's name.
    /// </summary>
    public void RemoveFromListForTime(float _delay)
    {
        RemoveFromList();
        Invoke("AddToList", _delay);
    }
    /// <summary>
    /// Subscribed in Awake, so each model update overwrites GroupId and DefensePercent, including
    /// values set by hand.
    /// </summary>
    public void OnModelUpdated(ActorModel _model)
    {
        this.GroupId = _model.groupDamageId;
        this.DefensePercent = _model.DefensePercent;
    }

    public void ReceiveDamage(float _damage, BaseActor _attacker = null)
    {
        ReceiveDamage(new KeyValuePair<float, bool>(_damage, false), _attacker);
    }

    /// <summary>
    /// Damage values are signed, and negative amounts lower health. DefensePercent scales the
    /// amount: -100 with DefensePercent 25 becomes -100 * 75 / 100 = -75, and a value of 100
    /// reduces any hit to 0.
    /// </summary>
    public void ReceiveDamage(KeyValuePair<float,bool> _damageIsCritiacal, BaseActor _attacker)
    {
        if (DamageFreezed)
            return;

        this.healthComponent.ReceiveDamage(_damageIsCritiacal.Key * (100f - DefensePercent) / 100f, _damageIsCritiacal.Value, _attacker);

        // The round stats, like the events, count only the player squad's hits and hurts.
        if (_attacker != null && _attacker.Owner != null && _attacker.Owner.IsMainSnake)
        {
            // DamageDealt gets the scaled amount. DamageReceived below and both events get the raw
            // Key. A null attacker, as in splash effects, skips this branch.
            GameManager.Instance.RoundStats.DamageDealt += _damageIsCritiacal.Key * (100f - DefensePercent) / 100f;
            EventsSystem.ProccessEvent(new DamageDealEvent(_damageIsCritiacal.Key));
        }
        if ((modelComponent != null) && (modelComponent.BaseActor != null) && (modelComponent.BaseActor.Owner != null) && (modelComponent.BaseActor.Owner.IsMainSnake))
        {
            GameManager.Instance.RoundStats.DamageReceived += _damageIsCritiacal.Key;
            EventsSystem.ProccessEvent(new DamageReceivedEvent(_damageIsCritiacal.Key, _attacker));
        }

        if(DamageReceivedEvent != null)
        {
            DamageReceivedEvent(_damageIsCritiacal.Key);
        }
    }

    /// <summary>
    /// Removal from the holder here is guarded only by GameManager.Instance.
    /// </summary>
    public void OnDestroy()
    {
        if (this.modelComponent != null)
        {
            this.modelComponent.ModelUpdatedEvent -= this.OnModelUpdated;
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.DamagablesHolder.RemoveDamagableComponent(this);
        }
    }
}
