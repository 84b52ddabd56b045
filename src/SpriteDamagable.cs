/*
 * Runs a destructible obstacle whose sprite tracks its health. Start sets up health for its group
 * with DestroyThis as the death callback and subscribes OnHealthChanged. When the main body is
 * destroyed, it turns into a static wreck: a destroyed sprite, no collider, no health, no list
 * entry. It also spawns loot and counts the kill. A head collision deals impact damage to the
 * snake, and the obstacle is destroyed only when HeadCrashed returns false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteDamagable : BaseFieldComponent
{
    [SerializeField]
    protected Image ImageToShow;
    [SerializeField]
    protected HealthComponent healthComponent;
    [SerializeField]
    protected List<Sprite> healthStatuses;
    [SerializeField]
    protected Sprite destroyedImage;
    [SerializeField]
    protected Collider2D collider2d;
    [SerializeField]
    protected DamagableComponent damagable;
    [SerializeField]
    protected SpriteDamagableGroup damagableGroup;

    private int healthStatusesCount;

    [SerializeField]
    protected float impactDamage = -50f;

    protected override void Awake()
    {
        base.Awake();
        // The count is cached once, so healthStatuses should not change size after Awake.
        this.healthStatusesCount = this.healthStatuses.Count;
    }

    protected override void Start()
    {
        if (GameManager.Instance != null)
        {
            this.healthComponent.Init(GameManager.Instance.GameMode.GetHealthBasedOnDamagableGroup(this.damagableGroup), DestroyThis);
        }

        base.Start();
        this.healthComponent.healthChangedEvent += OnHealthChanged;
        // A value of 1 picks the last sprite, so the list should run from most damaged to intact.
        OnHealthChanged(1, false, 0, null);
        // The health slider is never shown for these obstacles.
        this.healthComponent.HideSliderForever();
    }

    /// <summary>
    /// Unity calls this when the component is reset in the editor. It fills the serialized
    /// references from the same object.
    /// </summary>
    protected void Reset()
    {
        damagable = GetComponent<DamagableComponent>();
        collider2d = GetComponent<Collider2D>();
        healthComponent = GetComponent<HealthComponent>();

        this.healthComponent.Init(GameManager.Instance.GameMode.GetHealthBasedOnDamagableGroup(this.damagableGroup), DestroyThis);
    }

    public override void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
        {
            DestroyedEvent(this, _reason);
        }

        this.healthComponent.healthChangedEvent -= OnHealthChanged;
        EventsSystem.ProccessEvent(new DestructiblesDestroyedEvent());

        this.ShowDestroyedEffect();
        this.healthComponent.Disable();
        this.ImageToShow.overrideSprite = this.destroyedImage;
        this.ImageToShow.SetNativeSize();
        this.damagable.RemoveFromList();
        this.collider2d.enabled = false;
        // Disabling the component stops further updates. Unlike pooled loot, the object stays in
        // the scene as a wreck.
        this.enabled = false;

        // Only the local z is zeroed. x and y are kept for the loot spawn that follows.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
        GameManager.Instance.GameMode.SpawnLootAtLocalPosition(this.transform.position.x, this.transform.position.y, null);
        GameManager.Instance.RoundStats.DestructiblesDestroyed ++;
    }

    private void ShowDestroyedEffect()
    {
        var effectObj = GameManager.Instance.GamePool.GetPullable("DamagableDestroyedVFX");
        effectObj.SetActive(true);

        var effect = effectObj.GetComponent<DestroyedObjectLootFieldComponent>();
        effect.ShowAtPosition(cachedTr.localPosition);
    }

    protected void OnHealthChanged(float _percenageValue, bool _critical, float _deltaValue, BaseActor _attacker)
    {
        // With 4 sprites, a health of 0.6 gives index 2, 1.0 clamps to 3, and 0.1 gives 0.
        var statusIndex = Mathf.Clamp((int)(this.healthStatusesCount * _percenageValue), 0, this.healthStatusesCount - 1);
        this.ImageToShow.overrideSprite = this.healthStatuses[statusIndex];
        this.ImageToShow.SetNativeSize();
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, new object[]
        {
            "head crashed - damagable "
        });

        // When HeadCrashed returns true the obstacle survives the collision.
        if(!_head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, true))
        {
            DestroyThis(DeadReason.CollisionObstacle);
        }
    }
}
