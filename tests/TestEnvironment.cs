using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Gives each test a fresh device (PlayerPrefs folder) and a fresh game server, and ends the objects
/// the previous test left in the engine.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder;

    protected GameTest()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataFolder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(dataFolder, "device"));
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_DIR", Path.Combine(dataFolder, "server"));
        EngineLoop.Reset();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
    }
}
