/*
 * Drives the game from a fresh start through its panels and event system, then checks what reached
 * the platform services: achievements loaded back through Social, the event lists kept by Unity
 * Analytics and Firebase, the server's saved state file, the Everyplay recording flags, the
 * recorded notification calls and the log. The helpers open the theatre and read its cards, read
 * one achievement's counter, load the reported achievements and pick the SetNotification calls out
 * of the notification log. NewProcess restarts the game on the same saved data. The
 * PLAYFAB_STUB_OFFLINE environment variable keeps the server unreachable until it is cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Firebase.Analytics;
using Firebase.DynamicLinks;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;
using UnityAnalytics = UnityEngine.Analytics.Analytics;

/// <summary>Achievements, analytics, the video theatre, recording, reminders and dynamic links.</summary>
public class ServicesTests : GameTest
{
    /// <summary>
    /// Id under which the theatre achievement is expected on the platform; it is compared with the
    /// ids that Reported returns.
    /// </summary>
    private const string THEATRE_ACHIEVEMENT = "YOUR_ACHIEVEMENT_ID_01";
    /// <summary>The platform account of this test's player.</summary>
    private readonly string player = Guid.NewGuid().ToString("N");

    /// <summary>
    /// Taps the theatre button and runs five engine frames so the panel can open and add its cards.
    /// It then reads the RSSPanel's private addedCards list by reflection, and tests index into it
    /// at once.
    /// </summary>
    private static List<RSSVideoCard> OpenTheatre(CityMapPanel _map)
    {
        _map.OnRSSTheatreButtonClicked();
        EngineLoop.Run(5);
        return Field<List<RSSVideoCard>>(ScreenController.Instance.GetExistPanel<RSSPanel>(), "addedCards");
    }

    /// <summary>
    /// Reads the saved counter of the first achievement entry of the given type.
    /// </summary>
    private static int Achievement(AchievementType _type)
    {
        return PlayerData.Instance.DataModel.Achievements.Achievements.Find(a => a.type == _type).Value;
    }

    /// <summary>
    /// The result is read right after the call, so it is filled only if the callback runs before
    /// LoadAchievements returns; otherwise null comes back.
    /// </summary>
    private static IAchievement[] Reported()
    {
        IAchievement[] reported = null;
        Social.LoadAchievements(a => reported = a);
        return reported;
    }

    /// <summary>
    /// Returns the argument arrays of the SetNotification calls only. The tests read index 0 as the
    /// notification type, index 1 as the delay in milliseconds and index 2 as the text.
    /// </summary>
    private static List<object[]> Scheduled()
    {
        return AndroidJavaObject.NotificationCalls.Where(c => c.Key == "SetNotification").Select(c => c.Value).ToList();
    }

    // ---- one test per job ----

    [Fact]
    public void WatchingATheatreVideoEarnsTheAchievementOnceAndReportsItToThePlatform()
    {
        // Signed in before the video, so the achievement is reported as soon as it completes.
        Social.SignInForTest(player);
        List<RSSVideoCard> cards = OpenTheatre(StartToCityMap());

        // One tap completes it: the counter goes to 1 and exactly one completed report is loaded.
        cards[0].OnButtonClick();
        Assert.Equal(1, Achievement(AchievementType.VideoInTheater));
        IAchievement reported = Assert.Single(Reported());
        Assert.Equal(THEATRE_ACHIEVEMENT, reported.id);
        Assert.True(reported.completed);

        // Done: neither another video now nor after a restart counts again.
        cards[1].OnButtonClick();
        // Restarts on the same saved data; the counter still reading 1 after another tap shows the
        // completed state was saved, not reset.
        NewProcess();
        OpenTheatre(StartToCityMap())[0].OnButtonClick();
        Assert.Equal(1, Achievement(AchievementType.VideoInTheater));
    }

    [Fact]
    public void TheFirstTutorialEventReachesPlayFabUnityAnalyticsAndFirebase()
    {
        // Reaching the city map passes the tutorial start, which must send tutorial_started to all
        // three services.
        StartToCityMap();

        Assert.Contains(UnityAnalytics.Events, e => e.Key == "tutorial_started");
        Assert.Contains(FirebaseAnalytics.Events, e => e.Key == "tutorial_started");
        // The server keeps its state in this JSON file under dataFolder. The event must be stored
        // with the PlayFabId of the logged-in account.
        JObject state = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "server", "state.json")));
        Assert.Contains(state["Events"], e => (string)e["EventName"] == "tutorial_started" && (string)e["PlayFabId"] == AccountManager.PlayFabId);
    }

    [Fact]
    public void TheTheatreListsTheServersVideosNewestFirstAndOpensTheTappedOne()
    {
        List<RSSVideoCard> cards = OpenTheatre(StartToCityMap());

        // Both titles come from the server's video list and must appear newest first; videoTitle
        // is a private field of each card.
        Assert.Equal(new[] { "E-sport finals highlights", "Squad tactics for beginners" }, cards.Select(c => Field<TextMeshProUGUI>(c, "videoTitle").text));
        cards[1].OnButtonClick();
        Assert.Equal("https://example.com/rss/squad-tactics", Application.LastOpenedURL);
    }

    [Fact]
    public void ABattleIsRecordedAndItsReplayShown()
    {
        // The theatre is opened first because the replays button used at the end is on its
        // RSSPanel.
        OpenTheatre(StartToCityMap());
        EveryplayWraper recorder = EveryplayWraper.Instance;
        Assert.True(recorder.RecordIsSuported);

        // The battle's own calls: SimpleGameMode.InitGame, its pause and resume, GameManager.FinishGame.
        GameFlowManager.StartGame();
        // Starting a game begins recording, and pausing and resuming the game must pause and
        // resume the recording with it.
        Assert.True(Everyplay.IsRecording);
        GameFlowManager.PauseGame();
        Assert.True(Everyplay.IsPaused);
        GameFlowManager.ContinueGame();
        Assert.False(Everyplay.IsPaused);
        GameFlowManager.EndGame();

        // Ending the game stops recording and leaves a replay ready to share.
        Assert.False(Everyplay.IsRecording);
        Assert.True(recorder.IsReplayVideoReady);
        recorder.ShowSharingModal();
        // Shown holds what Everyplay last displayed. The sharing modal shows the last recording,
        // while the replays button shows the game feed.
        Assert.Equal("lastRecording", Everyplay.Shown);
        ScreenController.Instance.GetExistPanel<RSSPanel>().OnReplaysButtonClick();
        Assert.Equal("/feed/game", Everyplay.Shown);
    }

    [Fact]
    public void RemindersAreScheduledWhenTheAppGoesToTheBackgroundAndClearedOnReturn()
    {
        StartToCityMap();
        // The first notification call made during start clears the notifications already showing.
        Assert.Equal("ClearShowingNotifications", AndroidJavaObject.NotificationCalls[0].Key);
        // Emptying the log makes the checks below see only the calls caused by the pause.
        AndroidJavaObject.NotificationCalls.Clear();

        // Sends OnApplicationPause(true) to every listener, as when the app goes to the
        // background.
        EngineLoop.Broadcast("OnApplicationPause", true);
        object[] retention = Scheduled().Single(c => (int)c[0] == (int)LocalPushNotificationType.Retention);
        // The delay is in milliseconds: 47 hours is 169200000 and 48 hours is 172800000, so any
        // retention delay within that hour passes.
        Assert.InRange((long)retention[1], 47 * 3600000L, 48 * 3600000L);
        Assert.Equal("We miss you", retention[2]);
        Assert.Contains(Scheduled(), c => (int)c[0] == (int)LocalPushNotificationType.DailyReward);

        AndroidJavaObject.NotificationCalls.Clear();
        EngineLoop.Broadcast("OnApplicationPause", false);
        // Coming back makes exactly one notification call, which is the clear.
        Assert.Equal("ClearShowingNotifications", Assert.Single(AndroidJavaObject.NotificationCalls).Key);
    }

    [Fact]
    public void ADynamicLinkThatOpensTheAppIsReceived()
    {
        StartToCityMap();
        var logs = new List<string>();
        // Collects log text from this point on; messages written during start are not captured.
        Application.logMessageReceived += (text, stack, type) => logs.Add(text);

        DynamicLinks.ReceiveForTest("https://squads.page.link/invite?code=42");

        Assert.Contains("Received dynamic link https://squads.page.link/invite?code=42", logs);
    }

    // ---- the rules these rest on ----

    [Fact]
    public void AnAchievementEarnedSignedOutIsReportedOnlyWhenReplayedAfterSignIn()
    {
        // Nobody is signed in yet, so the earned achievement is only counted locally.
        OpenTheatre(StartToCityMap())[0].OnButtonClick();
        Assert.Equal(1, Achievement(AchievementType.VideoInTheater));

        Social.SignInForTest(player);
        // Signing in by itself reports nothing.
        Assert.Empty(Reported());
        // What the account managers call after a sign-in: only finished achievements are sent.
        AchievementManager.SendComplitedAchievementsToSocialNetwork();
        // Replaying the completed achievements sends exactly the theatre one, under its platform
        // id.
        Assert.Equal(THEATRE_ACHIEVEMENT, Assert.Single(Reported()).id);
    }

    [Fact]
    public void TheGOATAchievementsCountOnlyGOATSquaddies()
    {
        CityMapPanel map = StartToCityMap(true);
        // The six taps open the parcel, and the wait ends once its SCIENTIST has been granted.
        map.subInventoryPanel.OnParcelElementClick();
        for (int i = 0; i < 6; i++)
            Panel<ParcelOpenPanel>().OnParcelClick();
        RunUntil(() => PlayerData.Instance.DataModel.Characters.HasCharacterById("SCIENTIST"));
        // SCIENTIST from the parcel leaves the GOAT drop counter at 0. Opening MasterOV_squadTest
        // with true raises it to 1.
        Assert.Equal(0, Achievement(AchievementType.GOATSquaddieDropFromParcel));
        PlayerData.Instance.DataModel.Characters.OpenCharacter("MasterOV_squadTest", true);
        Assert.Equal(1, Achievement(AchievementType.GOATSquaddieDropFromParcel));

        foreach (string id in new[] { "SCIENTIST", "MasterOV_squadTest" })
        {
            ActorModel actor = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(id, 0);
            // Each id becomes its level 0 actor model and is sent as a global resurrection event;
            // two resurrections are expected to count once.
            EventsSystem.ProccessEvent(new ActorResurrectedEvent { eventType = SystemEventType.Global, updatedActor = actor });
        }
        Assert.Equal(1, Achievement(AchievementType.ResurrectADeceasedGOAT));
    }

    [Fact]
    public void EveryTournamentMustBeLaunchedOnceForTheArenaAchievement()
    {
        Social.SignInForTest(player);
        StartToCityMap();

        // Five launches include a repeat and two ids outside ESport_1 to ESport_4. The expected 5
        // and later 15 fit one bit per tournament: ESport_1 is 1 and ESport_3 is 4, making 5,
        // while the repeat, ESport_0 and ESport_x add nothing. ESport_2 (2) and ESport_4 (8) then
        // bring it to 15.
        foreach (string id in new[] { "ESport_1", "ESport_1", "ESport_3", "ESport_0", "ESport_x" })
        {
            EventsSystem.ProccessEvent(new EsportLaunchedStatisticEvent { ESportId = id });
        }
        Assert.Equal(5, Achievement(AchievementType.PlayAllTurnamentsInArena));
        // Not every tournament has been launched yet, so nothing is reported.
        Assert.Empty(Reported());

        EventsSystem.ProccessEvent(new EsportLaunchedStatisticEvent { ESportId = "ESport_2" });
        EventsSystem.ProccessEvent(new EsportLaunchedStatisticEvent { ESportId = "ESport_4" });
        Assert.Equal(15, Achievement(AchievementType.PlayAllTurnamentsInArena));
        // Reaching 15 reports the achievement once, under its _15 id.
        Assert.Equal("YOUR_ACHIEVEMENT_ID_15", Assert.Single(Reported()).id);
    }

    [Fact]
    public void RoundAchievementsCountOnlyTheirOwnKindOfRound()
    {
        StartToCityMap();
        SquadBonusModel bonus = SettingsProvider.Instance.SquadsBonus.ListOfSquadBonus[0];

        // The middle round starts with no bonus at all; both counters must cope with null and
        // still read 3 afterwards.
        EventsSystem.ProccessEvent(new RoundStartStatisticEvent { startBonues = new SquadBonusMatchModel(bonus, 3) });
        EventsSystem.ProccessEvent(new RoundStartStatisticEvent { startBonues = null });
        EventsSystem.ProccessEvent(new RoundStartStatisticEvent { startBonues = new SquadBonusMatchModel(bonus, 2) });
        Assert.Equal(3, Achievement(AchievementType.TwoBonusesGameStart));
        Assert.Equal(3, Achievement(AchievementType.FourActorBonusGameStart));

        // A survival round that lost an actor on Nightmare counts for neither survival
        // achievement. A boss round won with no actors lost counts for the boss one.
        EventsSystem.ProccessEvent(new RoundPlayedStatisticEvent { objective = GameObjective.Survival, actorsDeadInSnake = 1, difficulty = GameDifficulty.Nightmare });
        EventsSystem.ProccessEvent(new RoundPlayedStatisticEvent { objective = GameObjective.Boss, actorsDeadInSnake = 0, isVistory = true });
        Assert.Equal(0, Achievement(AchievementType.RoundInSurvivalModeWithoutLoosingActor));
        Assert.Equal(0, Achievement(AchievementType.SurviveRoundOfHardcode));
        Assert.Equal(1, Achievement(AchievementType.BossFightWithoutDamageFromBoss));

        // The same kind of event routed to battle processors reaches no achievement.
        EventsSystem.ProccessEvent(new RoundPlayedStatisticEvent { objective = GameObjective.Survival, eventType = SystemEventType.Battle });
        Assert.Equal(0, Achievement(AchievementType.RoundInSurvivalModeWithoutLoosingActor));
    }

    [Fact]
    public void AnalyticsEventsAreSentOnlyWhenLoggedInWithTheirValuesTyped()
    {
        PlayFab.PlayFabError error = null;
        // Before any login, the post fails through its error callback with ServiceUnavailable, and
        // nothing reaches Unity Analytics either.
        PlayfabWrapper.PostCustomEvent("before_login", new Dictionary<string, object>(), null, e => error = e);
        Assert.Equal(PlayFab.PlayFabErrorCode.ServiceUnavailable, error.Error);
        Assert.Empty(UnityAnalytics.Events);

        StartToCityMap();
        bool posted = false;
        // Holds one value of each kind the conversion must handle: int, float, ulong, null and
        // string.
        var body = new Dictionary<string, object> { { "Count", 3 }, { "Power", 1.5f }, { "Big", 7UL }, { "Bonus", null }, { "Name", "x" } };
        PlayfabWrapper.PostCustomEvent("custom", body, r => posted = true);
        RunUntil(() => posted);

        Parameter[] sent = FirebaseAnalytics.Events.Single(e => e.Key == "custom").Value;
        // Firebase gets typed parameters: the int as long 3, the float as double 1.5, the ulong as
        // the string "7", null as the string "Null", and the string unchanged.
        Assert.Equal(new object[] { 3L, 1.5d, "7", "Null", "x" }, sent.Select(p => p.Value));
        // Unity Analytics keeps the int as an int.
        Assert.Contains(UnityAnalytics.Events, e => e.Key == "custom" && (int)e.Value["Count"] == 3);
    }

    [Fact]
    public void TheTheatreShowsANoticeForMissingOrBadVideosAndSortsUndatedOnesLast()
    {
        CityMapPanel map = StartToCityMap();
        string titleData = Path.Combine(dataFolder, "server", "TitleData.json");
        // Writes new title data for the server, reopens the theatre and returns the notice text
        // shown.
        Func<string, string> open = data =>
        {
            File.WriteAllText(titleData, data);
            RSSPanel panel = ScreenController.Instance.GetExistPanel<RSSPanel>();
            // Blanks the notice on an already open panel, so a notice left from the previous call
            // cannot pass the next assertion.
            if (panel != null)
            {
                Field<TextMeshProUGUI>(panel, "noVideosText").text = string.Empty;
            }
            OpenTheatre(map);
            return Field<TextMeshProUGUI>(ScreenController.Instance.GetExistPanel<RSSPanel>(), "noVideosText").text;
        };

        // Without an RSSTheater key the notice stays empty.
        Assert.Equal(string.Empty, open("{}"));
        // An empty value, a list with no videos and a value that is not JSON each show the notice.
        Assert.Equal("No videos, try again later", open("{\"RSSTheater\": \"\"}"));
        Assert.Equal("No videos, try again later", open("{\"RSSTheater\": \"{\\\"videos\\\": []}\"}"));
        Assert.Equal("No videos, try again later", open("{\"RSSTheater\": \"not json\"}"));

        // One entry's date cannot be parsed; it must sort after both dated entries, which stay
        // newest first.
        open("{\"RSSTheater\": \"{\\\"videos\\\": [{\\\"videoTitle\\\": \\\"undated\\\", \\\"publishedAt\\\": \\\"soon\\\"}, "
            + "{\\\"videoTitle\\\": \\\"old\\\", \\\"publishedAt\\\": \\\"2017-01-01T00:00:00Z\\\"}, {\\\"videoTitle\\\": \\\"new\\\", \\\"publishedAt\\\": \\\"2018-01-01T00:00:00Z\\\"}]}\"}");
        List<RSSVideoCard> cards = Field<List<RSSVideoCard>>(ScreenController.Instance.GetExistPanel<RSSPanel>(), "addedCards");
        Assert.Equal(new[] { "new", "old", "undated" }, cards.Select(c => Field<TextMeshProUGUI>(c, "videoTitle").text));
    }

    [Fact]
    public void TheTheatreOffersARetryWhenTheServerIsUnreachable()
    {
        CityMapPanel map = StartToCityMap();
        // With the server unreachable the theatre adds no cards, and ten more frames bring up the
        // retry popup.
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", "1");
        Assert.Empty(OpenTheatre(map));
        EngineLoop.Run(10);
        ConfirmPopupPanel popup = ScreenController.Instance.GetExistPanel<ConfirmPopupPanel>();
        Assert.True(popup.IsShown);

        // The server is reachable again before OK, so the retry loads the two videos the default
        // data holds.
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", null);
        popup.OnOk();
        EngineLoop.Run(10);
        Assert.Equal(2, Field<List<RSSVideoCard>>(ScreenController.Instance.GetExistPanel<RSSPanel>(), "addedCards").Count);
    }

    [Fact]
    public void RecordingTurnedOffInSettingsRecordsNothing()
    {
        CityMapPanel map = StartToCityMap();
        // Opens settings, turns the replay toggle off and applies it through the panel's handler;
        // the battle after that neither records nor leaves a replay.
        map.OnSettingsButtonClicked();
        EngineLoop.Run(2);
        SettingsMenuPanel settings = ScreenController.Instance.GetExistPanel<SettingsMenuPanel>();
        Field<Toggle>(settings, "replayToggle").isOn = false;
        settings.OnReplayButtonClick();

        GameFlowManager.StartGame();
        Assert.False(Everyplay.IsRecording);
        GameFlowManager.EndGame();
        Assert.False(EveryplayWraper.Instance.IsReplayVideoReady);
    }

    [Fact]
    public void RemindersFollowTheLatestTournamentAndRevivalAndSkipAnOverdueDailyReward()
    {
        StartToCityMap();
        PlayerDataModel data = PlayerData.Instance.DataModel;
        // Times are in seconds: the three records end a minute ago, in three hours and in one
        // hour.
        long now = TimeUtil.GetTimeFromDateInSeconds(DateTime.UtcNow);
        data.ESports.EsportsRecords.Add(new ESportsRecord { ID = "ESport_1", endsAt = now - 60 });
        data.ESports.EsportsRecords.Add(new ESportsRecord { ID = "ESport_2", endsAt = now + 3 * 3600 });
        data.ESports.EsportsRecords.Add(new ESportsRecord { ID = "ESport_3", endsAt = now + 3600 });
        // Both characters die, and the second has 600 taken off its death time, so the first one
        // revives later.
        CharacterModel first = data.Characters.Characters[0];
        CharacterModel second = data.Characters.Characters[1];
        first.DieInBattle();
        second.DieInBattle();
        second.ReduceDeathTime(600);
        data.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-2);
        // Milliseconds until the first character revives, measured before the pause, so the
        // scheduled delay can only equal it or be slightly less.
        long revival = (long)(first.DeathEndsAtDateTime - DateTime.UtcNow).TotalMilliseconds;

        EngineLoop.Broadcast("OnApplicationPause", true);

        // A daily reward last taken two days ago gets no reminder.
        Assert.DoesNotContain(Scheduled(), c => (int)c[0] == (int)LocalPushNotificationType.DailyReward);
        object[] esport = Scheduled().Single(c => (int)c[0] == (int)LocalPushNotificationType.ESport);
        // The tournament reminder follows the record that ends latest, 10800000 ms away, with 5
        // seconds allowed for elapsed time.
        Assert.InRange((long)esport[1], 3 * 3600000L - 5000, 3 * 3600000L);
        object[] revive = Scheduled().Single(c => (int)c[0] == (int)LocalPushNotificationType.DeathTicket);
        // The revival reminder follows the character who revives last, again within 5 seconds.
        Assert.InRange((long)revive[1], revival - 5000, revival);
    }
}
