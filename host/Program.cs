using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: loads the boot scene and runs the player loop frame by frame
/// until Application.Quit or the frame count given on the command line (default 600, ten seconds).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        GameScenes.Start();
        EngineLoop.Run(frames);
        EngineLoop.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        return 0;
    }
}
