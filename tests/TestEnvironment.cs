using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test is a fresh install on a fresh device with a fresh game server: new data folders, the
/// engine emptied, and the game's static state as a new process starts it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder;

    protected GameTest()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dataFolder, "device"));
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_DIR", Path.Combine(dataFolder, "server"));
        NewProcess();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        NewProcess();
        try
        {
            Directory.Delete(dataFolder, true);
        }
        catch (IOException)
        {
        }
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
