using Xunit;

public class FoundationTests : GameTest
{
    [Fact]
    public void LocalSettingsLoadFromTheShippedData()
    {
        bool loaded = false;
        SettingsProvider.Instance.LoadLocalSettings(() => loaded = true);

        Assert.True(loaded);
        Assert.Equal("Nightmare", SettingsProvider.Instance.Difficulties.Difficulties[3].Name);
        Assert.Contains("AARAV_BARISTA", SettingsProvider.Instance.InitialSetting.InitialSquadMembers);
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
