using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: loads the boot scene and runs the player loop frame by frame
/// until Application.Quit or the frame count given on the command line (default 600, ten seconds),
/// then tells where the player stands.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        GameScenes.Start();
        EngineLoop.Run(frames);
        Report();
        EngineLoop.Broadcast("OnApplicationQuit");
        PlayerPrefs.Save();
        return 0;
    }

    private static void Report()
    {
        BasePanel top = ScreenController.Instance == null ? null : ScreenController.Instance.GetTop();
        Console.WriteLine("Top panel: " + (top == null ? "none" : top.GetType().Name)
            + "; city map shown: " + (ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null));
        PlayerDataModel player = PlayerData.Instance.DataModel;
        if (player == null)
        {
            return;
        }
        Console.WriteLine("Player " + AccountManager.PlayFabId + ": " + player.Cash.Coins + " coins, " + player.Cash.Gems + " gems, "
            + player.Parcels.Count + " parcels, characters " + string.Join(", ", player.Characters.Characters.Select(c => c.ID)));
        Console.WriteLine("Saved on this device: " + PlayerPrefs.HasKey(PlayerDataModel.COMMON_KEY));
        Dictionary<string, UserDataRecord> remote = null;
        AccountManager.GetCurrentUserData(data => remote = data, error => remote = new Dictionary<string, UserDataRecord>());
        for (int i = 0; i < 60 && remote == null; i++)
        {
            EngineLoop.Frame();
        }
        Console.WriteLine("Saved on the server: " + (remote == null ? "no answer" : string.Join(", ", remote.Keys)));
    }
}
