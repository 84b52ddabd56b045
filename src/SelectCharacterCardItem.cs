/*
 * A card for one character slot that shows an empty slot, a living character with level and
 * duplicate progress, or a dead character with a resurrection countdown. The state comes from the
 * model. InvalidateModel binds a model and forces a redraw, and Update rechecks the state every
 * frame, redrawing only when it changes. Inside a scroll list, InvalidateModel positions the card
 * and Hide moves it far off screen; otherwise its position is left alone. Button handlers pass the
 * slot index or the model to callbacks given through InitElement.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class SelectCharacterCardItem : MonoBehaviour, IScrollRectElementModel<CharacterCardItemModel>
{
    public enum SelectCharacterCardItemState
    {
        Empty, Normal, Dead
    }

    private const string CHARACTER_BG_RARITY = "character_bg";
    private const string CHARACTER_BG_HIGHLIGHTED_RARITY = "character_bg_highlighted";
    
    /// <summary>
    /// Multiplier on the card's own size that gives the off-screen position used by Hide.
    /// </summary>
    private const float HideOffset = 30;
    
    /// <summary>
    /// The value OnClickSlotButton reports to the slot callback.
    /// </summary>
    [SerializeField] private int slotIndex;

    [SerializeField] private TextMeshProUGUI characterNameText;
    [SerializeField] private TextMeshProUGUI characterJobText;
    [SerializeField] private TextMeshProUGUI deathTimeText;
    [SerializeField] private MaterilaKeySetter actorView;
    [SerializeField] private CharacterLevelView characterLevelView;
    [SerializeField] private Image backgroundImage;
    [SerializeField] private RectTransform resurectButtonRectTransform;
    [SerializeField] private Image isSelectedInOtherBattleImage;
    [SerializeField] private GameObject emptyItemState;
    [SerializeField] private GameObject fillItemState;
    [SerializeField] private GameObject normarItemState;
    [SerializeField] private GameObject deadItemState;
    [SerializeField] private Sprite emptySlotSprite;

    [SerializeField] private RectTransform cachedRectTransform;
    
    /// <summary>
    /// When false, Hide and InvalidateModel leave the card's position and scale untouched.
    /// </summary>
    [SerializeField] private bool IsScrollElelment = true;
   private Vector3 cachedPosition = new Vector3(0f, 0f, 0f);
    private Callbacks.SelectedSlotIndex slotIndexCallback;
    private Callbacks.InventoryCharacterTicketCallback onUseDeathTicketCallBack;
    private Callbacks.CharacterCardModelCallback onSelectCharacterCallback;

    private CharacterCardItemModel characterCardItemModel;

    private SelectCharacterCardItemState currentState = SelectCharacterCardItemState.Empty;

    private void Awake()
    {
        // Replaces any serialized reference with the card's own RectTransform.
        cachedRectTransform = GetComponent<RectTransform>();
    }

    public void Hide()
    {
        if (IsScrollElelment)
        {
            // For example, a 200 by 300 card is moved to (-6000, -9000).
            cachedPosition.x = -Width * HideOffset;
            cachedPosition.y = -Height * HideOffset;
            cachedRectTransform.localPosition = cachedPosition;
        }
    }

    public void InvalidateModel(CharacterCardItemModel _newModel, float _newXPosition, float _newYPosition)
    {
        characterCardItemModel = _newModel;

        if (IsScrollElelment)
        {
              cachedPosition.x = _newXPosition;
              cachedPosition.y = _newYPosition;
              cachedRectTransform.localPosition = cachedPosition;
            // A reused card is always shown at scale 1.
            cachedRectTransform.localScale = Vector3.one;
        }

       gameObject.SetActive(true);
        // Forced so that a reused card redraws for its new model even when the state stays the
        // same, such as Normal to Normal with a different character.
        InvalidateState(true);
    }

    private void Update()
    {
        // Picks up deaths and resurrections that happen while the card is on screen.
        InvalidateState();
        if (currentState == SelectCharacterCardItemState.Dead)
        {
            // The countdown text is refreshed every frame, but only while the character is dead.
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterCardItemModel.characterModel.SecondsToResurect());
        }
    }

    private void ActivateEmptySlotState()
    {
        fillItemState.SetActive(false);
        emptyItemState.SetActive(true);
        if (isSelectedInOtherBattleImage != null)
        {
            isSelectedInOtherBattleImage.gameObject.SetActive(false);
        }
    }

    private void ActivateNormalModelState()
    {
        fillItemState.SetActive(true);
        emptyItemState.SetActive(false);
        
        normarItemState.SetActive(true);
        deadItemState.SetActive(false);
    }

    private void ActivateDeathModelState()
    { 
        fillItemState.SetActive(true);
        emptyItemState.SetActive(false);
        
        normarItemState.SetActive(false);
        deadItemState.SetActive(true);
    }

    private void UpdateRarity()
    {
        if (backgroundImage != null)
        {
            switch (currentState)
            {
                case SelectCharacterCardItemState.Empty:
                    backgroundImage.sprite = emptySlotSprite;
                    break;
                case SelectCharacterCardItemState.Normal:
                case SelectCharacterCardItemState.Dead:
                default:
                    // Highlighted models use the highlighted background family, and the sprite is
                    // looked up from that prefix and the character's rarity.
                    string rarityPrefix = characterCardItemModel.isHighlighted ? CHARACTER_BG_HIGHLIGHTED_RARITY : CHARACTER_BG_RARITY;
                    backgroundImage.sprite =  ResourcesManager.GetRaritySprite(rarityPrefix, characterCardItemModel.characterModel.SettingsActorModel.Rarity);
                    break;
            }
        }
    }

    /// <summary>
    /// The select callback is optional; each handler skips any callback that is null.
    /// </summary>
    public void InitElement(Callbacks.SelectedSlotIndex _slotIndexCallback, Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack, Callbacks.CharacterCardModelCallback _onSelectCharacterCallback = null)
    {
        slotIndexCallback = _slotIndexCallback;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;
        onSelectCharacterCallback = _onSelectCharacterCallback;
    }


    public float Height => cachedRectTransform.rect.height;

    public float Width => cachedRectTransform.rect.width;

    public GameObject GameObject => gameObject;

    public void OnClickSlotButton()
    {
        if (slotIndexCallback != null)
        {
            slotIndexCallback.Invoke(slotIndex);
        }
    }

    public void OnResurectButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Passes the private bool overload below to the ticket panel as its callback.
        ScreenController.Instance.Show<SelectDeathTicketPanel>(false).Init(characterCardItemModel.characterModel, resurectButtonRectTransform, OnResurectButtonClick);
    }

    private void OnResurectButtonClick(bool videoReduce)
    {
        if (onUseDeathTicketCallBack != null)
        {
            // videoReduce comes from the ticket panel and is passed on unchanged; the card redraws
            // afterwards.
            onUseDeathTicketCallBack.Invoke(characterCardItemModel.characterModel, videoReduce);
        }
        UpdateUI();
    }

    public void OnSelectCardClick()
    {
        if (onSelectCharacterCallback != null)
        {
            onSelectCharacterCallback.Invoke(characterCardItemModel);
        }
    }

    private void InvalidateState(bool _force = false)
    {
        // A null model means an empty slot; otherwise the character's death state decides between
        // Dead and Normal.
        if (characterCardItemModel == null)
        {
            SetCurrentState(SelectCharacterCardItemState.Empty, _force);
        }
        else if (characterCardItemModel.characterModel.IsDead())
        {
            SetCurrentState(SelectCharacterCardItemState.Dead, _force);
        }
        else
        {
            SetCurrentState(SelectCharacterCardItemState.Normal,_force);
        }
    }

    private void SetCurrentState(SelectCharacterCardItemState _newCurrentState, bool _force = false)
    {
        // Without _force, repeated calls with the same state do nothing, so the per-frame Update
        // only redraws on a change.
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }

    public void UpdateUI()
    {
        switch (currentState)
        {
            case SelectCharacterCardItemState.Empty:
                ActivateEmptySlotState();
                UpdateRarity();
                break;
            case SelectCharacterCardItemState.Normal:
                ActivateNormalModelState();
                UpdateCommonUIState();
                // The level shown is one higher than the model's value, so level 0 displays as 1.
                // It is set before the duplicate values because CharacterLevelView reads the level
                // when they are assigned.
                characterLevelView.Level = characterCardItemModel.characterModel.Level + 1;
                characterLevelView.NeedDublicates = characterCardItemModel.characterModel.SettingsActorModel.DuplicatesAmountRequired;
                characterLevelView.CurrentDublicates = characterCardItemModel.characterModel.DublicatesCount();
                break;
            case SelectCharacterCardItemState.Dead:
                // Dead cards do not refresh the level and duplicate views.
                ActivateDeathModelState();
                UpdateCommonUIState();
                break;
        }
    }

    private void UpdateCommonUIState()
    {
        UpdateRarity();
        characterNameText.text = characterCardItemModel.characterModel.SettingsActorModel.GetName();
        characterNameText.color = ResourcesManager.GetRarityColor(characterCardItemModel.characterModel.SettingsActorModel.Rarity);
        characterJobText.text = characterCardItemModel.characterModel.SettingsActorModel.GetJobName();
        actorView.SetNewTextures(characterCardItemModel.characterModel.SettingsActorModel);
        // The other-battle marker is always hidden here.
        if (isSelectedInOtherBattleImage != null)
        {
            isSelectedInOtherBattleImage.gameObject.SetActive(false);
        }
    }

    public CharacterCardItemModel GetModel => characterCardItemModel;

    public void OnShowInfoButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // The card redraws when the detail panel closes.
        ScreenController.Instance.Show<CharacterDetailInfoPanel>(false).Init(characterCardItemModel.characterModel).AddCloseActions(UpdateUI);
    }
}
