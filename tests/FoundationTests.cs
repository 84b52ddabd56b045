/*
 * Exercises settings and localization loading from shipped data, and the start-up rule that a
 * server section replaces the local one only when its version number is newer, using the GameTest
 * base to run the game and its loop.
 */
using Xunit;

public class FoundationTests : GameTest
{
    [Fact]
    public void LocalSettingsLoadFromTheShippedData()
    {
        bool loaded = false;
        // No loop is pumped before the assert, so the completion callback must run before
        // LoadLocalSettings returns.
        SettingsProvider.Instance.LoadLocalSettings(() => loaded = true);

        Assert.True(loaded);
        Assert.Equal("Nightmare", SettingsProvider.Instance.Difficulties.Difficulties[3].Name);
        Assert.Contains("AARAV_BARISTA", SettingsProvider.Instance.InitialSetting.InitialSquadMembers);
    }

    [Fact]
    public void NewerServerSectionsReplaceTheLocalOnesAtStart()
    {
        string server = System.IO.Path.Combine(dataFolder, "server");
        System.IO.Directory.CreateDirectory(server);
        // Difficulties gets version 99 and RollLoot gets -1, so only Difficulties is replaced; the
        // empty RollLoots list would fail the NotEmpty check if RollLoot were taken too.
        var title = new System.Collections.Generic.Dictionary<string, string>
        {
            { "VersionNumber", "{\"Difficulties\":99,\"RollLoot\":-1}" },
            { "Difficulties", "{\"Difficulties\":[{\"Name\":\"Easy\",\"LevelAICount\":77}]}" },
            { "RollLoot", "{\"RollLoots\":[]}" },
        };
        System.IO.File.WriteAllText(System.IO.Path.Combine(server, "TitleData.json"), Newtonsoft.Json.JsonConvert.SerializeObject(title));

        StartGame(0);
        RunUntil(() => ScreenController.Instance != null && ScreenController.Instance.GetExistPanel<CityMapPanel>() != null);

        Assert.Equal(77, SettingsProvider.Instance.Difficulties.Difficulties[0].LevelAICount);
        Assert.NotEmpty(SettingsProvider.Instance.RollLoot.RollLoots);
    }

    [Fact]
    public void LocalizedStringTakesItsFormatArgument()
    {
        bool loaded = false;
        LocalizationProvider.LoadFromLocalSettings(() => loaded = true);

        Assert.True(loaded);
        Assert.Contains("3", LocalizationProvider.GetString(StringKey.SQUADIES_MIN_ACTOR, new object[] { 3 }));
        Assert.NotEqual("SQUADIES_MIN_ACTOR", LocalizationProvider.GetString(StringKey.SQUADIES_MIN_ACTOR));
    }
}
