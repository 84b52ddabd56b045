/*
 * Drives e-sport tournaments, their leaderboards and account linking through panel handlers, and
 * checks the popups, stored records, tickets, cash and analytics events each action leaves behind.
 * Every test reaches the city map logged in through StartAtCityMap, then calls handlers directly
 * and pumps EngineLoop so server replies and panel changes land before asserting. Popup compares
 * the top confirm panel against exact localized text, so a changed key or format argument fails
 * the test. NewProcess restarts the game, a new PERSISTENT_DATA_PATH makes a second device, and
 * setting PLAYFAB_STUB_OFFLINE cuts the server connection until it is cleared.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// E-sport tournaments, leaderboards and account linking, played from the city map. Tab and
/// period buttons reach their panels through prefab events, so a test calls the handler a tab
/// button is wired to.
/// </summary>
public class OnlineTests : GameTest
{
    /// <summary>A returning player past the tutorials, on the city map and logged in.</summary>
    private static CityMapPanel StartAtCityMap()
    {
        // The pref is written before StartToCityMap starts the game, so the start already reads
        // this tutorial progress.
        PlayerPrefs.SetInt("@@tutorialStep2", 1);
        CityMapPanel map = StartToCityMap(true);
        // Later steps talk to the server, so the helper does not return until the login has
        // completed.
        RunUntil(() => AccountManager.UserLogedIn);
        return map;
    }

    private static AccountPanel OpenAccount(CityMapPanel map)
    {
        map.OnSettingsButtonClicked();
        ScreenController.Instance.GetExistPanel<SettingsMenuPanel>().OnClickAccountLogin();
        // Assert.IsType fails the test unless the account panel is now on top, and returns it
        // typed.
        return Assert.IsType<AccountPanel>(ScreenController.Instance.GetTop());
    }

    private static bool Shows(BasePanel panel, string text)
    {
        // Passing true includes inactive labels, and the match is on the whole text, so a
        // formatted string must equal its label exactly.
        return panel.GetComponentsInChildren<TextMeshProUGUI>(true).Any(label => label.text == text);
    }

    private static void Type(string name)
    {
        InputPopupPanel prompt = ScreenController.Instance.GetExistPanel<InputPopupPanel>();
        // Only the prompt's first input field is filled; OnOk then submits it, and three frames
        // let a rejection popup or the next panel appear.
        prompt.GetComponentsInChildren<TMP_InputField>(true)[0].text = name;
        prompt.OnOk();
        EngineLoop.Run(3);
    }

    private static ESportPanelNew OpenTournaments(CityMapPanel map, string name)
    {
        map.OnESportButtonClicked();
        EngineLoop.Run(1);
        // The name typed here becomes the account's display name, which the first tournament test
        // checks as Gamer One.
        Type(name);
        return ScreenController.Instance.GetExistPanel<ESportPanelNew>();
    }

    /// <summary>Each slot picks the first character the picker offers.</summary>
    private static void FillSquad(ESportTabElement tab, int slots = 4)
    {
        // Cards are found once, in child order, so slots must not exceed their count or the index
        // throws.
        SelectCharacterCardItem[] cards = tab.GetComponentsInChildren<SelectCharacterCardItem>(true);
        for (int i = 0; i < slots; i++)
        {
            cards[i].OnClickSlotButton();
            // Each click opens the picker for that slot, and the pick fills the slot before the
            // next card is clicked.
            ScreenController.Instance.GetExistPanel<ActorSelectPanel>().GetCorrectCharacter(1).OnSelectCardClick();
        }
    }

    private static ESportTabElement StartBasicTournament(CityMapPanel map)
    {
        ESportTabElement tab = OpenTournaments(map, "Gamer One").SelectedESportTab;
        // Unlocking this character gives the picker one more squaddie; the start-refusal test also
        // fills all four slots only after this call.
        PlayerData.Instance.DataModel.Characters.OpenCharacter("MasterOV_chef");
        FillSquad(tab);
        tab.OnStartESportBattleClick();
        // Three frames let the start request finish before callers check the tab state.
        EngineLoop.Run(3);
        return tab;
    }

    private static ESportsRecord Record(string id)
    {
        // Find returns null when no record has that id, so a member access on the result would
        // then throw.
        return PlayerData.Instance.DataModel.ESports.EsportsRecords.Find(record => record.ID == id);
    }

    private static ConfirmPopupPanel Popup(StringKey key, params object[] args)
    {
        // Fails unless a confirm popup is on top, then requires one of its labels to equal the
        // key's text formatted with args.
        ConfirmPopupPanel popup = Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop());
        Assert.True(Shows(popup, LocalizationProvider.GetString(key, args)), key + " not shown");
        return popup;
    }

    private static int Coins
    {
        get { return PlayerData.Instance.DataModel.Cash.Coins; }
    }

    private static int Gems
    {
        get { return PlayerData.Instance.DataModel.Cash.Gems; }
    }

    /// <summary>An award as the game reported it in its last tournament-end event.</summary>
    private static int Awarded(string key)
    {
        // Last throws when no eSport_end event was logged, and the cast requires the stored award
        // to be a boxed int.
        return (int)UnityEngine.Analytics.Analytics.Events.Last(e => e.Key == "eSport_end").Value[key];
    }

    [Fact]
    public void TournamentIsEnteredWithATicketSpedUpAndRewardedWithARating()
    {
        CityMapPanel map = StartAtCityMap();
        ESportTabElement tab = StartBasicTournament(map);

        Assert.Equal("Gamer One", PlayerData.Instance.AccountManager.DisplayName);
        Assert.Equal(EsportState.InProcess, tab.State);
        // Two tickets remain, so the start spent exactly one.
        Assert.Equal(2, PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1));
        // Empty ids mark open slots; all four being set shows the squad was stored with the
        // record.
        Assert.Equal(4, Record("ESport_1").actorsIds.Count(id => id != string.Empty));

        tab.OnSpeedupButton();
        EngineLoop.Run(3);

        ESportRewardPanel rewards = Assert.IsType<ESportRewardPanel>(ScreenController.Instance.GetTop());
        int rating = PlayerData.Instance.DataModel.ESportsRaiting.GetRaiting("ESport_1");
        // The reward panel must show the rating now stored for ESport_1, formatted into the result
        // text.
        Assert.True(Shows(rewards, LocalizationProvider.GetString(StringKey.ESPORT_RESULT_RAITING, rating)));
        Assert.Equal(EsportState.SetupEsport, tab.State);
        // Once the tournament is settled, the record's end time is back to zero and the tab is
        // back in setup.
        Assert.Equal(0, Record("ESport_1").endsAt);
    }

    /// <summary>
    /// A player who has collected squaddies of each rarity from the LowKey, Boujee and GOAT parcels
    /// fills each of those tabs with four of them, starts it with its ticket and collects it once
    /// its time is up.
    /// </summary>
    [Fact]
    public void LowKeyBoujeeAndGoatTournamentsAreStartedWithTheirSquaddiesAndCollected()
    {
        CityMapPanel map = StartAtCityMap();
        ESportPanelNew panel = OpenTournaments(map, "Gamer One");
        // These squaddies are unlocked after the panel opens; the rarity check below expects each
        // tab's picker to offer ones of that tab's rarity.
        foreach (string id in new[] { "ACCOUNTANT", "COURIER", "BOXER", "GAMER", "STYLIST", "CRITIC", "LAWYER", "CHEMIST", "PROMOTER", "ACTIVIST", "COACH", "MANAGER" })
        {
            PlayerData.Instance.DataModel.Characters.OpenCharacter(id);
        }
        // Method groups let one loop drive all three tabs; the index i lines each tab up with its
        // ticket type and record.
        Action[] tabs = { panel.OnLowKeyTabActivated, panel.OnBoujeeTabActivated, panel.OnGoatTabActivated };
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i]();
            // The enum arithmetic needs ESport_2 to ESport_4 to be consecutive: i = 1 gives
            // ESport_3, matching the record read as "ESport_" + 3 below.
            PlayerData.Instance.DataModel.Tickets.AddTickets(TicketType.ESport_2 + i, 1);
            FillSquad(panel.SelectedESportTab);
            panel.SelectedESportTab.OnStartESportBattleClick();
            EngineLoop.Run(3);
            Assert.Equal(EsportState.InProcess, panel.SelectedESportTab.State);
            // The single added ticket is spent, leaving none.
            Assert.Equal(0, PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_2 + i));
            // Every stored id must have rarity i + 1, so the LowKey tab (i = 0) holds only rarity
            // 1 squaddies.
            Assert.All(Record("ESport_" + (i + 2)).actorsIds, id => Assert.Equal((ActorRarity)(i + 1), SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(id, 0).Rarity));
        }

        foreach (ESportsRecord record in PlayerData.Instance.DataModel.ESports.EsportsRecords)
        {
            // An end time one second in the past makes every running tournament due without
            // waiting.
            record.endsAt = TimeUtil.GetTimeFromDateInSeconds(TimeUtil.UtcNow) - 1;
        }
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i]();
            panel.SelectedESportTab.OnCollectButtonClick();
            EngineLoop.Run(3);
            // Collecting opens the reward panel, and its collect button settles the tournament so
            // the tab returns to setup.
            Assert.IsType<ESportRewardPanel>(ScreenController.Instance.GetTop()).OnCollectButton();
            Assert.Equal(EsportState.SetupEsport, panel.SelectedESportTab.State);
            Assert.Equal(0, Record("ESport_" + (i + 2)).endsAt);
        }
    }

    [Fact]
    public void LeaderboardFromTheTournamentsShowsThePostedRatingOnThePlayersRow()
    {
        CityMapPanel map = StartAtCityMap();
        ESportTabElement tab = StartBasicTournament(map);
        tab.OnSpeedupButton();
        EngineLoop.Run(3);
        // The reward is collected before the leaderboard opens, so the row is read after the
        // tournament has been settled.
        Assert.IsType<ESportRewardPanel>(ScreenController.Instance.GetTop()).OnCollectButton();

        ScreenController.Instance.GetExistPanel<ESportPanelNew>().OnLeaderboardClick();
        LeaderboardPanel board = Assert.IsType<LeaderboardPanel>(ScreenController.Instance.GetTop());
        board.OnBasicTabActivated();
        LeaderboardTabView view = board.GetComponentsInChildren<LeaderboardTabView>(true)[0];
        view.OnAllTimeTabActicatad();
        // Three frames let the all-time board load before its rows are read.
        EngineLoop.Run(3);

        // Rows without a model are empty views; exactly one may hold an entry, and it must be this
        // player with the stored rating.
        LeaderboardItemModel row = Assert.Single(view.GetComponentsInChildren<LeaderboardItemView>(true), item => item.GetModel != null).GetModel;
        Assert.Equal("Gamer One", row.Name);
        Assert.Equal(PlayerData.Instance.DataModel.ESportsRaiting.GetRaiting("ESport_1"), row.Score);
        Assert.True(row.IsCurrentPlayer);
    }

    [Fact]
    public void GameCenterLinkFailsOnThePanelAndAGoogleAccountLinksAndUnlinks()
    {
        AccountPanel account = OpenAccount(StartAtCityMap());
        account.OnGameCenterConnectButtonClick();
        EngineLoop.Run(3);
        // The Game Center attempt fails, and the popup names the service through the GAME_CENTER
        // text passed as its format argument.
        ConfirmPopupPanel failed = Popup(StringKey.ACCOUNT_CANT_LOAD, LocalizationProvider.GetString(StringKey.GAME_CENTER));
        // Every button on the panel, inactive ones included, must be usable again after the
        // failure.
        Assert.All(account.GetComponentsInChildren<UnityEngine.UI.Button>(true), button => Assert.True(button.interactable));
        failed.OnOk();

        bool linked = false;
        // Linking goes through AccountManager directly rather than the panel; the error callback
        // fails the test with the server's message.
        PlayerData.Instance.AccountManager.LinkWithGoogle("auth-g1", () => linked = true, error => Assert.Fail(error.ErrorMessage));
        RunUntil(() => linked);
        // The account info is fetched again, and the wait below polls until the link shows in
        // AccountLinkedWithGoogle.
        PlayerData.Instance.GetAccountInfo(null);
        RunUntil(() => PlayerData.Instance.AccountManager.AccountLinkedWithGoogle());

        account.OnGoogleConnectButtonClick();
        // With Google linked, the button opens a confirmation whose cancel leads to the unlink the
        // wait below expects.
        Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop()).OnCancel();
        RunUntil(() => !PlayerData.Instance.AccountManager.AccountLinkedWithGoogle());
        Popup(StringKey.ACCOUNT_SUCCESS_UNLINKED, LocalizationProvider.GetString(StringKey.GOOGLE));
    }

    [Fact]
    public void NamePromptReturnsAfterATooShortOrProfaneNameAndCancelLeavesTheTournaments()
    {
        CityMapPanel map = StartAtCityMap();
        // With a squaddie down the arena tutorial waits, so the prompt stands alone.
        PlayerData.Instance.DataModel.Characters.DieInBattle("GAMER");
        map.OnESportButtonClicked();
        // The name abc is refused as too short and echoed in the popup, after which the prompt
        // comes back for another name.
        Type("abc");
        Popup(StringKey.ESPORT_INPUT_NAME_TOO_SHORT_DESCRIPTION, "abc").OnOk();
        // A profane name is refused the same way, with its own popup echoing the name.
        Type("bullshit");
        Popup(StringKey.ESPORT_PROFANE_NAME_DESCRIPTION, "bullshit").OnOk();

        // Cancelling the prompt sets no display name and opens no tournaments panel, leaving the
        // city map on top.
        Assert.IsType<InputPopupPanel>(ScreenController.Instance.GetTop()).OnCancel();

        Assert.True(string.IsNullOrEmpty(PlayerData.Instance.AccountManager.DisplayName));
        Assert.Null(ScreenController.Instance.GetExistPanel<ESportPanelNew>());
        Assert.IsType<CityMapPanel>(ScreenController.Instance.GetTop());
    }

    [Fact]
    public void StartIsRefusedWithoutAFullLivingSquadTicketsOrAConnectionAndSpendsNothing()
    {
        CityMapPanel map = StartAtCityMap();
        ESportTabElement tab = OpenTournaments(map, "Gamer One").SelectedESportTab;
        // Three filled slots are refused, with the minimum of four passed to the message.
        FillSquad(tab, 3);
        tab.OnStartESportBattleClick();
        EngineLoop.Run(3);
        Popup(StringKey.ESPORT_MIN_ACTOR, 4).OnOk();

        PlayerData.Instance.DataModel.Characters.OpenCharacter("MasterOV_chef");
        FillSquad(tab);
        // INTERN's death makes the full squad refuse to start with the dead-squaddie message.
        PlayerData.Instance.DataModel.Characters.DieInBattle("INTERN");
        tab.OnStartESportBattleClick();
        EngineLoop.Run(3);
        Popup(StringKey.SQUADIES_DEAD).OnOk();

        PlayerData.Instance.DataModel.Characters.Resurect("INTERN");
        // Using three tickets leaves none, which the ticket refusal below needs.
        PlayerData.Instance.DataModel.Tickets.UseTickets(TicketType.ESport_1, 3);
        tab.OnStartESportBattleClick();
        EngineLoop.Run(3);
        Popup(StringKey.ESPORT_MIN_TICKETS).OnCancel();

        PlayerData.Instance.DataModel.Tickets.AddTickets(TicketType.ESport_1, 1);
        // Progress is saved locally before the connection is cut, and the start then fails on the
        // connection.
        PlayerData.Instance.SaveLocal();
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", "1");
        tab.OnStartESportBattleClick();
        EngineLoop.Run(3);
        Popup(StringKey.ESPORT_NO_INTERNET_DESCRIPTION);

        // None of the refusals spent anything: the tab is still in setup, no end time was set and
        // the one added ticket remains.
        Assert.Equal(EsportState.SetupEsport, tab.State);
        Assert.Equal(0, Record("ESport_1").endsAt);
        Assert.Equal(1, PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1));
    }

    [Fact]
    public void RunningTournamentSurvivesARestartAndIsCollectedOnlyOnceItsTimeIsUp()
    {
        CityMapPanel map = StartAtCityMap();
        ESportTabElement tab = StartBasicTournament(map);
        string[] squad = Record("ESport_1").actorsIds.ToArray();
        // Collecting before the end time leaves the tournament running.
        tab.OnCollectButtonClick();
        Assert.Equal(EsportState.InProcess, tab.State);

        // NewProcess restarts the game, so the tournament, its state and its squad must come back
        // from saved data.
        NewProcess();
        map = StartAtCityMap();
        map.OnESportButtonClicked();
        // No name prompt appears this time, so the tournaments panel is on top straight away.
        ESportPanelNew panel = Assert.IsType<ESportPanelNew>(ScreenController.Instance.GetTop());
        Assert.Equal(EsportState.InProcess, panel.SelectedESportTab.State);
        Assert.Equal(squad, Record("ESport_1").actorsIds);

        // The tournament's end time passes while the player is away from the tournaments.
        Record("ESport_1").endsAt = TimeUtil.GetTimeFromDateInSeconds(TimeUtil.UtcNow) - 1;
        // Going back and reopening makes the tab read the new end time and offer collection.
        panel.OnClickBackButton();
        map.OnESportButtonClicked();
        tab = Assert.IsType<ESportPanelNew>(ScreenController.Instance.GetTop()).SelectedESportTab;
        Assert.Equal(EsportState.ReadyToComplite, tab.State);
        int coins = Coins;
        tab.OnCollectButtonClick();
        EngineLoop.Run(3);

        Assert.IsType<ESportRewardPanel>(ScreenController.Instance.GetTop());
        Assert.Equal(EsportState.SetupEsport, tab.State);
        // The coins gained equal what the eSport_end event reports as awarded.
        Assert.Equal(coins + Awarded("CoinsAwarded"), Coins);
        // A second completion of the same tournament returns null, so the reward cannot be taken
        // twice.
        Assert.Null(PlayerData.Instance.DataModel.ESports.CompliteTournament("ESport_1"));
    }

    [Fact]
    public void SpeedupShortOfCoinsSendsToTheShopWithoutGemsAndOtherwiseTakesGemsForTheRest()
    {
        CityMapPanel map = StartAtCityMap();
        ESportTabElement tab = StartBasicTournament(map);
        // RemoveCash leaves exactly 2 coins and no gems.
        PlayerData.Instance.DataModel.RemoveCash(new Cash(Coins - 2, Gems));

        tab.OnSpeedupButton();
        // With 2 coins the speedup is refused with the message formatted by Cash(3, 0); cancelling
        // keeps the tournament running and the coins untouched.
        Popup(StringKey.NOT_ENOUGH_CASH_DESCRIPTION, new Cash(3, 0)).OnCancel();
        Assert.Equal(EsportState.InProcess, tab.State);
        Assert.Equal(2, Coins);

        PlayerData.Instance.DataModel.AddCash(new Cash(0, 1));
        tab.OnSpeedupButton();
        // With one gem added, the popup offers to cover the rest with Cash(0, 1), and accepting
        // pays with both currencies.
        Popup(StringKey.NOT_ENOUGH_CASH_USE_GEMS, new Cash(0, 1)).OnOk();
        EngineLoop.Run(3);

        Assert.IsType<ESportRewardPanel>(ScreenController.Instance.GetTop());
        // Both balances equal the awards alone, so the speedup took all 2 coins and the 1 gem
        // before the reward was added.
        Assert.Equal(Awarded("CoinsAwarded"), Coins);
        Assert.Equal(Awarded("GemsAwarded"), Gems);
    }

    [Fact]
    public void LeaderboardTellsAnEmptyBoardFromOneThatFailedToLoad()
    {
        CityMapPanel map = StartAtCityMap();
        OpenTournaments(map, "Gamer One").OnLeaderboardClick();
        LeaderboardPanel board = Assert.IsType<LeaderboardPanel>(ScreenController.Instance.GetTop());
        board.OnGoatTabActivated();
        LeaderboardTabView view = board.GetComponentsInChildren<LeaderboardTabView>(true)[0];
        view.OnDailyTabActicatad();
        EngineLoop.Run(3);
        // A board that loads with no entries shows the empty text.
        Assert.True(Shows(board, LocalizationProvider.GetString(StringKey.LEADERBOARD_EMPTY)));

        // With the connection cut, the weekly board shows the load failure instead, and not the
        // empty text.
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", "1");
        view.OnWeekTabActicatad();
        EngineLoop.Run(3);
        Assert.True(Shows(board, LocalizationProvider.GetString(StringKey.LEADERBOARD_FAIL_LOAD)));
        Assert.False(Shows(board, LocalizationProvider.GetString(StringKey.LEADERBOARD_EMPTY)));
    }

    [Fact]
    public void GoogleAccountLinkedElsewhereIsRefusedAndLoggingInWithItLoadsThatProgressForGood()
    {
        StartAtCityMap();
        // 1000 coins are added and saved before the Google link, so this progress belongs to the
        // linked account.
        PlayerData.Instance.DataModel.AddCash(new Cash(1000, 0));
        PlayerData.Instance.SaveAll();
        bool linked = false;
        PlayerData.Instance.AccountManager.LinkWithGoogle("auth-g1", () => linked = true, error => Assert.Fail(error.ErrorMessage));
        RunUntil(() => linked);
        // PlayFab id of the account that owns the Google link, compared against the second device
        // below.
        string owner = AccountManager.PlayFabId;

        NewProcess();
        // A new data folder makes the restarted game a second device with its own local data, so
        // it logs in under a different PlayFab id.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", System.IO.Path.Combine(dataFolder, "second-device"));
        StartAtCityMap();
        Assert.NotEqual(owner, AccountManager.PlayFabId);
        PlayFab.PlayFabError refused = null;
        PlayerData.Instance.AccountManager.LinkWithGoogle("auth-g1", () => Assert.Fail("linked twice"), error => refused = error);
        RunUntil(() => refused != null);
        // Linking a Google account already linked to another account fails with
        // LinkedAccountAlreadyClaimed.
        Assert.Equal(PlayFab.PlayFabErrorCode.LinkedAccountAlreadyClaimed, refused.Error);

        bool loaded = false;
        PlayerData.Instance.AccountManager.LoginWithGoogle("auth-g1", result => loaded = true, error => Assert.Fail(error.ErrorMessage));
        // Logging in with Google switches to the owning account; 1500 is the balance saved there,
        // the starting coins plus the 1000 added.
        RunUntil(() => loaded && Coins == 1500);
        // Extra frames let the switched account settle before the next restart.
        EngineLoop.Run(5);

        NewProcess();
        StartAtCityMap();
        // After another restart the second device stays on the owner's account and balance.
        Assert.Equal(owner, AccountManager.PlayFabId);
        Assert.Equal(1500, Coins);
    }

    [Fact]
    public void AccountPanelAsksForPlayGamesAndOfflineOffersASyncUntilTheServerAnswers()
    {
        AccountPanel account = OpenAccount(StartAtCityMap());
        account.OnGoogleConnectButtonClick();
        // Without Play Games installed the popup asks for it, and OK opens its store page before
        // the link fails.
        Popup(StringKey.REQUIRE_GPG_DESC).OnOk();
        Assert.Equal("market://details?id=com.google.android.play.games", Application.LastOpenedURL);
        Popup(StringKey.ACCOUNT_CANT_LOAD, LocalizationProvider.GetString(StringKey.GOOGLE)).OnOk();

        // A link that cannot reach the server fails on the panel and leaves its buttons usable.
        Environment.SetEnvironmentVariable("ANDROID_INSTALLED_PACKAGES", "com.google.android.play.games");
        // The environment variable marks Play Games as installed and SignInForTest signs in, so
        // the failure comes from the cut connection.
        GooglePlayGames.PlayGamesPlatform.SignInForTest("g1");
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", "1");
        account.OnGoogleConnectButtonClick();
        RunUntil(() => ScreenController.Instance.GetTop() is ConfirmPopupPanel);
        Popup(StringKey.ACCOUNT_CANT_LOAD, LocalizationProvider.GetString(StringKey.GOOGLE)).OnOk();
        Assert.All(account.GetComponentsInChildren<UnityEngine.UI.Button>(true), button => Assert.True(button.interactable));

        // A ServiceUnavailable error is passed to ProcessError, after which the Game Center button
        // offers a sync instead of a link.
        AccountManager.ProcessError(new PlayFab.PlayFabError { Error = PlayFab.PlayFabErrorCode.ServiceUnavailable }, null);
        account.OnGameCenterConnectButtonClick();
        Popup(StringKey.ACCOUNT_LOAD_SYNC_MSG).OnOk();
        EngineLoop.Run(3);
        // The sync fails while offline; clearing the variable before OK lets the retry reach the
        // server.
        Popup(StringKey.ACCOUNT_FAIL_SYNC_SERVER);
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", null);
        Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop()).OnOk();
        EngineLoop.Run(5);

        Popup(StringKey.ACCOUNT_SUCCESS_SYNC_SERVER);
        // The successful sync leaves the player logged in and every panel button usable.
        Assert.True(AccountManager.UserLogedIn);
        Assert.All(account.GetComponentsInChildren<UnityEngine.UI.Button>(true), button => Assert.True(button.interactable));
    }

    [Fact]
    public void GoogleLinksFromTheAccountPanelLoadsThatProgressOnASecondDeviceAndUnlinksThere()
    {
        // Play Games is marked installed and signed in before the game starts, so the first Google
        // click links without asking for the app.
        Environment.SetEnvironmentVariable("ANDROID_INSTALLED_PACKAGES", "com.google.android.play.games");
        GooglePlayGames.PlayGamesPlatform.SignInForTest("g1");
        AccountPanel account = OpenAccount(StartAtCityMap());
        PlayerData.Instance.DataModel.AddCash(new Cash(1000, 0));
        PlayerData.Instance.SaveAll();
        account.OnGoogleConnectButtonClick();
        RunUntil(() => ScreenController.Instance.GetTop() is ConfirmPopupPanel);
        Popup(StringKey.ACCOUNT_SUCCESS_LINKED, LocalizationProvider.GetString(StringKey.GOOGLE)).OnOk();
        // Five frames after OK let the link land before it is checked.
        EngineLoop.Run(5);
        Assert.True(PlayerData.Instance.AccountManager.AccountLinkedWithGoogle());
        string owner = AccountManager.PlayFabId;

        NewProcess();
        // The new data folder gives a second device with its own PlayFab id.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", System.IO.Path.Combine(dataFolder, "second-device"));
        account = OpenAccount(StartAtCityMap());
        Assert.NotEqual(owner, AccountManager.PlayFabId);
        account.OnGoogleConnectButtonClick();
        RunUntil(() => ScreenController.Instance.GetTop() is ConfirmPopupPanel);
        // On this device the Google link is found on another account; the popup's arguments are
        // the Google name and a line break, and OK loads that account.
        Popup(StringKey.ACCOUNT_LINKED_ON_OTHER_DEVICE, LocalizationProvider.GetString(StringKey.GOOGLE), Environment.NewLine).OnOk();
        RunUntil(() => ScreenController.Instance.GetTop() is ConfirmPopupPanel);
        Popup(StringKey.ACCOUNT_SUCCESS_LOADED, LocalizationProvider.GetString(StringKey.GOOGLE)).OnOk();
        Assert.Equal(owner, AccountManager.PlayFabId);
        // 1500 coins, the first device's saved balance, arrive once the loaded progress is
        // applied.
        RunUntil(() => Coins == 1500);

        account.OnGoogleConnectButtonClick();
        // Cancelling the confirmation unlinks Google on this device too.
        Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop()).OnCancel();
        RunUntil(() => !PlayerData.Instance.AccountManager.AccountLinkedWithGoogle());
        Popup(StringKey.ACCOUNT_SUCCESS_UNLINKED, LocalizationProvider.GetString(StringKey.GOOGLE));
    }
}
