/*
 * Squad setup screen shown before a match. It manages a fixed set of character slots, a squad
 * bonus selector and a start button. Init wires the slots, drops characters that are used
 * elsewhere from the remembered squad, and restores the last squad and bonus. Each member change
 * goes through ActorSelectPanel, recomputes the compatible bonuses and stores the selection as the
 * last one used. OnGoToBattle checks the squad, builds the game-mode settings, saves, starts the
 * scene load, and then sends statistics and analytics events. A tutorial path builds its settings
 * directly and skips both the checks and the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectSquadPanel : BasePanel
{
    /// <summary>
    /// Character1 to Character4 read indices 0 to 3, so at least four slots must be assigned.
    /// </summary>
    [SerializeField]
    private SelectCharacterCardItem[] selectCharacterCardItem;

    [SerializeField]
    private Button startGameButton;

    [SerializeField]
    private SelectSquadBonusElement selectSquadBonusElement;

    [SerializeField]
    private GridLayoutGroup characterGrid;

    /// <summary>
    /// Indexed by slot and may hold null entries; readers in this class skip them.
    /// </summary>
    private List<CharacterModel> selectedCharacters = new List<CharacterModel>();

    private List<SquadBonusMatchModel> matchedSquadBonus;
    /// <summary>
    /// Set only by FindSelectedSquadBonusMatchByID, either to one of matchedSquadBonus or to null.
    /// </summary>
    private SquadBonusMatchModel selectedSuqadBonus;
    private LevelSetup levelSetup;
    private LevelRollModel levelRollModel;

    public GameObject Character1
    {
        get
        {
            return selectCharacterCardItem[0].gameObject;
        }
    }

    public GameObject Character2
    {
        get
        {
            return selectCharacterCardItem[1].gameObject;
        }
    }

    public GameObject Character3
    {
        get
        {
            return selectCharacterCardItem[2].gameObject;
        }
    }

    public GameObject Character4
    {
        get
        {
            return selectCharacterCardItem[3].gameObject;
        }
    }

    public SelectSquadBonusElement SelectSquadBonus
    {
        get
        {
            return selectSquadBonusElement;
        }
    }

    public GameObject StartGameButtonGO
    {
        get
        {
            return startGameButton.gameObject;
        }
    }

    private void Update()
    {
        // The start button's grayscale is re-evaluated every frame, so it follows deaths and
        // resurrections without extra calls.
        bool canStartBattle = CheckCanStartBattle();
        UIMaterialController.SetGrayscaleMaterial(canStartBattle, startGameButton.gameObject, true);
    }

    public void OnBackButton()
    {
        Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    public void Init(LevelSetup _levelSetup, LevelRollModel _levelRollModel)
    {
        levelSetup = _levelSetup;
        levelRollModel = _levelRollModel;

        // Each slot reports its index back through OnChangeSquadMember and forwards death-ticket
        // use to OnUseDeathTicket.
        for (int i = 0; i < selectCharacterCardItem.Length; i++)
        {
            SelectCharacterCardItem item = selectCharacterCardItem[i];
            item.InitElement(OnChangeSquadMember, OnUseDeathTicket);
        }

        // Characters already used elsewhere are removed before the last selection is read, so the
        // restored squad cannot include them.
        InventoryManager.RemoveActorsFromLastSelectedCharacter(PlayerData.Instance.DataModel.ESports.GetUsedCharacters());

        List<CharacterModel> lastSelectedCharacters = InventoryManager.GetLastSelectedCharacters();
        string lastSelectedSquadBonusMatchId = InventoryManager.GetLastSelectedSquadBonusMatchId();

        SetModels(lastSelectedCharacters, lastSelectedSquadBonusMatchId);
    }

    public void OnGoToBattle()
    {
        SoundsPlayer.Instance.OnButtonClick();
        List<CharacterModel> listOfselectedCharacters = GetSelectedListCharacters(selectedCharacters);
        // The size check comes first and reports the minimum count. Once it passes,
        // CheckCanStartBattle counts the same non-null entries, so its failure below can only mean
        // a dead member.
        if (listOfselectedCharacters.Count < PublicVariables.MIN_ACTORS_GO_BATTLE_COUNT)
        {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.SQUAD_FAIL_CONFIRM_TITLE), LocalizationProvider.GetString(StringKey.SQUADIES_MIN_ACTOR, new object[] { PublicVariables.MIN_ACTORS_GO_BATTLE_COUNT }));
            return;
        }

        if (!CheckCanStartBattle())
        {
            MainController.ShowConfirmPopup(StringKey.SQUAD_FAIL_CONFIRM_TITLE, StringKey.SQUADIES_DEAD);
            return;
        }
        List<ActorModel> battleActorModel = InventoryManager.GetActorModels(listOfselectedCharacters);

        // The difficulty is looked up by the enum value's name. If it or the objective setup is
        // missing, the method logs and returns before anything is saved or loaded.
        DifficultySetup difficultySetup = SettingsProvider.Instance.Difficulties.GetByName(levelRollModel.GameDifficult.ToString());
        if (difficultySetup == null)
        {
            Logger.LogError("no difficuty setup");
            return;
        }

        GameObjectiveSetup gameObjectiveSetup = SettingsProvider.Instance.GameObjectivesCollection.GameObjectives.Find((setup) => { return setup.Type == levelRollModel.GameObjective; });
        if (gameObjectiveSetup == null)
        {
            Logger.LogError("no gameObjectiveSetup");
            return;
        }
        // Loot is recalculated from the resolved difficulty and objective before the settings
        // object is built from the roll model.
        levelRollModel.RecalculateRollLoot(difficultySetup, gameObjectiveSetup);

        // The settings are stored on MainController and the squad is saved before loading begins.
        MainController.Instance.gameModeSettings = new SimpleGameModeSetting(difficultySetup, battleActorModel, selectedSuqadBonus, levelSetup, levelRollModel);
        InventoryManager.StoreSelectedSquaddies(battleActorModel);
        InventoryManager.SaveAll();
        // StartCoroutine runs StartLoadingBattle up to its first yield right away, so the battle
        // panel shows and the load starts before the events below are sent.
        StartCoroutine(StartLoadingBattle("GameScene"));




        //start round statistic
        EventsSystem.ProccessEvent(
            new RoundStartStatisticEvent() { 
                difficulty = levelRollModel.GameDifficult, 
                eventType = SystemEventType.Global, 
                lootModelId = levelRollModel.GameLoot.id, 
                objective = levelRollModel.GameObjective,
                startBonues = selectedSuqadBonus
            });

        //GA
        string eventName = "game_session_start";
        // TimeInMenu is truncated to an int. SquadBonus falls back to "none" when no bonus is
        // selected. Reroll is the count of roll data stored for this level.
        Dictionary<string, object> eventParameters = new Dictionary<string, object>()
        {
            {"TimeInMenu", (int)MainController.Instance.TimeInMenu},
            {"Difficulty", levelRollModel.GameDifficult.ToString()},
            {"Location", levelSetup.Name},
            {"GameMode", levelRollModel.GameObjective.ToString()},
            {"LootQuality", levelRollModel.GameLoot.name},
            {"Reroll", InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name).Count },
            {"SquadBonus", selectedSuqadBonus != null ? selectedSuqadBonus.ID : "none"},
            {"SquadPower", SquadCalc.CalculateActorsPower(battleActorModel, selectedSuqadBonus)}
        };
        // Posting does not block the start. Both callbacks only log the result.
        PlayfabWrapper.PostCustomEvent(eventName,
            eventParameters,
        (PlayFab.ClientModels.WriteEventResponse data) =>
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        },
       (PlayFab.PlayFabError error) =>
       {
           Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);

       });

        MainController.Instance.GameLevelStarted();
    }

    /// <summary>
    /// BattleSceneIsLoading stays true from the moment the load starts until the awaited load
    /// finishes.
    /// </summary>
    IEnumerator StartLoadingBattle(string sceneName)
    {
        ScreenController.Instance.Show<BattlePanel>(true);
        SceneLoader.BattleSceneIsLoading = true;
        yield return SceneLoader.LoadSceneAsync(sceneName, LoadSceneMode.Single);
        SceneLoader.BattleSceneIsLoading = false;
    }

    /// <summary>
    /// The tutorial path does no size, death or settings-lookup checks and sends no events. It uses
    /// the tutorial level, a difficulty built in place and a fixed Battle objective on Easy.
    /// </summary>
    public void StartTutorialBattle()
    {
        List<CharacterModel> listOfselectedCharacters = GetSelectedListCharacters(selectedCharacters);
        List<ActorModel> battleActorModel = InventoryManager.GetActorModels(listOfselectedCharacters);

        levelSetup = MainController.Instance.TutorialLevelSetup;

        DifficultySetup difficultySetup = new DifficultySetup()
        {
            Name = "Tutorial",
            LevelAICount = 0,
            MapSize = new Vector2(1, 1),
            GameObjectiveHorde = new Vector2(2, 2)
        };
        levelRollModel = new LevelRollModel() { difficultySettings = difficultySetup, GameObjective = GameObjective.Battle, GameDifficult = GameDifficulty.Easy };
        levelRollModel.difficultySettings = difficultySetup;

        MainController.Instance.gameModeSettings = new SimpleGameModeSetting(difficultySetup, battleActorModel, selectedSuqadBonus, levelSetup, levelRollModel);
        InventoryManager.StoreSelectedSquaddies(battleActorModel);
        InventoryManager.SaveAll();
        StartCoroutine(StartLoadingBattle("TutorialGameScene"));
    }

    /// <summary>
    /// Compatible bonuses and the remembered selection are computed from the incoming list before
    /// it replaces the current squad.
    /// </summary>
    public void SetModels(List<CharacterModel> _modelsToSet, string _squadBonusMatchId)
    {
        RefreshLastSelected(_modelsToSet, _squadBonusMatchId);
        selectedCharacters.Clear();
        selectedCharacters.AddRange(_modelsToSet);
        UpdateUI();
    }

    /// <summary>
    /// Candidates for a slot exclude characters without settings, characters already in this squad,
    /// and characters whose settings ID is in the used list.
    /// </summary>
    private List<CharacterModel> GetCharactersListCanBeUsed()
    {
        List<CharacterModel> charactersModelList = new List<CharacterModel>();
        List<string> usedCharactersurvivalIDs = PlayerData.Instance.DataModel.ESports.GetUsedCharacters();
        foreach (var characterModel in PlayerData.Instance.DataModel.Characters.Characters)
        {
            if (characterModel.SettingsActorModel == null)
            {
                continue;
            }
            if (selectedCharacters.Contains(characterModel))
            {
                continue;
            }
            if (usedCharactersurvivalIDs.Contains(characterModel.SettingsActorModel.ID))
            {
                continue;
            }           
            charactersModelList.Add(characterModel);
        }

        return charactersModelList;
    }

    public void OnChangeSquadMember(int memberId)
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<ActorSelectPanel>(true).InitSelector(
            (CharacterModel model) =>
        {
            // A memberId at or past the end appends, so the model takes the next index. With two
            // members and memberId 3, it lands at index 2.
            if (selectedCharacters.Count <= memberId)
            {
                selectedCharacters.Add(model);
            }
            else
            {
                selectedCharacters[memberId] = model;
            }

            // Passing an empty bonus ID makes FindSelectedSquadBonusMatchByID fall back to the
            // first compatible bonus, so changing a member resets the bonus choice.
            RefreshLastSelected(selectedCharacters, string.Empty);
            UpdateUI();
            PlayerData.Instance.SaveLocalData();
        }, GetCharactersListCanBeUsed(), GetSelectedListCharacters(selectedCharacters), true);
    }

    /// <summary>
    /// Tutorial variant: the choice is limited by rarity, and there is no click sound and no local
    /// save.
    /// </summary>
    public void OnChangeSquadMemberTutorial(int memberId, ActorRarity rarity)
    {
        ScreenController.Instance.Show<ActorSelectPanel>(true).PrepareTutorial(rarity, (CharacterModel model) =>
        {
            if (selectedCharacters.Count <= memberId)
            {
                selectedCharacters.Add(model);
            }
            else
            {
                selectedCharacters[memberId] = model;
            }

            RefreshLastSelected(selectedCharacters, string.Empty);
            UpdateUI();
        }, GetCharactersListCanBeUsed());
    }

    /// <summary>
    /// Returns a new list without null entries. A null input gives an empty list.
    /// </summary>
    private List<CharacterModel> GetSelectedListCharacters(List<CharacterModel> _selectedCharacters)
    {
        List<CharacterModel> characterModels = new List<CharacterModel>();
        if (_selectedCharacters != null)
        {
            for (int i = 0; i < _selectedCharacters.Count; i++)
            {
                if (_selectedCharacters[i] != null)
                {
                    characterModels.Add(_selectedCharacters[i]);
                }
            }
        }
        return characterModels;
    }

    /// <summary>
    /// The card UI is not refreshed here. Only the per-frame start-button check picks up the
    /// change.
    /// </summary>
    private void OnUseDeathTicket(CharacterModel _character, bool videoReduce)
    {
        InventoryManager.RestoreDeathCharacter(_character, videoReduce);
    }

    private void UpdateUI()
    {
        List<string> selectedCharsSurvivalIDs = PlayerData.Instance.DataModel.ESports.GetSelectedCharacters(false, string.Empty);
        for (int i = 0; i < selectCharacterCardItem.Length; i++)
        {
            CharacterCardItemModel model = null;

            // Slots past the end of the list, or holding null, get a null model, which empties
            // that card.
            if (selectedCharacters.Count > i && selectedCharacters[i] != null)
            {
                // isSelectInOtherBattle compares the character's ID against the IDs from
                // ESports.GetSelectedCharacters.
                model = new CharacterCardItemModel() { characterModel = selectedCharacters[i], isHighlighted = false, isSelectInOtherBattle = selectedCharsSurvivalIDs.Contains(selectedCharacters[i].ID)};
            }

            selectCharacterCardItem[i].InvalidateModel(model, 0, 0);
        }

        // The bonus element is re-initialized on every redraw with the current choice and the
        // current compatible list.
        selectSquadBonusElement.Init(selectedSuqadBonus, matchedSquadBonus, OnSelectSquadBonusElement, true);
    }

    /// <summary>
    /// Returns false for an empty squad, for any dead member, or for fewer non-null members than
    /// the minimum. Example: [A, null, B] with a minimum of 3 counts 2 and returns false.
    /// </summary>
    private bool CheckCanStartBattle()
    {
        if (selectedCharacters.Count > 0)
        {
            int charactersCount = 0;
            for (int i = 0; i < selectedCharacters.Count; i++)
            {
                if (selectedCharacters[i] != null)
                {
                    charactersCount++;
                    if (selectedCharacters[i].IsDead())
                    {
                        return false;
                    }
                }
            }

            if (charactersCount < PublicVariables.MIN_ACTORS_GO_BATTLE_COUNT)
            {
                return false;
            }
            
            return true;
        }

        return false;
    }

    #region Squad Bonuses

    public void OnSelectSquadBonusElement(SquadBonusMatchModel _selectedElement)
    {
        // The compatible bonuses are recomputed for the current squad, and the chosen ID is kept
        // only if it is still among them.
        RefreshLastSelected(selectedCharacters, _selectedElement.ID);
        UpdateUI();
    }

    /// <summary>
    /// Always recomputes matchedSquadBonus before resolving the ID, so the lookup checks against
    /// the current squad.
    /// </summary>
    private void RefreshLastSelected(List<CharacterModel> _selectedCharacters, string _squadBonusMatchId)
    {
        matchedSquadBonus = SettingsProvider.Instance.SquadsBonus.FindAllCompatibleBonusForSquad(_selectedCharacters);
        string usedSquadBonusId = FindSelectedSquadBonusMatchByID(_squadBonusMatchId);
        InventoryManager.SetLastSelectedCharacters(_selectedCharacters, usedSquadBonusId);
    }

    /// <summary>
    /// Selects the bonus with the matching ID, otherwise the first compatible one, otherwise null.
    /// Example: with IDs [x, y] and a request for "z", it selects x and returns "x". An empty or
    /// null list returns an empty string.
    /// </summary>
    private string FindSelectedSquadBonusMatchByID(string _squadBonusMatchId)
    {
        if (matchedSquadBonus != null && matchedSquadBonus.Count > 0)
        {
            for (int i = 0; i < matchedSquadBonus.Count; i++)
            {
                if (matchedSquadBonus[i].ID.Equals(_squadBonusMatchId))
                {
                    selectedSuqadBonus = matchedSquadBonus[i];
                    return _squadBonusMatchId;
                }
            }
            selectedSuqadBonus = matchedSquadBonus[0];
            return selectedSuqadBonus.ID;
        }
        selectedSuqadBonus = null;
        return string.Empty;
    }
    #endregion

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);
        // Landscape uses a constraint count of 1 and portrait 2. Other orientations leave the grid
        // unchanged.
        switch (_newOrientatio)
        {
            case Orientation.Landscape:
                characterGrid.constraintCount = 1;
                characterGrid.spacing = new Vector2(25.5f, 19.7f);
                break;
            case Orientation.Portrait:
                characterGrid.constraintCount = 2;
                characterGrid.spacing = new Vector2(46.88f, 19.7f);
                break;
        }
    }
}
