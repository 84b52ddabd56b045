/*
 * Floating detail panel for one character. It shows the character's name, job, level, duplicate
 * progress and rarity-themed art, plus either an upgrade button or a resurrect button, depending
 * on whether the character is dead. Init stores the model and the caller's callbacks and forces a
 * first redraw. After that, Update polls every frame and redraws only when the dead/alive state
 * flips or the level or count changes. The button handlers pass the model to the stored callbacks.
 * The resurrect flow opens a death-ticket sub-panel, which is closed together with this panel.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterPanel: BasePanel
{
    /// <summary>
    /// Normal shows the upgrade controls; Dead shows the resurrect button.
    /// </summary>
    enum SelectCharacterViewState
    {
        Normal,
        Dead
    }

    /// <summary>
    /// Base sprite names that are paired with the character's rarity in
    /// ResourcesManager.GetRaritySprite.
    /// </summary>
    private const string ARROW_DOWN = "arrow_down";
    private const string ARROW_LEFT = "arrow_left";
    private const string ARROW_RIGHT = "arrow_right";
    private const string BG_SELECT = "bg_select";

    [SerializeField]
    private TextMeshProUGUI characterNameText;
    [SerializeField]
    private TextMeshProUGUI characterJobText;
    [SerializeField]
    private TextMeshProUGUI characterUpgradeText;
    [SerializeField]
    private FloatPanel floatPanel;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private RectTransform resurectButtonRectTransform;
    [SerializeField]
    private CharacterLevelView characterLevelView;

    [SerializeField]
    private Image backgroundImage;
    [SerializeField]
    private Image dowmBackgroundImage;
    [SerializeField]
    private Image dowmRightBackgroundImage;
    [SerializeField]
    private Image leftBroundImage;
    [SerializeField]
    private Image rightBackgroundImage;

    private CharacterModel characterModel;

    private SelectCharacterViewState currentState;
    private Callbacks.InventoryCharacterCardItemCallback onGetInfoCallBack;
    private Callbacks.InventoryCharacterCardItemCallback onSellCallBack;
    private Callbacks.InventoryCharacterCardItemCallback onUpgradeCallBack;
    private Callbacks.InventoryCharacterTicketCallback onUseDeathTicketCallBack;

    private SelectDeathTicketPanel selectDeathTicketPanel;

    private RectTransform rectToSelect;

    /// <summary>
    /// These hold the level and count from the last redraw. The -1 start differs from any level or
    /// count other than -1, so the first check after assignment counts as a change.
    /// </summary>
    private int prevLevel = -1;
    private int prevCount = -1;

    /// <summary>
    /// These three properties give code outside the panel read-only access to the objects behind
    /// its controls.
    /// </summary>
    public GameObject UpgradeButtonGo
    {
        get
        {
            return upgradeButton.gameObject;
        }
    }

    public GameObject ResurectButtonGo
    {
        get
        {
            return resurectButtonRectTransform.gameObject;
        }
    }

    public GameObject CharacterLevelView
    {
        get
        {
            return characterLevelView.gameObject;
        }
    }

    /// <summary>
    /// Replaces the model, the anchor rect and all four callbacks. The forced InvalidateState
    /// redraws at once, even when currentState already equals the new model's state and its level
    /// and count match the recorded ones.
    /// </summary>
    public void Init(CharacterModel _characterModel, RectTransform _rectToSelect, Callbacks.InventoryCharacterCardItemCallback _onGetInfoCallBack, Callbacks.InventoryCharacterCardItemCallback _onSellCallBack, Callbacks.InventoryCharacterCardItemCallback _onUpgradeCallBack, Callbacks.InventoryCharacterTicketCallback _onUseDeathTicketCallBack)
    {
        onGetInfoCallBack = _onGetInfoCallBack;
        onSellCallBack = _onSellCallBack;
        onUpgradeCallBack = _onUpgradeCallBack;
        onUseDeathTicketCallBack = _onUseDeathTicketCallBack;

        characterModel = _characterModel;
        rectToSelect = _rectToSelect;

        InvalidateState(true);
    }

    /// <summary>
    /// Closes the death-ticket sub-panel too, if one was opened, so it does not stay on screen
    /// after this panel is gone.
    /// </summary>
    public override void Close()
    {
        base.Close();
        if (selectDeathTicketPanel != null)
        {
            selectDeathTicketPanel.Close();
        }
    }

    /// <summary>
    /// Polling catches model changes made elsewhere, such as an upgrade or a resurrect, without any
    /// event wiring.
    /// </summary>
    private void Update()
    {
        InvalidateState();
    }

    /// <summary>
    /// A change in level or count forces a redraw even when the state stays the same. Example: an
    /// upgrade moves the level from 2 to 3; 2 != 3, so prevLevel becomes 3 and the Normal view
    /// redraws. Nothing happens while no model is set.
    /// </summary>
    private void InvalidateState(bool _force = false)
    {
        if (characterModel != null)
        {
            if (prevLevel != characterModel.Level || prevCount != characterModel.Count)
            {
                _force = true;
                prevLevel = characterModel.Level;
                prevCount = characterModel.Count;
            }
            
            if (characterModel.IsDead())
            { 
                SetCurrentState(SelectCharacterViewState.Dead, _force);
            }
            else
            {
                SetCurrentState(SelectCharacterViewState.Normal, _force);
            }
        }
    }

    private void SetCurrentState(SelectCharacterViewState _newCurrentState, bool _force = false)
    {
        // Redraws only when the state actually changes or a redraw is forced, which keeps the
        // per-frame polling cheap.
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }

    private void UpdateUI()
    {
        // Each branch turns off the other state's button, so exactly one of upgrade or resurrect
        // is shown, except at max level, where both are hidden.
        switch (currentState)
        {
            case SelectCharacterViewState.Normal:
            default:
                resurectButtonRectTransform.gameObject.SetActive(false);
                // Format index 2 is the newline, so the localized label sits above the price, e.g.
                // "Upgrade", then a line break, then "500".
                characterUpgradeText.text = string.Format("{0}{2}{1}", LocalizationProvider.GetString(StringKey.UPGRADE_BUTTON), characterModel.SettingsActorModel.UpgradePrice.ToString(), Environment.NewLine);
                upgradeButton.gameObject.SetActive(!characterModel.MaxLevelReached());
                // At max level the button is hidden and its grayscale and interactable state are
                // left as they were. Below max, both follow the same duplicate check.
                if (!characterModel.MaxLevelReached())
                {
                    UIMaterialController.SetGrayscaleMaterial(characterModel.HasRequiredDublicatesForUpdate(), upgradeButton.gameObject, false);
                    upgradeButton.interactable = characterModel.HasRequiredDublicatesForUpdate();
                }
                break;
            case SelectCharacterViewState.Dead:
                upgradeButton.gameObject.SetActive(false);
                resurectButtonRectTransform.gameObject.SetActive(true);
                break;
        }

        // Appends a TextMeshPro inline sprite tag after the name.
        characterNameText.text = string.Format("{0} {1}", characterModel.SettingsActorModel.GetName(), "<sprite=3>");
        characterNameText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);

        characterJobText.text = characterModel.SettingsActorModel.GetJobName();

        // The level is shown one higher than the stored value, so a stored 0 displays as 1.
        characterLevelView.Level = characterModel.Level + 1;
        characterLevelView.NeedDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
        characterLevelView.CurrentDublicates = characterModel.DublicatesCount();

        backgroundImage.sprite = ResourcesManager.GetRaritySprite(BG_SELECT, characterModel.SettingsActorModel.Rarity);
        dowmBackgroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_DOWN, characterModel.SettingsActorModel.Rarity);
        dowmRightBackgroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_DOWN, characterModel.SettingsActorModel.Rarity);
        leftBroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_LEFT, characterModel.SettingsActorModel.Rarity);
        rightBackgroundImage.sprite = ResourcesManager.GetRaritySprite(ARROW_RIGHT, characterModel.SettingsActorModel.Rarity);

        // Moves the floating panel again on every redraw. Forcing a canvas update applies the new
        // texts and sprites to the layout in the same frame.
        floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(rectToSelect));
        Canvas.ForceUpdateCanvases();
    }

    public void OnGetInfoClicked()
    {
        if (onGetInfoCallBack != null)
        {
            onGetInfoCallBack(characterModel);
        }
    }

    public void OnUpgadeButtonClick()
    {
        if (onUpgradeCallBack != null)
        {
            onUpgradeCallBack(characterModel);
        }
    }

    public void OnSellDublicatesButtonClick()
    {
        if (onSellCallBack != null)
        {
            onSellCallBack(characterModel);
        }
    }

    public void OnUseDeathTicketButtonClick()
    {
        // The sub-panel is kept so Close can close it. It is anchored to the resurrect button, and
        // its choice comes back through OnDeathButtonClick.
        selectDeathTicketPanel = ScreenController.Instance.Show<SelectDeathTicketPanel>(false);
        selectDeathTicketPanel.Init(characterModel, resurectButtonRectTransform, OnDeathButtonClick);
    }

    /// <summary>
    /// Forwards the sub-panel's videoReduce flag unchanged, together with this panel's model.
    /// </summary>
    private void OnDeathButtonClick(bool videoReduce)
    {
        if (onUseDeathTicketCallBack != null)
        {
            onUseDeathTicketCallBack(characterModel, videoReduce);
        }
    }

    #region Position in close up

    /// <summary>
    /// Changes only the anchor and position; the content is not redrawn.
    /// </summary>
    public void UpdatePanelPosition(RectTransform _rectToSelect)
    {
        rectToSelect = _rectToSelect;
        floatPanel.AttachToScreenPoint(ScreenController.Instance.GetRectInCanvas(rectToSelect));
    }

    #endregion
}
