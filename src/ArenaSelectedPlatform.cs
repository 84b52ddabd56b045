/*
 * Places a character on its arena platform and draws the platform's selection highlight, switching
 * the sprite and the character offset with screen orientation. Awake builds a per-platform
 * vertical sprite prefix and SetupRarity picks the sprite for the current orientation. The layout
 * override re-runs both steps whenever the orientation changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaSelectedPlatform : RectTransformLayout
{
    [SerializeField] private int platformID;

    [SerializeField] private Image selectionImage;

    [SerializeField] private Vector2 horizontalPositionOffset = Vector2.zero;
    [SerializeField] private Vector2 verticalPositionOffset = Vector2.zero;

    private ActorRarity currentRarity;

    const string SELECT_BACKGROUND_RARITY_PREFIX = "select_bg";

    private string verticalRarityPrefix;

    protected RectTransform characterRectTransform;

    protected override void Awake()
    {
        base.Awake();

        // For example platformID 0 gives "select_bg_1"; horizontal mode uses the shared
        // "select_bg" prefix instead.
        verticalRarityPrefix = string.Format( "{0}_{1}", SELECT_BACKGROUND_RARITY_PREFIX, platformID + 1 );
    }

    public void SetupCharacterRectTransform( RectTransform _characterRectTransform )
    {
        characterRectTransform = _characterRectTransform;
        // Applies the offset at once, so a character attached after the last orientation change is
        // still placed for the current layout.
        SetCharacterLayoutOffset( UIRoot.Instance.CurrentOrientation );
    }

    public void HideSelection()
    {
        selectionImage.enabled = false;
    }

    public void ShowSelection()
    {
        selectionImage.enabled = true;
    }

    public void SetupRarity( ActorRarity _rarity )
    {
        currentRarity = _rarity;

        selectionImage.sprite = ResourcesManager.GetRaritySprite( UIRoot.Instance.CurrentOrientation == Orientation.Horizontal ? SELECT_BACKGROUND_RARITY_PREFIX : verticalRarityPrefix, currentRarity );
    }

    protected override void SetupRectTransformLayoutModel( Orientation _newOrientation )
    {
        base.SetupRectTransformLayoutModel( _newOrientation );

        // Hides the highlight and re-resolves the sprite for the stored rarity so that it matches
        // the new orientation.
        HideSelection();
        SetupRarity( currentRarity );

        SetCharacterLayoutOffset( _newOrientation );
    }

    private void SetCharacterLayoutOffset( Orientation _newOrientation )
    {
        if ( characterRectTransform != null )
        {
            characterRectTransform.localPosition = ( _newOrientation == Orientation.Horizontal ) ? horizontalPositionOffset : verticalPositionOffset;
        }
    }
}
