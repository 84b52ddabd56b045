/*
 * A pooled list element for squad bonuses that the scroll recycler moves and refills. Hide parks
 * it far off-screen instead of deactivating it. InvalidateModel stores a new model, places and
 * activates the element, and redraws the texts, colours and rarity background. A click forwards
 * the current model to the callback set by InitElement.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SquadBonusMatcElement : MonoBehaviour, IScrollRectElementModel<SquadBonusMatchModel>
{
    private const string BG_SQUAD_PREFIX = "bg_squad";

    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private Image background;

    /// <summary>
    /// Hide moves the element this many of its own widths and heights to the negative side; a 200
    /// by 100 element goes to (-6000, -3000).
    /// </summary>
    private const float HideOffset = 30f;

    private RectTransform cachedRectTransform;
    private SquadBonusMatchModel squadBonusMatchModel;
    private Callbacks.SquadBonusMatchModelCallback squadBonusMatchModelCallback;

    private Vector3 cachedPosition = new Vector3(0, 0, 0);

    public float Height => cachedRectTransform.rect.height;
    public float Width => cachedRectTransform.rect.width;

    public GameObject GameObject => gameObject;

    public SquadBonusMatchModel GetModel => squadBonusMatchModel;

    private void Awake()
    {
        // Width, Height, Hide and InvalidateModel read this field, so they need Awake to have run.
        cachedRectTransform = GetComponent<RectTransform>();
    }

    public void Hide()
    {
        cachedPosition.x = -Width * HideOffset;
        cachedPosition.y = -Height * HideOffset;

        cachedRectTransform.localPosition = cachedPosition;
    }

    public void InvalidateModel(SquadBonusMatchModel _newModel, float _newXPosition, float _newYPosition)
    {
        squadBonusMatchModel = _newModel;

        cachedPosition.x = _newXPosition;
        cachedPosition.y = _newYPosition;

        cachedRectTransform.localPosition = cachedPosition;
        cachedRectTransform.localScale = Vector3.one;

        gameObject.SetActive(true);

        UpdateUI();
    }

    public void InitElement(Callbacks.SquadBonusMatchModelCallback _squadBonusMatchModelCallback)
    {
        squadBonusMatchModelCallback = _squadBonusMatchModelCallback;
    }

    public void UpdateUI()
    {
        // With no model the previous texts and sprite stay.
        if (squadBonusMatchModel != null)
        {
            nameText.text = squadBonusMatchModel.Name;
            descriptionText.text = squadBonusMatchModel.Description;

            nameText.color = ResourcesManager.GetRarityColor(squadBonusMatchModel.Rarity);
            descriptionText.color = ResourcesManager.GetRarityColor(squadBonusMatchModel.Rarity);

            background.sprite = ResourcesManager.GetRaritySprite(BG_SQUAD_PREFIX, squadBonusMatchModel.Rarity);
        }
    }

    public void OnSquadBonusMatchClicked()
    {
        // Clicks before InitElement or before the first model do nothing.
        if (squadBonusMatchModelCallback != null && squadBonusMatchModel != null)
        {
            squadBonusMatchModelCallback(squadBonusMatchModel);
        }
    }
}
