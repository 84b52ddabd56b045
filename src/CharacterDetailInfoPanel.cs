/*
 * Shows one character's detail screen. Init stores the character, builds three diff models
 * comparing the settings for levels 0 to 3, and forces a full UI build. Each frame, Update works
 * out from the model whether the character is Normal or Dead and rebuilds the UI only when that
 * changes; while the character is dead it also rewrites the countdown. The sell, resurrect and
 * upgrade handlers pass the work to InventoryManager or to a ticket panel, and each ends with a
 * forced refresh. Init must run first, because Update and UpdateUI do nothing while no character
 * is set.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class CharacterDetailInfoPanel : BasePanel
{
    /// <summary>
    /// Passed to ResourcesManager.GetRaritySprite together with the character's rarity to choose
    /// the detail background sprite.
    /// </summary>
    const string BG_DETAIL = "bg_actord_d";

    [SerializeField] Image firstBackground;
    [SerializeField] Image characterBackground;
    [SerializeField] Sprite firstBackgroundLandscape;
    [SerializeField] Sprite firstBackgroundPortrait;

    [SerializeField] TextMeshProUGUI characterNameText;
    [SerializeField] TextMeshProUGUI characterJobText;
    [SerializeField] TextMeshProUGUI characterBaseParamsText;
    [SerializeField] TextMeshProUGUI characterRarityText;
    [SerializeField] TextMeshProUGUI characterUpgradeText;
    [SerializeField] TextMeshProUGUI resurcetButtonText;
    [SerializeField] TextMeshProUGUI deathTimeText;

    [SerializeField] MaterilaKeySetter actorView;
    [SerializeField] CharacterLevelView levelItem;
    [SerializeField] Button upgradeButton;
    [SerializeField] RectTransform resurectButtonRectTransform;
    [SerializeField] GameObject normarItemState;
    [SerializeField] GameObject deadItemState;
    [SerializeField] BaseParamsView baseParamsView;

    [SerializeField] DetailInfoLevelBlockView level1Info;
    [SerializeField] DetailInfoLevelBlockView level2Info;
    [SerializeField] DetailInfoLevelBlockView level3Info;

    /// <summary>
    /// Set only by Init. Until then it is null, and Update and UpdateUI check for that and return
    /// early.
    /// </summary>
    private CharacterModel characterModel;
    /// <summary>
    /// Starts at Normal, the first enum value. Init therefore forces the refresh, because a live
    /// character would not change the state and no UI would be built.
    /// </summary>
    private CharacterState currentState;

    /// <summary>
    /// Each diff compares two consecutive levels: Level1 is 0→1, Level2 is 1→2 and Level3 is 2→3.
    /// They are built once in Init and reused on every refresh.
    /// </summary>
    private ActorDiffModel actorDiffModelLevel1;
    private ActorDiffModel actorDiffModelLevel2;
    private ActorDiffModel actorDiffModelLevel3;

    public GameObject UpgradeButtonGO { get { return upgradeButton.gameObject; } }
    public GameObject JobGO { get { return baseParamsView.GetInfoBaseGOById(0); } }
    public GameObject RarityGO { get { return characterRarityText.gameObject; } }
    public GameObject StatLevel1GO { get { return level1Info.gameObject; } }

    enum CharacterState
    {
        Normal,
        Dead
    }

    /// <summary>
    /// Builds the diff models before InvalidateState, because UpdateUI hands them to the level
    /// blocks. Returns this so the call can be chained after the panel is shown.
    /// </summary>
    public CharacterDetailInfoPanel Init(CharacterModel _characterModel)
    {
        characterModel = _characterModel;
        characterBaseParamsText.text = LocalizationProvider.GetString(StringKey.DETAIL_INFO_BASE_PARAMS);
        SetupActorDiffModels();
        InvalidateState(true);
        return this;
    }

    private void SetupActorDiffModels()
    {
        // Looks up the settings for levels 0 to 3 of the same character ID. Each middle level is
        // used twice, once as the "to" side and once as the "from" side.
        ActorModel level0ActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 0);
        ActorModel level1ActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 1);
        ActorModel level2ActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 2);
        ActorModel level3ActorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, 3);

        actorDiffModelLevel1 = new ActorDiffModel(level0ActorModel, level1ActorModel);
        actorDiffModelLevel2 = new ActorDiffModel(level1ActorModel, level2ActorModel);
        actorDiffModelLevel3 = new ActorDiffModel(level2ActorModel, level3ActorModel);
    }

    /// <summary>
    /// Maps IsDead to a state. With _force true the UI is rebuilt even if the state stays the same.
    /// </summary>
    private void InvalidateState(bool _force = false)
    {
        if (characterModel.IsDead()) SetCurrentState(CharacterState.Dead, _force);
        else SetCurrentState(CharacterState.Normal, _force);
    }

    private void SetCurrentState(CharacterState _newCurrentState, bool _force = false)
    {
        // Without _force, UpdateUI runs only on a Normal↔Dead change, so calling this every frame
        // costs little.
        if (currentState != _newCurrentState || _force)
        {
            currentState = _newCurrentState;
            UpdateUI();
        }
    }

    /// <summary>
    /// Polls every frame, so a change to IsDead made elsewhere shows up within one frame without
    /// any event.
    /// </summary>
    void Update()
    {
        if (characterModel == null)
            return;

        InvalidateState();

        // UpdateUI writes the countdown only when the state changes, so this per-frame write keeps
        // it ticking while the panel stays in the Dead state.
        if (currentState == CharacterState.Dead)
            deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterModel.SecondsToResurect());
    }

    private void ActivateNormalModelState()
    {
        normarItemState.SetActive(true);
        deadItemState.SetActive(false);
    }

    private void ActivateDeathModelState()
    {
        normarItemState.SetActive(false);
        deadItemState.SetActive(true);
    }

    private void UpdateUI()
    {
        if (characterModel == null)
            return;

        actorView.SetNewTextures(characterModel.SettingsActorModel);
        characterNameText.text = characterModel.SettingsActorModel.GetName();
        characterNameText.color = ResourcesManager.GetRarityColor(characterModel.SettingsActorModel.Rarity);
        characterBackground.sprite = ResourcesManager.GetRaritySprite(BG_DETAIL, characterModel.SettingsActorModel.Rarity);
        characterRarityText.text = ActorModel.GetRarityText(characterModel.SettingsActorModel.Rarity);
        // The model level is zero-based and shown one-based: a model Level of 0 displays as 1.
        levelItem.Level = characterModel.Level + 1;
        levelItem.NeedDublicates = characterModel.SettingsActorModel.DuplicatesAmountRequired;
        levelItem.CurrentDublicates = characterModel.DublicatesCount();

        characterJobText.text = characterModel.SettingsActorModel.GetJobName();

        baseParamsView.Init(characterModel);

        // The second argument is true while the character is below that block's level. For
        // example, at Level 1, block 1 gets false and blocks 2 and 3 get true.
        level1Info.Init(1, characterModel.Level < 1, actorDiffModelLevel1);
        level2Info.Init(2, characterModel.Level < 2, actorDiffModelLevel2);
        level3Info.Init(3, characterModel.Level < 3, actorDiffModelLevel3);

        switch (currentState)
        {
            case CharacterState.Normal:
                ActivateNormalModelState();
                // The label is the localized upgrade title and the price, on separate lines.
                characterUpgradeText.text = $"{LocalizationProvider.GetString(StringKey.UPGRADE_BUTTON)}{Environment.NewLine}{characterModel.SettingsActorModel.UpgradePrice.ToString()}";
                // At max level the button is hidden and its material and interactable state are
                // left untouched. Otherwise both follow HasRequiredDublicatesForUpdate.
                upgradeButton.gameObject.SetActive(!characterModel.MaxLevelReached());

                if (!characterModel.MaxLevelReached())
                {
                    UIMaterialController.SetGrayscaleMaterial(characterModel.HasRequiredDublicatesForUpdate(), upgradeButton.gameObject, false);
                    upgradeButton.interactable = characterModel.HasRequiredDublicatesForUpdate();
                }
                break;
            case CharacterState.Dead:
                ActivateDeathModelState();
                // Fills the countdown at once on entering Dead, so it is not empty until the next
                // Update.
                deathTimeText.text = TimeUtil.StringTimeFromHourMinSeconds(characterModel.SecondsToResurect());
                break;
        }
    }

    public void OnSellButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // After the sell flow, its callback forces a rebuild from whatever the model now holds.
        InventoryManager.SellCharacterProcess(characterModel, () =>
        {
            InvalidateState(true);
        });
    }

    public void OnResurectButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Opens the death-ticket panel without replacing this one. The bool overload below is
        // passed as its callback, along with the button's rect.
        ScreenController.Instance.Show<SelectDeathTicketPanel>(false)
            .Init(characterModel, resurectButtonRectTransform, new Callbacks.ReduceCallback(OnResurectButtonClick));
    }

    /// <summary>
    /// Called back by the ticket panel. It hands the videoReduce flag to the restore, then forces a
    /// rebuild so the panel can leave the Dead layout.
    /// </summary>
    void OnResurectButtonClick(bool videoReduce)
    {
        InventoryManager.RestoreDeathCharacter(characterModel, videoReduce);
        InvalidateState(true);
    }

    public void OnUpgradeClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        Callbacks.EmptyCallback callback = () =>
        {
            InvalidateState(true);
        };

        // The upgrade flow takes the character ID, not the model. Its callback forces a rebuild so
        // the level, duplicates and upgrade button reflect the result.
        InventoryManager.CharacterUpgadeFlow(characterModel.ID, callback);
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);

        // Any orientation other than Landscape gets the portrait sprite.
        if (_newOrientatio == Orientation.Landscape)
            firstBackground.sprite = firstBackgroundLandscape;
        else
            firstBackground.sprite = firstBackgroundPortrait;
    }

    public void OnBackButton()
    {
        Close();
        SoundsPlayer.Instance.OnButtonClick();

    }

    public override void OnLocalizationUpdated()
    {
        // The resurrect label is set here, on localization updates, and not in UpdateUI.
        resurcetButtonText.text = LocalizationProvider.GetString(StringKey.RESURRECT);
        base.OnLocalizationUpdated();
    }
}
