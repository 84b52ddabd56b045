/*
 * Shows the end-of-match screen and applies its results. Initialize stores the outcome, queues its
 * parcels and calls ShowUI, which takes the victory path for Win and the defeat path for any other
 * state. Victory rolls an extra award from the level's loot table, folds it into the end model's
 * coins, gems and parcels, and posts analytics, as defeat does. Both paths then rebuild the reward
 * tiles. Parcels are opened one at a time from the front of the queue, and Close commits
 * characters and cash to the inventory before ending the game flow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.ClientModels;

public class EndGameplayPanel : BasePanel
{
    [SerializeField]
    private Sprite[] ticketsSprite;
    [SerializeField]
    private Sprite dollarsSprite;
    [SerializeField]
    private Sprite parcelSprite;

    [SerializeField]
    private Sprite winMainBackgroundSprite;
    [SerializeField]
    private Sprite loseMainBackgroundSprite;

    [SerializeField]
    private Sprite winTitleSprite;
    [SerializeField]
    private Sprite loseTitleSprite;

    [SerializeField]
    private Sprite winRewardBackgroundSprite;
    [SerializeField]
    private Sprite loseRewardBackgroundSprite;

    [SerializeField]
    private Image mainBackgroundImage;
    [SerializeField]
    private Image titleImage;
    [SerializeField]
    private Image rewardBackgroundImage;

    [SerializeField]
    private GameObject rewardTextObject;
    [SerializeField]
    private RectTransform rewardRectTransformObject;

    [SerializeField]
    private GameObject objectToClone;
    [SerializeField]
    private GameObject replayGameObject;

    [SerializeField]
    private AudioClip victorySound;
    [SerializeField]
    private AudioClip defeatSound;

    public GameObject ContinueButton;
    private EndGameModel endGameModel;
    private Callbacks.EmptyCallback onCloseCallback;
    private LevelRollModel rollModel;
    /// <summary>
    /// Number of reward tiles built since the last ShowCommon. It drives the Odd striping in
    /// AddSubElement.
    /// </summary>
    private int counter;
    /// <summary>
    /// Parcels not yet opened on this screen. Index 0 is the one OnOpenParcelButtonClick shows
    /// next.
    /// </summary>
    private List<ParcelModel> parcelsReceived = new List<ParcelModel>();

    /// <summary>
    /// The parcel reward tile, kept so its count can drop as parcels are opened. It is null when no
    /// parcel tile was built.
    /// </summary>
    private SubInventoryElementView parcelSubInventoryElementView;

    public void Initialize(EndGameModel _endGameModel, LevelRollModel _rollModel, Callbacks.EmptyCallback _onClose)
    {
        endGameModel = _endGameModel;
        onCloseCallback = _onClose;
        rollModel = _rollModel;
        // The same parcels go both to the local queue for opening here and to the player's stored
        // parcels.
        parcelsReceived.AddRange(_endGameModel.parcels);
        PlayerData.Instance.DataModel.Parcels.Add(_endGameModel.parcels);
        // This comes last because ShowUI reads the endGameModel and rollModel set above.
        ShowUI();
    }

    public void OnOkButtonClose()
    {
        // While any parcel is pending, OK opens the next one instead of closing. Close is passed
        // on to the parcel panel as its final callback.
        if(parcelsReceived.Count != 0)
        {
            OnOpenParcelButtonClick();
        }
        else
        {
            Close();
        }
    }

    public override void Close()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // Inventory is updated and saved before the base close and screen teardown. The coins and
        // gems here already include any victory award added in ShowVictoryState.
        InventoryManager.UpdateUseInBattleCharacters(endGameModel.usedCharacters);
        InventoryManager.UpdateDeadCharacters(endGameModel.deadCharacters);
        InventoryManager.AddCash(endGameModel.coinsCount, endGameModel.gemsCount);
        InventoryManager.SaveAll();
        base.Close();
        ScreenController.Instance.CloseAll();
        MainController.GameComplited();
        if (onCloseCallback != null)
        {
            onCloseCallback();
        }
    }

    private void ShowUI()
    {
        // With no model, nothing on the panel is set up.
        if (endGameModel == null)
            return;

        switch (endGameModel.endGameState)
        {
            case EndGameState.Win:
                {
                    ShowVictoryState();
                    break;
                }
            default:
                {
                    ShowDefeatState();
                    break;
                }
        }
    }

    public void OnShowEveryplayModalClick()
    {
        // Does nothing when no EveryplayWraper instance exists.
        var evry = EveryplayWraper.Instance;
        if (evry != null)
        {
            evry.ShowSharingModal();
        }
    }

    public void OnOpenParcelButtonClick()
    {
        if (parcelsReceived.Count == 0)
        {
            return;
        }
        // The parcel is removed in the first callback given to ParcelOpenPanel, not here. The
        // Count check there keeps a repeated callback from removing from an empty list.
        ParcelModel parcel = parcelsReceived[0];
        ScreenController.Instance.Show<ParcelOpenPanel>(false).Init(parcel,
                    () =>
                    {
                        if (parcelsReceived.Count > 0)
                        {
                            parcelsReceived.RemoveAt(0);
                        }
                        if (parcelSubInventoryElementView != null)
                        {
                            parcelSubInventoryElementView.UpdateCount(parcelsReceived.Count);
                        }
                    }, Close);
    }

    private void ShowVictoryState()
    {
        EventsSystem.ProccessEvent(new GameWonEvent());
        SetWinLostBackgrounds(true);
        // The award must be merged into parcelsReceived and endGameModel before ShowCommon, so its
        // coins and parcels appear in the tiles. It must also come before Close, so AddCash
        // includes them. Tickets go straight to player data.
        AwardModel award = GenerateGameAward(rollModel);
        parcelsReceived.AddRange(award.parcels);
        PlayerData.Instance.DataModel.Parcels.Add(award.parcels);
        endGameModel.coinsCount += award.coinsAward;
        endGameModel.gemsCount += award.gemsAward;
        PlayerData.Instance.DataModel.Tickets.AddTickets(award.tickets);
        SendAnaliticsEvents(true, award);
        ShowCommon();
        SoundsPlayer.Instance.PlaySoundStringer(victorySound);
    }

    private void ShowDefeatState()
    {
        EventsSystem.ProccessEvent(new GameLostEvent());
        SetWinLostBackgrounds(false);
        // With a null award, the rewards analytics event reports zero for every award field.
        SendAnaliticsEvents(false, null);
        ShowCommon();
        SoundsPlayer.Instance.PlaySoundStringer(defeatSound);
    }

    private void SetWinLostBackgrounds(bool _isWin)
    {
        mainBackgroundImage.sprite = _isWin ? winMainBackgroundSprite : loseMainBackgroundSprite;
        titleImage.sprite = _isWin ? winTitleSprite : loseTitleSprite;
        rewardBackgroundImage.sprite = _isWin ? winRewardBackgroundSprite : loseRewardBackgroundSprite;
    }

    private void ShowCommon()
    {
        EveryplayWraper everyplayWraper = EveryplayWraper.Instance;
        bool isEveryplayActive = false;
        if (everyplayWraper != null)
        {
            isEveryplayActive = everyplayWraper.IsReplayVideoReady;
        }
        // The replay button shows only when the wrapper exists and reports a ready video.
        replayGameObject.SetActive(isEveryplayActive);
        // Tiles from an earlier ShowCommon are cleared before new ones are cloned into the same
        // container.
        foreach (Transform child in rewardRectTransformObject)
        {
            GameObject.Destroy(child.gameObject);
        }

        counter = 0;
        int coins = endGameModel.coinsCount;
        int parcels = parcelsReceived.Count;

        // The block shows when coins, pending parcels or collected tickets exist. Gems get no tile
        // here, so gems alone do not show it.
        bool show = coins > 0 || parcels > 0 || endGameModel.colectedLootInfo.HasTickets();
        rewardTextObject.SetActive(show);
        rewardRectTransformObject.gameObject.SetActive(show);

        if (show)
        {
            AddSubElement(dollarsSprite, coins);
            parcelSubInventoryElementView = AddSubElement(parcelSprite, parcels, OnOpenParcelButtonClick);
            // Ticket tiles use counts collected during the match from colectedLootInfo, not the
            // tickets in a victory award.
            AddTicket(TicketType.ESport_1);
            AddTicket(TicketType.ESport_2);
            AddTicket(TicketType.ESport_3);
            AddTicket(TicketType.ESport_4);
        }
    }

    private AwardModel GenerateGameAward(LevelRollModel _rollModel)
    {
        AwardModel award = new AwardModel();
        if (_rollModel.GameLoot != null)
        {
            // Unity's integer Random.Range excludes the max, so rerollsMin 1 and rerollsMax 3 give
            // 1 or 2 rolls, and equal bounds give exactly that many.
            int numOfRolls = UnityEngine.Random.Range(_rollModel.GameLoot.rerollsMin, _rollModel.GameLoot.rerollsMax);
            for (int i = 0; i < numOfRolls; i++)
            {
                award.AddDropModel(_rollModel.GameLoot.GetRandomLevelEndLoot());
            }
        }
        return award;
    }

    private void AddTicket(TicketType _ticketType)
    {
        // ticketsSprite is indexed by the enum's integer value, so it needs an entry at every
        // index AddTicket is called with.
        AddSubElement(ticketsSprite[(int)_ticketType],
            endGameModel.colectedLootInfo.GetTicketCount(_ticketType));
    }

    private SubInventoryElementView AddSubElement(Sprite _sprite, int _count, Callbacks.EmptyCallback _onElementClick = null)
    {
        // A zero or negative count builds no tile, returns null and leaves counter unchanged, so
        // striping counts only visible tiles.
        if (_count > 0)
        {
            GameObject go = Instantiate(objectToClone, rewardRectTransformObject);
            go.SetActive(true);
            SubInventoryElementView view = go.GetComponent<SubInventoryElementView>();
            // In C# a negative remainder stays negative, so counters 0 and 1 give false, 2 and 3
            // give true, 4 and 5 give false, and 6 and 7 give true.
            bool odd = (counter - 2) % 4 == 0 || (counter - 3) % 4 == 0;
            SubElementModel model = new SubElementModel
            {
                ElementSrite = _sprite,
                ElementCountText = _count.ToString(),
                OnElementClickCallback = _onElementClick,
                Odd = odd
            };
            view.Init(model);

            counter++;
            return view;
        }
        return null;
    }

    private void SendAnaliticsEvents(bool isVictory, AwardModel award)
    {
        SimpleGameMode gameMode = GameManager.Instance.GameMode;
        GameRoundStatistics roundStats = GameManager.Instance.RoundStats;

        // When the current roll model has no loot table, none of the events below are posted.
        if (gameMode.Settings.RollModel.GameLoot == null)
        {
            return;
        }

        // game_session_end
        string eventName = "game_session_end";
        Dictionary<string, object> body = new Dictionary<string, object>();

        body.Add("Difficulty", gameMode.Settings.Difficulty.Name);
        body.Add("Location", gameMode.Settings.CurrentLevelSetup.Name);
        body.Add("GameMode", gameMode.Settings.RollModel.GameObjective.ToString());
        body.Add("LootQuality", gameMode.Settings.RollModel.GameLoot.FullNameENG);
        body.Add("SquadBonus", gameMode.Settings.SquadBonusMatchModel != null ? gameMode.Settings.SquadBonusMatchModel.ID : "none");
        body.Add("SquadPower", SquadCalc.CalculateActorsPower(gameMode.Settings.ActorModelsToInit, gameMode.Settings.SquadBonusMatchModel));
        body.Add("DistanceWalked", roundStats.DistanceWalked);
        body.Add("TimeSpentInGame", roundStats.TimeSpentInGame);
        body.Add("Outcome", (isVictory ? EndGameState.Win : EndGameState.Loss).ToString());
        body.Add("PowerupsUsed", roundStats.PowerupsUsed);
        // The callbacks only log the outcome. Nothing here waits for the post or retries it.
        PlayfabWrapper.PostCustomEvent(eventName, body, (WriteEventResponse data) =>
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        }, (PlayFab.PlayFabError error) =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
        });


        // game_session_end_collected
        eventName = "game_session_end_collected";
        body = new Dictionary<string, object>();

        body.Add("Difficulty", gameMode.Settings.Difficulty.Name);
        body.Add("Location", gameMode.Settings.CurrentLevelSetup.Name);
        body.Add("GameMode", gameMode.Settings.RollModel.GameObjective.ToString());
        body.Add("LootQuality", gameMode.Settings.RollModel.GameLoot.FullNameENG);
        body.Add("Outcome", (isVictory ? EndGameState.Win : EndGameState.Loss).ToString());
        body.Add("CoinsCollected", GameManager.Instance.CoinsCollected);
        body.Add("eSportsTicketsCollected", gameMode.ColectedLootInfo.ESportTicketsCount());
        body.Add("GemsCollected", GameManager.Instance.GemsCollected);
        // ParcelsCollected counts only the parcels from the match itself. Award parcels are
        // reported in the rewards event.
        body.Add("ParcelsCollected", endGameModel.parcels.Count);
        PlayfabWrapper.PostCustomEvent(eventName, body, (WriteEventResponse data) =>
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        }, (PlayFab.PlayFabError error) =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
        });


        // game_session_end_rewards
        eventName = "game_session_end_rewards";
        body = new Dictionary<string, object>();

        body.Add("Difficulty", gameMode.Settings.Difficulty.Name);
        body.Add("Location", gameMode.Settings.CurrentLevelSetup.Name);
        body.Add("GameMode", gameMode.Settings.RollModel.GameObjective.ToString());
        body.Add("LootQuality", gameMode.Settings.RollModel.GameLoot.FullNameENG);
        body.Add("Outcome", (isVictory ? EndGameState.Win : EndGameState.Loss).ToString());
        // award is null on defeat, so each reward field falls back to 0.
        body.Add("ParcelsAwarded", award != null ? award.parcels.Count : 0);
        body.Add("GemsAwarded", award != null ? award.gemsAward : 0);
        body.Add("CoinsAwarded", award != null ? award.coinsAward : 0);
        body.Add("eSportsTicketsAwarded", award != null ? SquadCalc.ESportTicketsAwarded(award.tickets) : 0);
        PlayfabWrapper.PostCustomEvent(eventName, body, (WriteEventResponse data) =>
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        }, (PlayFab.PlayFabError error) =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
        });


        // game_session_end_casualties
        eventName = "game_session_end_casualties";
        body = new Dictionary<string, object>();

        body.Add("Difficulty", gameMode.Settings.Difficulty.Name);
        body.Add("DamageDealt", roundStats.DamageDealt);
        body.Add("DamageReceived", roundStats.DamageReceived);
        body.Add("EnemiesKilled", roundStats.EnemiesKilled);
        body.Add("SquadsKilled", roundStats.SquadsKilled);
        body.Add("WallCollisions", roundStats.WallCollisions);
        body.Add("CharactersRevived", roundStats.CharacterRevived);
        body.Add("ObjectCollisions", roundStats.ObjectCollisions);
        body.Add("DestructiblesDestroyed", roundStats.DestructiblesDestroyed);
        body.Add("CharactersPerished", roundStats.CharactersPerished);
        PlayfabWrapper.PostCustomEvent(eventName, body, (WriteEventResponse data) =>
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        }, (PlayFab.PlayFabError error) =>
        {
            Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
        });

        // boss_fought is posted only for the Boss objective, after the four common events.
        if (gameMode.Settings.RollModel.GameObjective == GameObjective.Boss)
        {
            // boss_fought
            eventName = "boss_fought";
            body = new Dictionary<string, object>();

            body.Add("BossType", gameMode.Settings.CurrentLevelSetup.Name);
            body.Add("Difficulty", gameMode.Settings.Difficulty.Name);
            body.Add("SquadBonus", gameMode.Settings.SquadBonusMatchModel != null ? gameMode.Settings.SquadBonusMatchModel.ID : "none");
            body.Add("SquadPower", SquadCalc.CalculateActorsPower(gameMode.Settings.ActorModelsToInit, gameMode.Settings.SquadBonusMatchModel));
            body.Add("Outcome", (isVictory ? EndGameState.Win : EndGameState.Loss).ToString());
            body.Add("StageReached", GameManager.Instance.RoundStats.BossLevelOnField);
            PlayfabWrapper.PostCustomEvent(eventName, body, (WriteEventResponse data) =>
            {
                Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
            }, (PlayFab.PlayFabError error) =>
            {
                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
            });
        }
    }

}
