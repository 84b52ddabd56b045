using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh install on a fresh device with a fresh game server: new data folders, the
/// engine emptied, and the game's static state as a new process starts it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder;
    /// <summary>Errors and exceptions the game logged during the test.</summary>
    protected readonly List<string> errors = new List<string>();

    protected GameTest()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dataFolder, "device"));
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_DIR", Path.Combine(dataFolder, "server"));
        NewDevice();
        NewProcess();
        Application.logMessageReceived += OnLog;
    }

    public virtual void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        NewDevice();
        NewProcess();
        try
        {
            Directory.Delete(dataFolder, true);
        }
        catch (IOException)
        {
        }
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error)
        {
            errors.Add(condition + stackTrace);
        }
    }

    /// <summary>
    /// The device and the platform services as a new install finds them: the network up, no other
    /// app installed, the default screen, nobody signed in, no events recorded by the SDKs; the engine's dice are
    /// seeded, so a round plays the same each run.
    /// </summary>
    private static void NewDevice()
    {
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", null);
        Environment.SetEnvironmentVariable("ANDROID_INSTALLED_PACKAGES", null);
        UnityEngine.Random.InitState(1);
        Screen.width = 1920;
        Screen.height = 1080;
        Social.SignInForTest(null);
        GooglePlayGames.PlayGamesPlatform.SignInForTest(null);
        foreach (Type type in typeof(Everyplay).Assembly.GetTypes())
        {
            foreach (EventInfo e in type.GetEvents(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                type.GetField(e.Name, BindingFlags.Static | BindingFlags.NonPublic)?.SetValue(null, null);
            }
        }
        foreach (PropertyInfo state in typeof(Everyplay).GetProperties(BindingFlags.Static | BindingFlags.Public))
        {
            state.SetValue(null, state.PropertyType == typeof(bool) ? (object)false : null);
        }
        Social.Active = (ISocialPlatform)typeof(Social).GetField("gameCenter", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        UnityEngine.Analytics.Analytics.Events.Clear();
        Firebase.Analytics.FirebaseAnalytics.Events.Clear();
        AndroidJavaObject.NotificationCalls.Clear();
    }

    /// <summary>Ends every object and resets the game's statics, as a restart of the app does.</summary>
    protected static void NewProcess()
    {
        EngineLoop.Reset();
        Assembly game = typeof(MainController).Assembly;
        foreach (Type type in game.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly)
                {
                    field.SetValue(null, null);
                }
            }
        }
        Set(typeof(PlayerData), "instance", null);
        Set(typeof(GameSettingsData), "instance", null);
        Set(typeof(DailyReward), "isChecked", false);
        Set(typeof(CityMapPanel), "firstOpen", false);
        Set(typeof(TutorialManager), "complitedTutorial", 0);
        Set(typeof(TutorialManager), "tutorialStep2Showed", -1);
        Set(typeof(TutorialManager), "tutorialStoreShowed", -1);
        Set(typeof(TutorialManager), "Step", null);
        Set(typeof(AccountManager), "UserLogedIn", false);
        Set(typeof(AccountManager), "playFabId", null);
        Set(typeof(Leaderboard), "leaderboards", null);
        Set(typeof(GoogleConnectManager), "isActivated", false);
        Set(typeof(SceneLoader), "BattleSceneIsLoading", false);
        Set(typeof(PublicVariables), "ShowDebugButtons", false);
        Set(typeof(PublicVariables), "MAX_ACTORS_COUNT_IN_SNAKE", 8);
        Set(typeof(PlayerParcelsKeeper), "<IsWaitingParcel>k__BackingField", false);
        Clear(typeof(EventsSystem), "eventProccesors");
        Clear(typeof(EventsSystem), "listToRemove");
        Clear(typeof(InventoryManager), "inventoryList");
    }

    private static void Set(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, value);
    }

    private static void Clear(Type type, string name)
    {
        object collection = type.GetField(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
        collection.GetType().GetMethod("Clear").Invoke(collection, null);
    }

    /// <summary>Starts the game as the host does and runs the given number of frames.</summary>
    protected static void StartGame(int frames)
    {
        GameScenes.Start();
        EngineLoop.Run(frames);
    }

    /// <summary>
    /// Starts the game and runs until the city map is open with the login and the parcel check
    /// settled; a returning player has finished the main tutorial.
    /// </summary>
    protected static CityMapPanel StartToCityMap(bool tutorialDone = false)
    {
        if (tutorialDone)
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
        }
        StartGame(0);
        RunUntil(() => Panel<CityMapPanel>() != null && !PlayerParcelsKeeper.IsWaitingParcel);
        EngineLoop.Run(5);
        return Panel<CityMapPanel>();
    }

    /// <summary>The open panel of that type, or null.</summary>
    protected static T Panel<T>() where T : BasePanel
    {
        return ScreenController.Instance == null ? null : ScreenController.Instance.GetExistPanel<T>();
    }

    /// <summary>A field as the scene or prefab holds it, whatever its access.</summary>
    protected static T Field<T>(object owner, string name)
    {
        return (T)FieldOf(owner, name).GetValue(owner);
    }

    protected static void SetField(object owner, string name, object value)
    {
        FieldOf(owner, name).SetValue(owner, value);
    }

    private static FieldInfo FieldOf(object owner, string name)
    {
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        throw new MissingFieldException(owner.GetType().Name, name);
    }

    /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
    protected static void RunUntil(Func<bool> condition, int limit = 600)
    {
        for (int i = 0; i < limit && !condition(); i++)
        {
            EngineLoop.Frame();
        }
        Assert.True(condition(), "condition not reached within " + limit + " frames");
    }
}
