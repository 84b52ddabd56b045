/*
 * Base for pooled mesh-rendered pickups. Its lifecycle matches the image loot base: magnet pull
 * toward the head, a lifespan with blinking in the last two seconds, one-time pickup by the main
 * snake, then an event, a reset and a return to the pool. Each frame it also refreshes the image
 * settings passed to UpdateImagePosition.
 */
using UnityEngine;

public abstract class MeshLootFieldComponent : BaseMeshFieldComponent
{
    [SerializeField]
    protected AudioClip soundToPlay;

    private float timeAlive;
    public int amount;
    /// <summary>
    /// Private, so subclasses can read it only through Collected. It blocks repeat pickups and
    /// stops blinking.
    /// </summary>
    private bool collected;
    private float nextFlashTime;

    private MeshRenderer meshRenderer;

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

    protected override void Awake()
    {
        base.Awake();

        // The renderer is cached once, so blinking and resets toggle the same component for the
        // object's whole pooled life.
        meshRenderer = GetComponent<MeshRenderer>();
    }

    protected override void Start()
    {
        base.Start();
        ResetToDefault();
    }

    /// <summary>
    /// Runs on Start and on every DestroyThis, so a reused instance comes back visible with its
    /// timer at zero.
    /// </summary>
    private void ResetToDefault()
    {
        timeAlive = 0f;
        collected = false;

        if(meshRenderer != null)
            meshRenderer.enabled = true;

        nextFlashTime = 0f;
    }

    protected override void Update()
    {
        // Unlike the image base, this reads GameManager.Instance and its GameMode with no null
        // check.
        if (GameManager.Instance.GameMode.LootMagnetTimeLeft > 0f)
        {
            Vector3 currentHeadPosition = GameManager.Instance.GameMode.MainSnake.HeadActor.Transform.position;
            // Each frame the item moves about LOOT_MAGNET_SPEED times deltaTime toward the head,
            // with Lerp clamping t at 1.
            transform.position = Vector3.Lerp(transform.position, currentHeadPosition, PublicVariables.LOOT_MAGNET_SPEED * Time.deltaTime / VectorNormalizer.SqrtGetMagnitudeXY(currentHeadPosition - transform.position));
        }

        if (meshRenderer == null)
            return;

        // imageId's components are rounded up, so (2.3, 0) stores z = 3 and w = 0 before
        // UpdateImagePosition.
        imageSettings.z = Mathf.Ceil(imageId.x);
        imageSettings.w = Mathf.Ceil(imageId.y);
        UpdateImagePosition(imageSettings);

        timeAlive += Time.deltaTime;

        // Expiry is checked only after the renderer check, so an object without a MeshRenderer
        // never expires.
        if (timeAlive > lifespan)
            RemoveFromMap(DeadReason.OutOfTimeOnField);

        // Keep blinking for a while before despawn
        if (!collected && timeAlive >= lifespan - 2f && Time.time >= nextFlashTime)
        {
            // Blinking starts two seconds before lifespan ends and toggles every flashDuration
            // seconds.
            meshRenderer.enabled = !meshRenderer.enabled ? true : false;
            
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
            // Here the effect is shown before OnPickUpBy runs, the opposite order to the image
            // base.
            ShowCollectedVFX();
            OnPickUpBy(_head);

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
        // Pooled under its object name, which has to match the key used to fetch it.
        GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
    }

    protected virtual void PlayCollectedSound()
    {
        SoundsPlayer.Instance.PlaySound(soundToPlay);
    }

    protected virtual void ShowCollectedVFX()
    {
        if (string.IsNullOrEmpty(collectedVFXName))
            return;

        var vfxObj = GameManager.Instance.GamePool.GetPullable(collectedVFXName);
        vfxObj.SetActive(true);

        var destroyedObject = vfxObj.GetComponent<DestroyedObjectLootFieldComponent>();
        destroyedObject.ShowAtPosition(this.cachedTr.position);
    }
}
