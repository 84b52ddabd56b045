/*
 * Drives one eSport tournament tab through three stages: setup, running and ready to collect. Init
 * loads the tournament model for the serialized ID and restores any saved squad and squad-bonus
 * choice from the player's eSports records. It then picks the stage from the saved end time, and
 * the State setter with UpdateButtonsState shows exactly one action button per stage. During
 * setup, choosing a slot opens an actor selector filtered by the tournament's rarity, and every
 * squad or bonus change recomputes compatible bonuses and saves them locally. Update counts down
 * to the end time; speedup or collect then yields a result that is shown, awarded and posted, and
 * the tab returns to setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ESportTabElement : BaseTabPanel {
    #region fields
    /// <summary>
    /// Allowed actor rarity per tournament. tournamentID must be one of these keys, because
    /// OnChangeSquadMember reads the map with the indexer, which throws on a missing key.
    /// </summary>
    private static readonly Dictionary<string, ActorRarity> actorRarityByTournament = new Dictionary<string, ActorRarity>() {
        {"ESport_1",  ActorRarity.Basic},
        {"ESport_2",  ActorRarity.LowKey},
        {"ESport_3",  ActorRarity.Boujee},
        {"ESport_4",  ActorRarity.GOAT}
    };
    /// <summary>
    /// Key for both the settings lookup in Init and the rarity filter in OnChangeSquadMember.
    /// </summary>
    [SerializeField] private string tournamentID;
    /// <summary>
    /// UpdateUI fills slot i from selectedCharacters[i] and clears every slot past the end of that
    /// list.
    /// </summary>
    [SerializeField] private SelectCharacterCardItem[] selectCharacterCardItem;
    [SerializeField] private SelectSquadBonusElement selectSquadBonusElement;
    [SerializeField] private Button startESportButton;
    [SerializeField] private Button speedupESportButton;
    [SerializeField] private Button collectESportButton;

    [SerializeField] private TextMeshProUGUI ticketPriceText;
    [SerializeField] private TextMeshProUGUI speedupPriceLabel;
    [SerializeField] private GameObject timeLeftObject;
    [SerializeField] private TextMeshProUGUI timeLeftText;

    [SerializeField] private UnityEngine.UI.GridLayoutGroup gridLayoutGroup;

    /// <summary>
    /// Squad in slot order. Entries may be null, so member counts always go through
    /// GetSelectedListCharacters.
    /// </summary>
    private List<CharacterModel> selectedCharacters = new List<CharacterModel>();
    /// <summary>
    /// End of the running round in UTC. It stays MinValue until a round is started here or restored
    /// from a record.
    /// </summary>
    private DateTime timeEnd = DateTime.MinValue;

    private ESportTournamentModel model;
    /// <summary>
    /// Set only as a side effect of FindSelectedSquadBonusMatchByID; null when no compatible bonus
    /// exists.
    /// </summary>
    private SquadBonusMatchModel selectedSuqadBonus;
    /// <summary>
    /// Bonus ID saved with the squad; empty when no bonus applies.
    /// </summary>
    private string squadBonusMatchId;
    /// <summary>
    /// Compatible bonuses for the current squad, recomputed only while in setup.
    /// </summary>
    private List<SquadBonusMatchModel> matchedSquadBonus;

    /// <summary>
    /// Backing field of State. Assigning it directly skips the timer and button updates done by the
    /// setter.
    /// </summary>
    public EsportState _state;
    #endregion

    #region properties
    public GameObject StartButtonGO {
        get {
            return startESportButton.gameObject;
        }
    }

    public Button SpeedupButton {
        get {
            return speedupESportButton;
        }
    }

    public Button CollectButton {
        get {
            return collectESportButton;
        }
    }
    /// <summary>
    /// Every stage hides the countdown except InProcess, and every stage refreshes the buttons, so
    /// NotInited and unknown values behave like setup for visibility.
    /// </summary>
    public EsportState State {
        get {
            return _state;
        }
        set {
            _state = value;
            switch (_state) {
                case EsportState.SetupEsport:
                    timeLeftObject.SetActive(false);
                    UpdateButtonsState();
                    break;
                case EsportState.InProcess:
                    timeLeftObject.SetActive(true);
                    UpdateButtonsState();
                    break;
                case EsportState.ReadyToComplite:
                    timeLeftObject.SetActive(false);
                    UpdateButtonsState();
                    break;
                case EsportState.NotInited:
                default:
                    timeLeftObject.SetActive(false);
                    UpdateButtonsState();
                    break;
            }
        }
    }
    #endregion

    #region life cycle
    /// <summary>
    /// Each showing of the tab rebuilds its state from settings and saved player data.
    /// </summary>
    public override void Show(BasePanel _owner) {
        base.Show(_owner);
        Init();
    }

    #endregion

    #region interactions
    public void Init() {


        // When no model exists, the owner panel closes, a popup is shown and no state is touched.
        model = SettingsProvider.Instance.ESportCollection.FindESportTournamentModel(tournamentID);
        if (model == null) {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no TournamentModel with id ", tournamentID);
            owner.Close();
            MainController.ShowConfirmPopup(StringKey.ESPORT_UNAVAIABLE_TITLE, StringKey.ESPORT_UNAVAIABLE_DESCRIPTION);
            return;
        }

        // Setup is the default; a restored, already launched record below replaces it.
        State = EsportState.SetupEsport;

        for (int i = 0; i < selectCharacterCardItem.Length; i++) {
            selectCharacterCardItem[i].InitElement(OnChangeSquadMember, OnUseDeathTicket, null);
        }

        ticketPriceText.text = model.TicketCountRequiredPerLanch.ToString();

        selectedCharacters.Clear();
        squadBonusMatchId = string.Empty;
        // Saved selections for this tournament are reset before the record is read back.
        PlayerData.Instance.DataModel.ESports.ResetSelectedCharacters(model.ID);
        ESportsRecord record = PlayerData.Instance.DataModel.ESports.EsportsRecords.Find((ESportsRecord esport) => esport.ID.Equals(model.ID));
        if (record != null) {
            // A non-zero endsAt means the round was launched. If that time is already past (for
            // example the app was closed during the round), the tab goes straight to
            // ReadyToComplite.
            if (record.endsAt != 0) {
                timeEnd = TimeUtil.LongToTime(record.endsAt);
                State = timeEnd > TimeUtil.UtcNow ? EsportState.InProcess : EsportState.ReadyToComplite;
                selectedCharacters = record.GetAcotorsModels();
                squadBonusMatchId = record.selectedSquadBonusMatchId;
            }
            else {
                // A zero endsAt means a squad was saved but never launched, so the tab stays in
                // setup with that squad.
                selectedCharacters = record.GetAcotorsModels();
                squadBonusMatchId = record.selectedSquadBonusMatchId;
            }
        }
        // In setup this re-matches and re-saves the restored bonus. In other stages
        // RefreshLastSelected does nothing, so the bonus fields keep their previous values.
        SetModels(squadBonusMatchId);
    }

    public void SetModels(string _squadBonusMatchId) {
        RefreshLastSelected(selectedCharacters, _squadBonusMatchId);
        UpdateUI();
    }

    /// <summary>
    /// Ignored outside setup. Candidates must be non-null with settings, not already in this squad,
    /// not used in another tournament (compared by settings ID) and of this tournament's rarity.
    /// </summary>
    public void OnChangeSquadMember(int memberId) {
        SoundsPlayer.Instance.OnButtonClick();
        if (State != EsportState.SetupEsport) {
            return;
        }
        List<string> usedInTournament = PlayerData.Instance.DataModel.ESports.GetUsedCharacters();
        List<CharacterModel> allowedCharacters = PlayerData.Instance.DataModel.Characters.Characters
                    .Where((CharacterModel character) =>
                        character != null
                        && character.SettingsActorModel != null
                        && !selectedCharacters.Contains(character)
                        && !usedInTournament.Contains(character.SettingsActorModel.ID)
                        && character.SettingsActorModel.Rarity == actorRarityByTournament[tournamentID]
                    )
                    .ToList();

        ScreenController.Instance.Show<ActorSelectPanel>(true).InitSelector(
            (CharacterModel model) => {
                // A memberId at or past the list end appends instead of placing at memberId. For
                // example, with one member and memberId 3 the pick lands at index 1 and shows in
                // slot 1.
                if (selectedCharacters.Count <= memberId)
                    selectedCharacters.Add(model);
                else
                    selectedCharacters[memberId] = model;
                // An empty bonus ID resets the choice to the first compatible bonus unless one
                // matches it, so a squad change drops the earlier bonus choice.
                RefreshLastSelected(selectedCharacters, string.Empty);
                UpdateUI();
            },
            allowedCharacters,
            GetSelectedListCharacters(selectedCharacters),true);
    }

    /// <summary>
    /// Copies the list without null entries; null input yields an empty list. This is the count
    /// used for the four-member rule.
    /// </summary>
    private List<CharacterModel> GetSelectedListCharacters(List<CharacterModel> _selectedCharacters) {
        List<CharacterModel> selected = new List<CharacterModel>();
        if (_selectedCharacters != null) {
            for (int i = 0; i < _selectedCharacters.Count; i++) {
                if (_selectedCharacters[i] != null) {
                    selected.Add(_selectedCharacters[i]);
                }
            }
        }
        return selected;
    }

    private void OnUseDeathTicket(CharacterModel _character, bool videoReduce) {
        InventoryManager.RestoreDeathCharacter(_character, videoReduce);
    }

    private void UpdateUI() {
        // IDs of characters selected in other eSports, used to flag cards. Inside the loop the
        // local model shadows the tournament model field.
        List<string> reservedInAnotherES = PlayerData.Instance.DataModel.ESports.GetSelectedCharacters(true, model.ID);
        for(int i = 0; i < selectCharacterCardItem.Length; i++) {
            CharacterCardItemModel model = null;
            if(selectedCharacters.Count > i && selectedCharacters[i] != null) {
                model = new CharacterCardItemModel() {
                    characterModel = selectedCharacters[i],
                    isHighlighted = false,
                    isSelectInOtherBattle = reservedInAnotherES.Contains(selectedCharacters[i].ID)
                };
            }
            selectCharacterCardItem[i].InvalidateModel(model, 0, 0);
        }

        // The bonus element stays editable only during setup.
        selectSquadBonusElement.Init(selectedSuqadBonus, matchedSquadBonus, OnSelectSquadBonusElement, State == EsportState.SetupEsport);

        UpdateButtonsState();
    }

    /// <summary>
    /// In setup the start button is always visible and is greyed when there are fewer than four
    /// non-null members, too few tickets or a dead member. Update calls this every frame in setup,
    /// so the tutorial check runs on each frame while launch is possible. StartTournament repeats
    /// these checks and shows popups.
    /// </summary>
    private void UpdateButtonsState() {
        if (State == EsportState.SetupEsport) {
            startESportButton.gameObject.SetActive(true);
            collectESportButton.gameObject.SetActive(false);
            speedupESportButton.gameObject.SetActive(false);
            int ticketCount = PlayerData.Instance.DataModel.Tickets.GetTicketsCount(model.TicketTypeRequired);
            if (GetSelectedListCharacters(selectedCharacters).Count < 4 || ticketCount < model.TicketCountRequiredPerLanch || HasDeadActors()) {
                UIMaterialController.SetGrayscaleMaterial(false, startESportButton.gameObject, true);
            }
            else {
                TutorialManager.CheckToStartESportStep2Tutorial();
                UIMaterialController.SetGrayscaleMaterial(true, startESportButton.gameObject, true);
            }
        }
        else if (State == EsportState.InProcess) {
            startESportButton.gameObject.SetActive(false);
            collectESportButton.gameObject.SetActive(false);
            speedupESportButton.gameObject.SetActive(true);
        }
        else if (State == EsportState.ReadyToComplite) {
            startESportButton.gameObject.SetActive(false);
            collectESportButton.gameObject.SetActive(true);
            speedupESportButton.gameObject.SetActive(false);
            // Collect is always shown in colour when the round is ready.
            UIMaterialController.SetGrayscaleMaterial(true, collectESportButton.gameObject, true);
        }
    }

    /// <summary>
    /// Works only in setup, which freezes the squad and bonus while a round runs. It recomputes
    /// compatible bonuses, resolves the bonus ID and saves the squad and bonus locally.
    /// </summary>
    private void RefreshLastSelected(List<CharacterModel> _selectedCharacters, string _squadBonusMatchId) {
        if (State == EsportState.SetupEsport) {
            matchedSquadBonus = SettingsProvider.Instance.SquadsBonus.FindAllCompatibleBonusForSquad(_selectedCharacters);
            squadBonusMatchId = FindSelectedSquadBonusMatchByID(_squadBonusMatchId);

            // Must follow the resolve step, which sets selectedSuqadBonus as a side effect.
            PlayerData.Instance.DataModel.ESports.SaveTournamentPlayers(model, _selectedCharacters, squadBonusMatchId, selectedSuqadBonus);
            PlayerData.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Returns squad bonus ID or empty string to aplay in current eSport.
    /// </summary>
    private string FindSelectedSquadBonusMatchByID(string _squadBonusMatchId) {
        // Example: with matches [A, B], ID "B" selects B and ID "C" falls back to A. With no
        // matches or a null ID, the bonus becomes null and the result is empty.
        if (matchedSquadBonus != null && matchedSquadBonus.Count > 0 && _squadBonusMatchId != null) {
            for (int i = 0; i < matchedSquadBonus.Count; i = i + 1) {
                if (matchedSquadBonus[i].ID.Equals(_squadBonusMatchId)) {
                    selectedSuqadBonus = matchedSquadBonus[i];
                    return _squadBonusMatchId;
                }
            }
            selectedSuqadBonus = matchedSquadBonus[0];
            return selectedSuqadBonus.ID;
        }
        else {
            selectedSuqadBonus = null;
            return string.Empty;
        }
    }

    public void OnSelectSquadBonusElement(SquadBonusMatchModel _selectedElement) {
        // _selectedElement must be non-null, because its ID is read directly.
        RefreshLastSelected(selectedCharacters, _selectedElement.ID);
        UpdateUI();
    }

    // Update is called once per frame
    void Update() {
        // Refreshing every frame in setup lets ticket or death changes made elsewhere regray the
        // start button.
        if (State == EsportState.SetupEsport) {
            UpdateButtonsState();
        }
        else if (State == EsportState.InProcess) {
            // Once the end time is reached, the stage flips to ready and the countdown is skipped
            // for this frame.
            if (timeEnd <= TimeUtil.UtcNow) {
                State = EsportState.ReadyToComplite;
                return;
            }
            TimeSpan ts = timeEnd - TimeUtil.UtcNow;
            timeLeftText.text = TimeUtil.StringTimeFromTimeSpanShort(ts);
            // The speedup price is recomputed each frame from the remaining time, using the same
            // formula as OnSpeedupButton.
            speedupPriceLabel.text = TimeUtil.TimeToCash(ts, model.SpeedupMask).ToString();
        }
    }

    public void OnStartESportBattleClick() {
        CheckConectionAndStartTournament();
    }

    private void CheckConectionAndStartTournament() {
        // Blocks repeat clicks during the connection check; both outcomes re-enable the button.
        startESportButton.interactable = false;
        PlayfabWrapper.CheckConnection(delegate () {
            startESportButton.interactable = true;
            StartTournament();
        }, delegate (PlayFabError _error) {
            startESportButton.interactable = true;
            AccountManager.ProcessError(_error, null, delegate () {
            });
            MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION)
                .AddDescriptionIcon("icon_desc_no connection");
        });
    }

    /// <summary>
    /// Checks run in order: four members, no dead members, then enough tickets. The first failure
    /// shows its popup and stops, and the ticket popup offers the shop.
    /// </summary>
    private void StartTournament() {
        SoundsPlayer.Instance.OnButtonClick();
        if (GetSelectedListCharacters(selectedCharacters).Count < 4) {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.ESPORT_NOTIFY_TITLE), string.Format(LocalizationProvider.GetString(StringKey.ESPORT_MIN_ACTOR), 4));
            return;
        }
        if (HasDeadActors()) {
            MainController.ShowConfirmPopup(StringKey.ESPORT_NOTIFY_TITLE, StringKey.SQUADIES_DEAD);
            return;
        }
        int ticketCount = PlayerData.Instance.DataModel.Tickets.GetTicketsCount(model.TicketTypeRequired);
        if (ticketCount < model.TicketCountRequiredPerLanch) {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.ESPORT_NOTIFY_TITLE), LocalizationProvider.GetString(StringKey.ESPORT_MIN_TICKETS),
                () => {
                    ScreenController.Instance.Show<ShopPanel>(true);
                }, LocalizationProvider.GetString(StringKey.GO_TO_SHOP), () => {
                }, LocalizationProvider.GetString(StringKey.CANCEL));
            return;
        }

        if (State == EsportState.SetupEsport) {
            // After saving, the end time is computed locally from the round duration; Update reads
            // it from the next frame on.
            PlayerData.Instance.DataModel.ESports.StartTournament(model, 1, selectedCharacters, squadBonusMatchId, selectedSuqadBonus);
            PlayerData.Instance.SaveAll();
            State = EsportState.InProcess;

            timeEnd = TimeUtil.UtcNow.AddSeconds(model.DurationOfOneRoundSec);
        }
    }

    /// <summary>
    /// Special start esport for tutorial, dont takes tickets or cash.
    /// </summary>
    public void StartEsportTutorial() {
        // Changes only local state: no tickets, records or saves are touched.
        State = EsportState.InProcess;
        timeEnd = TimeUtil.UtcNow.AddSeconds(PublicVariables.TUTORIAL_ESPORT_TIME);
    }

    /// <summary>
    /// Speed up the esport without paying, used for tutorial.
    /// </summary>
    public void SpeedupEsportTutorial() {
        // Uses a fixed result and a rating of 5. It skips points, events and Cleenup, so the stage
        // stays InProcess until Update sees the end time.
        ESportTournamentResult tournamenrResult = new ESportTournamentResult() {
            scorePointsDelta = new List<int>() { 1, 1, 1, 1, 1 },
            statPower = 1,
            tournamentId = "TUTORIAL_ESPORT",
            rewards = new List<DropTableModel>() {
                new DropTableModel() { Chance = 1, Type = "Container", MaxAmount = 1, MinAmount = 1, Value = "CONTAINER_1" },
                new DropTableModel() { Chance = 1, Type = "Coins", Value = "82" },
                new DropTableModel() { Chance = 1, Type = "Coins", Value = "53" },
                new DropTableModel() { Chance = 1, Type = "Gems", Value = "6" },
                new DropTableModel() { Chance = 1, Type = "Ticket", MaxAmount = 1, MinAmount = 1, Value = "ESport_1" }
            }
        };

        ShowTournamentRewards( tournamenrResult, 5, tournamenrResult.GetAwardModel() );
    }
    #endregion

    #region support methods
    /// <summary>
    /// True if any non-null member is dead; an empty squad yields false.
    /// </summary>
    private bool HasDeadActors() {
        if (selectedCharacters.Count > 0) {
            for (int i = 0; i < selectedCharacters.Count; i++) {
                if (selectedCharacters[i] != null && selectedCharacters[i].IsDead()) {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region finish battle
    /// <summary>
    /// Acts only while running. The price comes from the remaining time. If cash falls short and
    /// the shortfall already includes gems, or its gem equivalent exceeds the gems held, the shop
    /// is offered. Otherwise the player can cover the shortfall with gems.
    /// </summary>
    public void OnSpeedupButton() {
        SoundsPlayer.Instance.OnButtonClick();
        if (State != EsportState.InProcess) {
            return;
        }
        Cash moneyNeededToSpeedup = TimeUtil.TimeToCash(timeEnd - TimeUtil.UtcNow, model.SpeedupMask);
        if (!InventoryManager.HasCash(moneyNeededToSpeedup)) {

            // check enough gems
            Cash extraMoneyNeeded = moneyNeededToSpeedup.ExtraCashNeed(PlayerData.Instance.DataModel.Cash);
            Cash extraMoneyInGems = extraMoneyNeeded.ConverToGems();
            if (extraMoneyNeeded.Gems > 0 || extraMoneyInGems.Gems > PlayerData.Instance.DataModel.Cash.Gems) {
                ConfirmPopupPanel notEnoughMoneyOnSpeedup = MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TITLE), LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, extraMoneyNeeded),
                    () => {
                        ScreenController.Instance.Show<ShopPanel>().Init(ShopTabEnum.GoodiesTab);
                    }, LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TO_SHOP), () => {
                    }, LocalizationProvider.GetString(StringKey.CANCEL));
                notEnoughMoneyOnSpeedup.SetupOnClickSoundState(false);
            } else {
                MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_TITLE), LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_YOU_NEED_MORE_DESCRIPTION, PlayerData.Instance.DataModel.Cash, extraMoneyNeeded),
                    () => {
                        // Example: a price of 100 coins with 60 held gives a shortfall of 40
                        // coins, so the payment becomes 60 coins plus the gem value of 40 coins.
                        // The price is the one fixed at click time.
                        moneyNeededToSpeedup = moneyNeededToSpeedup - extraMoneyNeeded + extraMoneyInGems;
                        SpeedupTournament(model.ID, moneyNeededToSpeedup);
                    }, LocalizationProvider.GetString(StringKey.NOT_ENOUGH_CASH_USE_GEMS, extraMoneyInGems), () => {
                    }, LocalizationProvider.GetString(StringKey.CANCEL));
            }
        } else {
            SpeedupTournament(model.ID, moneyNeededToSpeedup);
        }

    }

    private void SpeedupTournament(string id, Cash moneyNeeded) {
        // A null result is handled by CompliteTournament.
        ESportTournamentResult tournamenrResult = PlayerData.Instance.DataModel.ESports.SpeedupTournament(id, moneyNeeded);
        CompliteTournament(tournamenrResult);
    }

    public void OnCollectButtonClick() {
        SoundsPlayer.Instance.OnButtonClick();
        if (State != EsportState.ReadyToComplite) {
            return;
        }
        // Only a ReadyToComplite tab reaches this.
        ESportTournamentResult tournamenrResult = PlayerData.Instance.DataModel.ESports.CompliteTournament(model.ID);
        CompliteTournament(tournamenrResult);
    }

    private void CompliteTournament(ESportTournamentResult tournamenrResult) {
        // On a null result the error is logged and the stage is left unchanged.
        if (tournamenrResult == null) {
            Logger.Log(LogMode.Error, LoggerLogType.ESport, "failed to complite " + model.ID);
            return;
        }
        AwardModel awardModel = tournamenrResult.GetAwardModel();
        // Points are applied before the rewards are shown and posted, because both use the new
        // rating.
        int newRaiting = PlayerData.Instance.DataModel.SetTournamentPoints(tournamenrResult);

        ShowTournamentRewards(tournamenrResult, newRaiting, awardModel);
        PostEvents(tournamenrResult, awardModel, newRaiting);
        Cleenup();
    }

    public void Cleenup() {
        // selectedCharacters is not cleared, so the previous squad reappears for the next setup.
        State = EsportState.SetupEsport;
        UpdateUI();
        PlayerData.Instance.SaveAll();

        // The leaderboard cache is reset so later views load the rating posted here.
        new Leaderboard().ResetCache();
    }
    #endregion


    #region rewards and events
    private void ShowTournamentRewards(ESportTournamentResult tournamenrResult, int newRaiting, AwardModel awardModel) {
        ScreenController.Instance.Show<ESportRewardPanel>().Init(tournamenrResult, newRaiting);
        // Awards are added after the reward panel opens.
        PlayerData.Instance.DataModel.AddAwardModel(awardModel);
    }

    private void PostEvents(ESportTournamentResult tournamenrResult, AwardModel awardModel, int newRaiting) {
        //update eSport distributed to Keys. Lederbord, eSport Type is a Key (ESport_1/{title}_AllTime
        List<StatisticUpdate> list = new List<StatisticUpdate>() {
            new StatisticUpdate() { StatisticName = string.Format("{0}_AllTime", tournamenrResult.tournamentId), Value = newRaiting },
            new StatisticUpdate() { StatisticName = string.Format("{0}_Daily", tournamenrResult.tournamentId), Value = newRaiting },
            new StatisticUpdate() { StatisticName = string.Format("{0}_Weekly", tournamenrResult.tournamentId), Value = newRaiting }
        };
        // No success callback; a failure is logged and shown as a no-internet popup.
        PlayfabWrapper.PostLeaderboardData(list, null, delegate (PlayFabError _error) {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "posted failed ", _error.Error);
            MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION)
                .AddDescriptionIcon("icon_desc_no connection");
        });

        //CustomEvent
        string catalog = "eSport_end";
        // The event reads selectedSuqadBonus before Cleenup runs; SpeedUp is always reported as 0.
        Dictionary<string, object> body = new Dictionary<string, object>() {
            {"TournamentType", model.ID },
            {"SquadBonus", (selectedSuqadBonus!= null)? selectedSuqadBonus.ID: "none" },                //name of squad bonus
            {"SquadPower", tournamenrResult.statPower },                //Squad power at start of battle
            {"RoundsWon", tournamenrResult.roundsWin },                  //number of rounds won
            {"CoinsAwarded", awardModel.coinsAward },      //Coins earned
            {"eSportsTicketsAwarded", SquadCalc.ESportTicketsAwarded(awardModel.tickets) },            //eSports Tickets count earned
            {"GemsAwarded", awardModel.gemsAward } ,          //Gems earned 
            {"ParcelsAwarded", awardModel.parcels.Count },           //Parcels earned
            {"SpeedUp", 0 } //was battle spedup or not - not in 1.7
        };
        PlayfabWrapper.PostCustomEvent(catalog, body, delegate (WriteEventResponse data) {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        }, delegate (PlayFabError error) {
            Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
            MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION)
                .AddDescriptionIcon("icon_desc_no connection");
        });
    }
    #endregion


    #region override
    public override void OnOrientationChange(Orientation _newOrientation) {
        base.OnOrientationChange(_newOrientation);
        //switch specific settings by orientation change
        if (gridLayoutGroup != null) {
            // Vertical layout uses one column and landscape uses two; nothing changes without a
            // grid.
            if (_newOrientation == Orientation.Vertical) {
                gridLayoutGroup.constraintCount = 1;
                gridLayoutGroup.spacing = new Vector2(25.5f, 19.7f);
            } else {
                gridLayoutGroup.constraintCount = 2;
                gridLayoutGroup.spacing = new Vector2(54.1f, 26.8f);
            }
        }
    }
    #endregion
}
