/*
 * Lets the player roll a level's difficulty, objective and loot on three reels before choosing a
 * squad. Init must run before Start, which reads the level's stored roll data into levelRollModel,
 * labels the reels and shows the current values. A paid roll is recorded through InventoryManager,
 * and the Roll coroutine then spins the reels and stops each one on the model's value.
 * SetButtonsInteraction picks the button layout from whether the level has been rolled yet.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RollPanel : BasePanel
{   
    [SerializeField]
    private AudioClip roolSound;
    [SerializeField]
    private AudioClip roolStop;
    
    [SerializeField]
    private TextMeshProUGUI reRollPriceText;

    [SerializeField]
    private RollElementView difficultyRollElementView;
    [SerializeField]
    private RollElementView modeRollElementView;
    [SerializeField]
    private RollElementView lootRollElementView;

    [SerializeField]
    private Button backButtonToMenu;
    [SerializeField]
    private Button firstRollButton;
    [SerializeField]
    private Button reRollButton;
    [SerializeField]
    private Button armRollButton;
    [SerializeField]
    private Animator armAnimation;
    [SerializeField]
    private Button startSelectSquadButton;
    [SerializeField]
    private GameObject debugButtons;
    [SerializeField]
    private Animator animator;

    /// <summary>
    /// Values the reels display and stop on; created in Start from the stored roll data and changed
    /// by the tutorial and update handlers.
    /// </summary>
    private LevelRollModel levelRollModel;
    private LevelSetup levelSetup;

    public GameObject DifficultyRollElementView { get { return this.difficultyRollElementView.gameObject; } }
    public GameObject ModeRollElementView { get { return this.modeRollElementView.gameObject; } }
    public GameObject LootRollElementView { get { return this.lootRollElementView.gameObject; } }

    public GameObject RerollButton { get { return this.reRollButton.gameObject; } }
    public GameObject SelectSquadButton { get { return this.startSelectSquadButton.gameObject; } }

    public void Init(LevelSetup _levelSetup)
    {
        levelSetup = _levelSetup;
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void Start()
    {
        debugButtons.SetActive(PublicVariables.ShowDebugButtons);
        PlayerDataRollLevelModel model = InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name);

        levelRollModel = new LevelRollModel(model.Difficulty, model.GameObjective, model.Loot);
        LocalizeElements();
        UpdateElements();
        SetButtonsInteraction(true);
    }

    private void LocalizeElements()
    {
        // Reel positions must equal the enum's integer values, because UpdateElements and Roll
        // select items with an (int) cast.
        difficultyRollElementView.GetItemElementByIndex(0).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Easy);
        difficultyRollElementView.GetItemElementByIndex(1).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Normal);
        difficultyRollElementView.GetItemElementByIndex(2).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Hard);
        difficultyRollElementView.GetItemElementByIndex(3).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Nightmare);

        modeRollElementView.GetItemElementByIndex(0).ItemName = LevelRollModel.GetModeName(GameObjective.Payday);
        modeRollElementView.GetItemElementByIndex(1).ItemName = LevelRollModel.GetModeName(GameObjective.Survival);
        modeRollElementView.GetItemElementByIndex(2).ItemName = LevelRollModel.GetModeName(GameObjective.Battle);
        modeRollElementView.GetItemElementByIndex(3).ItemName = LevelRollModel.GetModeName(GameObjective.Boss);

        // Loot reel positions follow the settings array order. Views missing an element at a
        // position are skipped, and items are later selected by GameLoot.id.
        for (int i = 0; i < SettingsProvider.Instance.RollLoot.RollLoots.Length; i++)
        {
            RollItemElementView itemElement = lootRollElementView.GetItemElementByIndex(i);
            if (itemElement != null)
                itemElement.ItemName = SettingsProvider.Instance.RollLoot.RollLoots[i].FullName;
        }
    }

    public void OnCloseButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    public void OnSelectSquadButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<SelectSquadPanel>(true).Init(levelSetup, levelRollModel);
    }

    public void OnRollButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // The call returns the price as Cash, compared with the player's cash by Cash's own <=
        // operator.
        Cash cash = InventoryManager.CanRollOnLevel(levelSetup.Name);

        if (cash <= PlayerData.Instance.DataModel.Cash)
        {
            // The roll is recorded and given levelRollModel before the animation starts; the reels
            // then only reveal the model's values.
            InventoryManager.RollOnLevel(levelSetup.Name, levelRollModel);
            StartCoroutine(Roll());
        }
        else
        {
            // The popup offers to open the shop or cancel; cancel does nothing.
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_COINS_TITLE),
                                                LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, cash),
                                                () =>
                                                {
                                                    ScreenController.Instance.Show<ShopPanel>(true);
                                                },
                                                LocalizationProvider.GetString(StringKey.GO_TO_SHOP),
                                                () => { },
                                                LocalizationProvider.GetString(StringKey.CANCEL));
        }
    }

    /// <summary>
    /// Buttons stay disabled for the whole spin. The reels start ROLL_START_DIFF_TIME apart and
    /// spin for a random time between START_ROLL_CHANGE_TIME and END_ROLL_CHANGE_TIME. They then
    /// stop in order, each StopRoll awaited before its sound loop is ended and the stop sound
    /// plays.
    /// </summary>
    private IEnumerator Roll(bool tutorialRoll = false)
    {
        armAnimation.SetTrigger("ArmPress"); 

        SetButtonsInteraction(false);

        int sourceId1 = SoundsPlayer.Instance.PlaySoundLoop(roolSound);
        difficultyRollElementView.StartRoll();
        yield return new WaitForSeconds(PublicVariables.ROLL_START_DIFF_TIME);

        int sourceId2 = SoundsPlayer.Instance.PlaySoundLoop(roolSound);
        modeRollElementView.StartRoll();
        yield return new WaitForSeconds(PublicVariables.ROLL_START_DIFF_TIME);

        int sourceId3 = SoundsPlayer.Instance.PlaySoundLoop(roolSound);
        lootRollElementView.StartRoll();

        yield return new WaitForSeconds(Random.Range(PublicVariables.START_ROLL_CHANGE_TIME, PublicVariables.END_ROLL_CHANGE_TIME));

        yield return difficultyRollElementView.StopRoll((int)levelRollModel.GameDifficult);

        SoundsPlayer.Instance.StopPlay(sourceId1);
        SoundsPlayer.Instance.PlaySound(roolStop);

        yield return modeRollElementView.StopRoll((int)levelRollModel.GameObjective);

        SoundsPlayer.Instance.StopPlay(sourceId2);
        SoundsPlayer.Instance.PlaySound(roolStop);

        yield return lootRollElementView.StopRoll(levelRollModel.GameLoot.id);

        SoundsPlayer.Instance.StopPlay(sourceId3);
        SoundsPlayer.Instance.PlaySound(roolStop);
        // A Nightmare difficulty or a Boss objective adds a shake.
        if ((levelRollModel.GameDifficult == GameDifficulty.Nightmare) || (levelRollModel.GameObjective == GameObjective.Boss))
        {
            animator.SetTrigger("Shake");
        }
        // Passing tutorialRoll forces the reroll layout even when the level has no recorded roll.
        SetButtonsInteraction(true, tutorialRoll);
    }

    /// <summary>
    /// Sets tutorial values and spins without the price check or RollOnLevel.
    /// </summary>
    public void StartTutorialRoll()
    {
        levelRollModel.SetTutorialLevel();
        StartCoroutine(Roll(true));
    }

    /// <summary>
    /// With no recorded roll (Count 0) and no tutorial, only the first-roll button shows and squad
    /// selection stays disabled and grey. Otherwise the reroll button shows its refreshed price,
    /// and both it and squad selection follow _state.
    /// </summary>
    private void SetButtonsInteraction(bool _state, bool tutorialRoll = false)
    {
        PlayerDataRollLevelModel rollLevelModel = InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name);
        if (!tutorialRoll && rollLevelModel.Count == 0)
        {
            firstRollButton.gameObject.SetActive(true);
            reRollButton.gameObject.SetActive(false);

            UIMaterialController.SetGrayscaleMaterial(_state, firstRollButton.gameObject, true);
            UIMaterialController.SetGrayscaleMaterial(false, startSelectSquadButton.gameObject, true);

            firstRollButton.interactable = _state;
            startSelectSquadButton.interactable = false;
        }
        else
        {
            firstRollButton.gameObject.SetActive(false);

            reRollPriceText.text = InventoryManager.GetRollPrice(levelSetup.Name).ToString();
            reRollButton.gameObject.SetActive(true);

            reRollButton.interactable = _state;
            startSelectSquadButton.interactable = _state;
            // A null material restores the default look; the grayscale material marks the button
            // as disabled.
            reRollButton.image.material = _state ? null : UIMaterialController.GrayscaleMaterial;
            UIMaterialController.SetGrayscaleMaterial(_state, startSelectSquadButton.gameObject, true);
        }

        armRollButton.interactable = _state;
        backButtonToMenu.interactable = _state;
    }

    /// <summary>
    /// Each handler changes one model value and then redraws all three reels.
    /// </summary>
    public void OnUpdateDifficulty()
    {
        levelRollModel.AddDifficulty();
        UpdateElements();
    }

    public void OnUpdateObjective()
    {
        levelRollModel.AddObjective();
        UpdateElements();
    }

    public void OnUpdateLoot()
    {
        levelRollModel.GetRandomLoot();
        UpdateElements();
    }

    private void UpdateElements()
    {
        PlayerDataRollLevelModel rollLevelModel = InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name);
        // Once the level has been rolled at least once, each reel view is told to block changes.
        bool blockChange = rollLevelModel.Count > 0;

        difficultyRollElementView.SetCurrentElementId((int)levelRollModel.GameDifficult, blockChange);
        modeRollElementView.SetCurrentElementId((int)levelRollModel.GameObjective,  blockChange);
        lootRollElementView.SetCurrentElementId(levelRollModel.GameLoot.id, blockChange);
    }
}
