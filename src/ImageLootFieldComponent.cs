/*
 * Base for pooled image pickups. Subclasses supply OnPickUpBy. This class handles a lifespan with
 * blinking near its end, pulling toward the main snake's head while the loot magnet is active, and
 * one-time pickup by the main snake. On removal it raises DestroyedEvent, resets its state and
 * returns itself to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class ImageLootFieldComponent : BaseFieldComponent
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected AudioClip soundToPlay;
    public int amount;

    private float timeAlive;
    private float nextFlashTime;
    /// <summary>
    /// Set on pickup and cleared by ResetToDefault. It blocks a second pickup and stops the
    /// blinking.
    /// </summary>
    protected bool collected;

    protected abstract void OnPickUpBy(BaseActor _head);

    [SerializeField]
    protected float lifespan = 7f;
    [SerializeField]
    protected float flashDuration = 0.1f;
    [SerializeField]
    protected string collectedVFXName = "LootCollectedVFX";

    public bool Collected
    {
        get { return collected; }
    }

    protected override void Start()
    {
        base.Start();
        ResetToDefault();
    }

    protected virtual void ResetToDefault()
    {
        // Also runs from DestroyThis, so a pooled instance starts with a fresh timer and a visible
        // image.
        timeAlive = 0f;
        collected = false;

        if(image != null)
            image.enabled = true;

        nextFlashTime = 0f;
    }

    protected override void Update()
    {
        if (GameManager.Instance == null || GameManager.Instance.GameMode == null)
            return;

        if (GameManager.Instance.GameMode.LootMagnetTimeLeft > 0f)
        {
            Vector3 currentHeadPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position;
            // t is speed times deltaTime over the head offset's magnitude. If that value is the
            // distance, a 300-unit gap with a 15-unit step gives t = 0.05. Lerp clamps t at 1, so
            // a step larger than the gap lands on the head.
            transform.position = Vector3.Lerp(transform.position, currentHeadPosition, PublicVariables.LOOT_MAGNET_SPEED * Time.deltaTime / VectorNormalizer.SqrtGetMagnitudeXY(currentHeadPosition - transform.position));
        }

        // Without an image the timer never advances, so the pickup never expires.
        if (image == null)
            return;

        timeAlive += Time.deltaTime;

        if (timeAlive > lifespan)
            RemoveFromMap(DeadReason.OutOfTimeOnField);

        // Keep blinking for a while before despawn
        if (!collected && timeAlive >= lifespan - 2f && Time.time >= nextFlashTime)
        {
            // With a 7 s lifespan blinking starts at 5 s and toggles every flashDuration seconds.
            // nextFlashTime starting at 0 makes the first toggle immediate.
            image.enabled = !image.enabled ? true : false;
            
            // Blinking on/off speed
            nextFlashTime = Time.time + flashDuration;
        }
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        if (!_head.Owner.IsMainSnake)
            return;

        if (!collected)
        {
            collected = true;

            PlayCollectedSound();
            OnPickUpBy(_head);
            // The effect appears at the pickup's position before the pickup leaves the map.
            ShowCollectedVFX();

            RemoveFromMap(DeadReason.Collected);
        }
    }

    public override void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
        {
            DestroyedEvent(this, _reason);
        }
        
        ResetToDefault();
        GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
    }

    protected virtual void PlayCollectedSound()
    {
        SoundsPlayer.Instance.PlaySound(soundToPlay);
    }

    protected virtual void ShowCollectedVFX()
    {
        // An empty name turns off the collected effect.
        if (string.IsNullOrEmpty(collectedVFXName))
            return;

        var vfxObj = GameManager.Instance.GamePool.GetPullable(collectedVFXName);
        vfxObj.SetActive(true);

        var destroyedObject = vfxObj.GetComponent<DestroyedObjectLootFieldComponent>();
        destroyedObject.ShowAtPosition(cachedTr.position);
    }
}
