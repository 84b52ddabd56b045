/*
 * Acts as a reusable scroll-list cell for a character card, through IScrollRectElementModel. The
 * owning list calls InitElement once with a click callback. It then calls InvalidateModel each
 * time the cell is reused for a new model and position, and Hide to move it out of view. Awake
 * must run first, because Hide, InvalidateModel and the size properties all read the RectTransform
 * it caches.
 */
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class ActorCardItem : MonoBehaviour, IScrollRectElementModel<CharacterCardItemModel>
{
    /// <summary>
    /// Multiplier on the cell's own size. Hide moves the cell this many widths and heights toward
    /// negative x and y, so a 200x100 cell goes to (-6000, -3000).
    /// </summary>
    private const float HideOffset = 30;

    [SerializeField]
    private MaterilaKeySetter           actorView;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image highlightedBackground;

    private RectTransform               cachedRectTransform;
    private Callbacks.CharacterCardModelCallback    callback;

    private CharacterCardItemModel      actorCardItemModel;
    Vector3 cachedPosition = new Vector3(0, 0, 0);

    private void Awake()
    {
        cachedRectTransform = GetComponent<RectTransform>();
    }

    public void Hide()
    {
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;

        cachedRectTransform.localPosition = cachedPosition;
    }

    public void InvalidateModel(CharacterCardItemModel newModel, float _newXPosition, float _newYPosition)
    {
        actorCardItemModel = newModel;
        highlightedBackground.enabled = actorCardItemModel.isHighlighted;

        // Copies the body and head atlas textures, and their palette-swap atlases, from the
        // character's settings onto the view.
        actorView.SetNewTextures(
            actorCardItemModel.characterModel.SettingsActorModel.AnimationAtlasBody.texture,
            actorCardItemModel.characterModel.SettingsActorModel.AnimationAtlasHead.texture,
            actorCardItemModel.characterModel.SettingsActorModel.AtlasBodyPaletSwap.texture,
            actorCardItemModel.characterModel.SettingsActorModel.AtlasHeadPaletSwap.texture);

		cachedPosition.x = _newXPosition;
		cachedPosition.y = _newYPosition;

        cachedRectTransform.localPosition = cachedPosition;
		cachedRectTransform.localScale = Vector3.one;
        gameObject.SetActive(true);
    }

    public void InitElement(Callbacks.CharacterCardModelCallback callback)
    {
        this.callback = callback;
    }

    public void OnButtonClick()
    {
        // Clicks that arrive before InitElement or InvalidateModel have run are ignored.
        if (callback != null && actorCardItemModel != null)
            callback(actorCardItemModel);
    }

    public float Height { get { return cachedRectTransform.rect.height; } }
    public float Width { get { return cachedRectTransform.rect.width; } }
    public GameObject GameObject { get { return gameObject; } }
    public CharacterCardItemModel GetModel { get { return actorCardItemModel; } }
}
