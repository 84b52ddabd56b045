/*
 * Checks player progress against the server: saving it and reading it back on a fresh login,
 * taking a newer save from another device of the same account, and recovering when the connection
 * drops. Login pumps the loop until the login callback has run and AccountManager exists. Each
 * restart through NewProcess reloads local settings before logging in again.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class ServerTests : GameTest
{
    private static void Login()
    {
        bool done = false;
        PlayerData.Instance.LoginToPlayfab(result => done = true, () => Assert.Fail("login failed"));
        RunUntil(() => done && PlayerData.Instance.AccountManager != null);
        // Five more frames after login let the progress loaded from the server settle.
        EngineLoop.Run(5);
    }

    [Fact]
    public void NewPlayerProgressIsSavedRemotelyAndReadBackOnTheNextLogin()
    {
        SettingsProvider.Instance.LoadLocalSettings(null);
        Login();
        string firstId = AccountManager.PlayFabId;
        PlayerData.Instance.DataModel.AddCash(new Cash(250, 0));
        int coins = PlayerData.Instance.DataModel.Cash.Coins;
        PlayerData.Instance.SaveAll();
        EngineLoop.Run(5);

        NewProcess();
        SettingsProvider.Instance.LoadLocalSettings(null);
        Login();
        Dictionary<string, UserDataRecord> remote = null;
        AccountManager.GetCurrentUserData(data => remote = data, error => Assert.Fail(error.ErrorMessage));
        RunUntil(() => remote != null);

        Assert.Equal(firstId, AccountManager.PlayFabId);
        // The remote COMMON_KEY record is parsed on its own, proving the coins were written to the
        // server and not only kept locally.
        PlayerDataModel saved = PlayerDataModel.LoadFromDict(new Dictionary<string, string> { { PlayerDataModel.COMMON_KEY, remote[PlayerDataModel.COMMON_KEY].Value } }, new PlayerDataModel());
        Assert.Equal(coins, saved.Cash.Coins);
        Assert.Equal(coins, PlayerData.Instance.DataModel.Cash.Coins);
    }

    [Fact]
    public void NewerProgressFromAnotherDeviceIsMergedAtLogin()
    {
        SettingsProvider.Instance.LoadLocalSettings(null);
        Login();
        Dictionary<string, string> saved = PlayerDataModel.SavePlayerToSave(PlayerData.Instance.DataModel);
        string token = PlayerData.Instance.DataModel.AccessToken;
        NewProcess();

        // Later, another device of the same account saves more coins.
        System.Threading.Thread.Sleep(1100);
        PlayerDataModel other = PlayerDataModel.LoadFromDict(saved, new PlayerDataModel());
        other.Cash = new Cash(4321, 0);
        // Logging in with the saved access token acts as the same account, whose data is then
        // overwritten with 4321 coins.
        AccountManager.CustomClientLogin(token, result => AccountManager.SetUserData(PlayerDataModel.SavePlayerToSave(other), null), null);
        EngineLoop.Run(5);
        NewProcess();
        SettingsProvider.Instance.LoadLocalSettings(null);
        Login();
        Assert.Equal(token, PlayerData.Instance.DataModel.AccessToken);
        // The newer remote save wins at the next login.
        Assert.Equal(4321, PlayerData.Instance.DataModel.Cash.Coins);
    }

    [Fact]
    public void LostConnectionLogsInAgainAndRetriesTheRequest()
    {
        SettingsProvider.Instance.LoadLocalSettings(null);
        Login();
        Dictionary<string, UserDataRecord> data = null;
        bool failed = false;

        // With the connection cut, the request fails and the player is logged out.
        System.Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", "1");
        AccountManager.GetCurrentUserData(result => data = result, error => failed = true);
        EngineLoop.Run(3);
        Assert.True(failed);
        Assert.False(AccountManager.UserLogedIn);

        // The second request is queued while still offline; once the connection returns it logs in
        // again and completes without an error.
        AccountManager.GetCurrentUserData(result => data = result, error => failed = true);
        System.Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", null);
        failed = false;
        RunUntil(() => data != null);
        Assert.False(failed);
        Assert.True(AccountManager.UserLogedIn);
    }
}
