/*
 * Places a finish portal that is always visible on the radar. The first time the main snake's head
 * enters it, it plays a sound and finishes the game with true.
 */
using UnityEngine;

public class FinishPortalActor : BaseFieldComponent, IMarkerHolder
{
    [SerializeField]
    private RadarMarker radarMarkerPrefab;

    private bool enterInPortal;

    [SerializeField]
    protected AudioClip soundToPlay;

    public Transform GetHolderTransform
    {
        get
        {
            // Lets the radar system follow this portal's transform.
            return cachedTr;
        }
    }

    protected override void Start() {

        base.Start();

        var radarSystem = RadarSystem.Instance;

        if(radarSystem != null)
            radarSystem.AddAlwaysVisiblePoint(Color.blue, this, radarMarkerPrefab);
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        if (!_head.Owner.IsMainSnake)
        {
            return;
        }

        // enterInPortal is never cleared, so the game is finished only once per portal.
        if (!enterInPortal)
        {
            enterInPortal = true;
            PlayCollectedSound();
            OnPickUpBy(_head);
        }
    }

    protected void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.FinishGame(true);
    }

    protected virtual void PlayCollectedSound()
    {
        SoundsPlayer.Instance.PlaySound(soundToPlay);
    }
}
