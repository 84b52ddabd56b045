/*
 * Checks a first start on a fresh device and then a restart. The first start should show the city
 * map, close the loader and grant the initial coins. The second start should load the same access
 * token and coin count.
 */
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsTheCityMapForANewPlayerAndTheNextStartLoadsTheSamePlayer()
    {
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);
        Assert.True(ScreenController.Instance.GetExistPanel<CityMapPanel>().IsShown);
        Assert.Null(ScreenController.Instance.GetExistPanel<LoaderPanel>());
        InitialPlayerDataSetting initial = SettingsProvider.Instance.InitialSetting;
        Assert.Equal(initial.Coins, PlayerData.Instance.DataModel.Cash.Coins);
        string token = PlayerData.Instance.DataModel.AccessToken;

        // Only statics are reset here, not the device. The saved player and the stub server files
        // from the first start are still there for the second start to load.
        NewProcess();
        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);
        Assert.Equal(token, PlayerData.Instance.DataModel.AccessToken);
        Assert.Equal(initial.Coins, PlayerData.Instance.DataModel.Cash.Coins);
    }
}
