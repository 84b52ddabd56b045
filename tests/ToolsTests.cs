/*
 * Drives the settings menu, help panel, orientation layout, developer panels and editor settings
 * redactors through the GameTest harness, stepping engine frames and reading private panel fields
 * by reflection. Redactor tests write the project's JSON files under Application.dataPath, so
 * JsonFile records each file's text before its first edit and Dispose writes it back before the
 * base cleanup. Tests that check persistence call NewProcess and start again on the same device
 * folder, like a relaunch. Redactor, Select, Rows and Edit wire a redactor's dropdown, pick an
 * option, find rows by their title label and commit an edit, each followed by a frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The settings menu, help and orientation layout; the developer tools (debug panel, settings
/// redactors, squad bonus test).
/// </summary>
public class ToolsTests : GameTest
{
    /// <summary>
    /// Path of each redactor JSON file mapped to its text from before this test touched it; filled
    /// by JsonFile and replayed by Dispose.
    /// </summary>
    private readonly Dictionary<string, string> editedFiles = new Dictionary<string, string>();

    public override void Dispose()
    {
        // Restores every recorded file before base.Dispose resets the statics, so the next test
        // loads the shipped JSON and not this test's edits.
        foreach (KeyValuePair<string, string> file in editedFiles)
        {
            File.WriteAllText(file.Key, file.Value);
        }
        base.Dispose();
    }

    /// <summary>The volume sliders call their panel back on every change, as the prefab wires them.</summary>
    private static SettingsMenuPanel OpenSettings(CityMapPanel cityMap)
    {
        cityMap.OnSettingsButtonClicked();
        SettingsMenuPanel settings = ScreenController.Instance.GetExistPanel<SettingsMenuPanel>();
        // Setting Slider.value in a test reaches the panel only through these listeners; each
        // lambda drops the new value and calls the parameterless handler.
        Field<Slider>(settings, "soundSlider").onValueChanged.AddListener(v => settings.OnSoundValueChange());
        Field<Slider>(settings, "musicSlider").onValueChanged.AddListener(v => settings.OnMusicValueChange());
        return settings;
    }

    private static float MixerVolume(string group, string parameter)
    {
        float value;
        // Reads the mixer behind the SoundsPlayer's named group field, so the assertions see the
        // level applied to audio rather than the settings data.
        Field<AudioMixerGroup>(SoundsPlayer.Instance, group).audioMixer.GetFloat(parameter, out value);
        return value;
    }

    [Fact]
    public void SettingsMenuFromTheCityMapSwitchesSoundMusicAndRecordingAndTheNextStartKeepsThem()
    {
        // Default tutorialDone is false, so this is a fresh player.
        SettingsMenuPanel settings = OpenSettings(StartToCityMap());
        Assert.True(settings.IsShown);

        // Sound starts on, so this click switches it off; the mixer is then expected at its -60 dB
        // floor.
        settings.OnSoundToggleClick();
        // Fires the music listener added in OpenSettings.
        Field<Slider>(settings, "musicSlider").value = 0.25f;
        // The toggle is set off first, then the button handler runs.
        Field<Toggle>(settings, "replayToggle").isOn = false;
        settings.OnReplayButtonClick();

        Assert.Equal(-60f, MixerVolume("soundsMixerGroup", "SoundVolume"));
        // Music is expected linear from -60 dB at 0 to 0 dB at 1: Lerp(-60, 0, 0.25) = -45 dB.
        Assert.Equal(Mathf.Lerp(-60f, 0f, 0.25f), MixerVolume("enviromentMixerGroup", "MusicVolume"));
        Assert.Same(Field<Sprite>(settings, "soundOffSprite"), Field<Image>(settings, "soundImage").sprite);
        Assert.False(EveryplayWraper.Instance.IsReplayEnabled);
        settings.OnClickAccountLogin();
        Assert.True(ScreenController.Instance.GetExistPanel<AccountPanel>().IsShown);
        ScreenController.Instance.GetExistPanel<AccountPanel>().Close();
        settings.Close();
        Assert.Null(ScreenController.Instance.GetExistPanel<SettingsMenuPanel>());

        // Only statics are reset; the device folder with its saved prefs stays, so the second
        // start reads what this run saved.
        NewProcess();
        settings = OpenSettings(StartToCityMap());
        Assert.False(GameSettingsData.Instance.SoundEnabled);
        Assert.False(GameSettingsData.Instance.EveryplayEnabled);
        Assert.Equal(0.25f, Field<Slider>(settings, "musicSlider").value);
        Assert.Empty(errors);
    }

    [Fact]
    public void SoundSliderAtZeroSwitchesSoundOffAndTheToggleBringsBackTheLastVolume()
    {
        SettingsMenuPanel settings = OpenSettings(StartToCityMap());
        Slider slider = Field<Slider>(settings, "soundSlider");
        // A nonzero value first, so there is a last volume for the toggle to bring back.
        slider.value = 0.4f;
        // Dragging to zero is expected to count as switching sound off.
        slider.value = 0f;
        Assert.False(GameSettingsData.Instance.SoundEnabled);
        Assert.Same(Field<Sprite>(settings, "soundOffSprite"), Field<Image>(settings, "soundImage").sprite);

        // Switching on is expected to restore 0.4, the last nonzero value.
        settings.OnSoundToggleClick();
        Assert.True(GameSettingsData.Instance.SoundEnabled);
        Assert.Equal(0.4f, slider.value);
        Assert.Same(Field<Sprite>(settings, "soundOnSprite"), Field<Image>(settings, "soundImage").sprite);

        // Off again; moving the slider to 0.7 is then expected to switch sound back on with that
        // volume.
        settings.OnSoundToggleClick();
        slider.value = 0.7f;
        Assert.True(GameSettingsData.Instance.SoundEnabled);
        Assert.Equal(0.7f, GameSettingsData.Instance.SoundVolume);

        // Pausing the app saves what the open panel changed.
        EngineLoop.Broadcast("OnApplicationPause", true);
        // Application.persistentDataPath is the test's device folder, set from
        // PERSISTENT_DATA_PATH in the harness.
        string prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
        // Compared to three decimal places, as a float read back from JSON text.
        Assert.Equal(0.7f, (float)Newtonsoft.Json.Linq.JObject.Parse(prefs)["SettingsSoundVolume"], 3);
    }

    [Fact]
    public void HelpFromTheSettingsMenuFollowsTheScreenTurningAndClosesBackToTheMenu()
    {
        SettingsMenuPanel settings = OpenSettings(StartToCityMap());
        settings.OnClickHowToPlay();
        HelpPanel help = ScreenController.Instance.GetExistPanel<HelpPanel>();
        RectTransform root = Field<RectTransform>(help, "panelRoot");
        HelpPanelOrientationChanger block = Field<List<HelpPanelOrientationChanger>>(help, "helpBlocks").Single();
        // Scrolled to the bottom, so the 1 asserted after the turn shows the panel scrolled back
        // to the top.
        Field<ScrollRect>(help, "scrollRect").verticalNormalizedPosition = 0f;

        // Swapping width and height turns the screen to portrait.
        Screen.width = 1080;
        Screen.height = 1920;
        // One frame for UIRoot to pick up the new orientation.
        EngineLoop.Frame();
        Assert.Equal(Orientation.Portrait, UIRoot.Instance.CurrentOrientation);
        // Portrait width 840, against 550 in landscape below.
        Assert.Equal(840f, root.sizeDelta.x);
        Assert.Equal(1f, Field<ScrollRect>(help, "scrollRect").verticalNormalizedPosition);
        Assert.Equal(block.portraitDesiredScale, block.contentBlock.localScale);
        Assert.Equal(block.portraitGridCellSize, block.gridLayoutGroup.cellSize);

        Screen.width = 1920;
        Screen.height = 1080;
        EngineLoop.Frame();
        Assert.Equal(550f, root.sizeDelta.x);
        Assert.Equal(block.landscapeDesiredScale, block.contentBlock.localScale);

        help.OnClickBackButton();
        // A frame for the close to complete before checking the stack.
        EngineLoop.Frame();
        Assert.Null(ScreenController.Instance.GetExistPanel<HelpPanel>());
        Assert.Same(settings, ScreenController.Instance.GetTop());
        Assert.True(settings.IsShown);
        Assert.Empty(errors);
    }

    [Fact]
    public void LayoutTakesTheCurrentOrientationAtOnceAndEachTurnAfterUntilDestroyed()
    {
        // StartGame(0) runs no frames; RunUntil then steps until UIRoot exists.
        StartGame(0);
        RunUntil(() => UIRoot.Instance != null);
        // Turned to portrait before the layout exists, so the test checks that it applies the
        // current orientation at once.
        Screen.width = 1080;
        Screen.height = 1920;
        EngineLoop.Frame();
        var item = new GameObject("Layout");
        // Created inactive, so AddComponent does not run Awake until the fields below are set.
        item.SetActive(false);
        item.transform.SetParent(UIRoot.Instance.transform, false);
        RectTransformLayout layout = item.AddComponent<RectTransformLayout>();
        var horizontal = new RectTransformLayoutModel { anhorMin = Vector2.zero, anhorMax = Vector2.one, offsetMin = new Vector2(10, 20), offsetMax = new Vector2(-10, -20) };
        var vertical = new RectTransformLayoutModel { anhorMin = new Vector2(0.5f, 0.5f), anhorMax = new Vector2(0.5f, 0.5f), position = new Vector2(30, 40), size = new Vector2(300, 400), setPosition = true };
        SetField(layout, "rectTransform", item.transform);
        SetField(layout, "horizontalLayout", horizontal);
        SetField(layout, "verticalLayout", vertical);
        // Activating is expected to apply the portrait layout with no frame run.
        item.SetActive(true);
        var rect = (RectTransform)item.transform;
        Assert.Equal(vertical.anhorMin, rect.anchorMin);
        // setPosition is true, so position is expected as the local position with z 0.
        Assert.Equal(new Vector3(30, 40, 0), rect.localPosition);
        Assert.Equal(vertical.size, rect.sizeDelta);

        Screen.width = 1920;
        Screen.height = 1080;
        EngineLoop.Frame();
        // Landscape takes the stretched horizontal layout: anchors 0 to 1 with the given offsets.
        Assert.Equal(Vector2.one, rect.anchorMax);
        Assert.Equal(horizontal.offsetMin, rect.offsetMin);
        Assert.Equal(horizontal.offsetMax, rect.offsetMax);

        // Destroy takes effect at the end of a frame, hence the frame before turning again.
        Object.Destroy(item);
        EngineLoop.Frame();
        Screen.width = 1080;
        Screen.height = 1920;
        EngineLoop.Frame();
        // Anchors stay as landscape left them, showing the destroyed layout no longer follows
        // turns.
        Assert.Equal(Vector2.one, rect.anchorMax);
        Assert.Empty(errors);
    }

    [Fact]
    public void DebugPanelGrantsEveryActorAndShowsTheRollDebugButtons()
    {
        CityMapPanel cityMap = StartToCityMap();
        // Nothing in the code opens it: a developer build's button would.
        DebugPanel debug = ScreenController.Instance.Show<DebugPanel>(false);
        // The label shows 8, the value NewProcess restores.
        Assert.Equal("8", Field<TextMeshProUGUI>(debug, "maxActorsInSnake").text);

        debug.OnAddAllActorsButton();
        // A change of -2 takes 8 to 6, asserted below.
        debug.OnChangeMaxActorsInSnake(-2);
        Field<Toggle>(debug, "showDebudButtons").isOn = true;
        debug.OnShowDebugButtons();
        debug.Close();

        foreach (ActorModel actor in SettingsProvider.Instance.Actors.ListOfActors)
        {
            Assert.True(PlayerData.Instance.DataModel.Characters.HasCharacterById(actor.ID), actor.ID);
        }
        // Granting all actors is also expected to grant 100 ESport_4 tickets.
        Assert.True(InventoryManager.HasTickets(TicketType.ESport_4, 100));
        Assert.Equal(6, PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE);

        FontTestPanel fonts = ScreenController.Instance.Show<FontTestPanel>(false);
        Field<Slider>(fonts, "slider").value = 0.5f;
        fonts.OnChangeSliderValue();
        // Every label in the list takes the slider value as its font size.
        Assert.All(Field<List<TextMeshProUGUI>>(fonts, "fontList"), label => Assert.Equal(0.5f, label.fontSize));
        fonts.Close();
        Assert.Empty(errors);

        cityMap.OnSelectSquadButtonClicked("Office");
        // Two frames for the roll panel to open; the debug-buttons flag set earlier is expected to
        // show its buttons.
        EngineLoop.Run(2);
        Assert.True(Field<GameObject>(ScreenController.Instance.GetExistPanel<RollPanel>(), "debugButtons").activeSelf);
    }

    [Fact]
    public void ResetProgressQuitsAndTheNextStartIsANewPlayer()
    {
        StartToCityMap();
        // Kept to show the next start signs in as a different player.
        string firstPlayer = AccountManager.PlayFabId;
        // 500 coins saved, so the coins check after reset shows the saved data was discarded.
        PlayerData.Instance.DataModel.AddCash(new Cash(500, 0));
        PlayerData.Instance.SaveAll();

        ScreenController.Instance.Show<DebugPanel>(false).OnResetProgress();
        // The test name calls this a quit; the test expects zero from the frame run that follows
        // the reset.
        Assert.Equal(0, EngineLoop.Run(1));

        NewProcess();
        StartToCityMap();
        Assert.NotEqual(firstPlayer, AccountManager.PlayFabId);
        // Coins back at the initial setting, not raised by the 500.
        Assert.Equal(SettingsProvider.Instance.InitialSetting.Coins, PlayerData.Instance.DataModel.Cash.Coins);
    }

    [Fact]
    public void SquadBonusTestMatchesItsSquadOnceTheSettingsAreLoaded()
    {
        // Loads settings without starting the game; adding the component then must log no errors.
        SettingsProvider.Instance.LoadLocalSettings(null);
        new GameObject("SquadBonusTest").AddComponent<SquadBonusTest>();
        Assert.Empty(errors);
    }

    // ---- settings redactors (editor scenes: they edit the project's Resources/Settings/Jsons) ----

    private string JsonFile(string name)
    {
        string path = Application.dataPath + "/Resources/Settings/Jsons/" + name;
        // Only the first call per path records text, so a second call in the same test cannot
        // replace the shipped text with edited text.
        if (!editedFiles.ContainsKey(path))
        {
            editedFiles[path] = File.ReadAllText(path);
        }
        return path;
    }

    /// <summary>The redactor on its scene, its actor dropdown wired to OnActorSelected.</summary>
    private static T Redactor<T>() where T : MonoBehaviour
    {
        T redactor = new GameObject(typeof(T).Name).AddComponent<T>();
        // Looked up by name on the concrete type; the listener ignores the chosen index.
        MethodInfo select = typeof(T).GetMethod("OnActorSelected");
        Field<Dropdown>(redactor, "dropdown").onValueChanged.AddListener(i => select.Invoke(redactor, null));
        // A frame for the new component to run its start before the test uses it.
        EngineLoop.Frame();
        return redactor;
    }

    private static void Select(MonoBehaviour redactor, string option)
    {
        // Dropdown.value fires onValueChanged only when the value changes, so choosing the option
        // already shown runs no listener.
        Dropdown dropdown = Field<Dropdown>(redactor, "dropdown");
        // FindIndex gives -1 when no option has that text.
        dropdown.value = dropdown.options.FindIndex(o => o.text == option);
        EngineLoop.Frame();
    }

    /// <summary>The live rows titled with the field name, in order.</summary>
    private static List<MonoBehaviour> Rows(MonoBehaviour redactor, string name)
    {
        // The type test runs before Field is read, so other MonoBehaviours never reach FieldOf,
        // which throws MissingFieldException when no such field exists.
        return redactor.GetComponentsInChildren<MonoBehaviour>()
            .Where(row => (row is SettingsRecordItem && Field<TextMeshProUGUI>(row, "nameField").text == name)
                || ((row is DropdownSettingsRecordItem || row is TwoSettingsRecordItem) && Field<TextMeshProUGUI>(row, "fieldName").text == name))
            .ToList();
    }

    /// <summary>Types into a row's field and ends the edit.</summary>
    private static void Edit(MonoBehaviour row, string text)
    {
        // SettingsRecordItem keeps its input in nameValue, the other row types in fieldValue.
        TMP_InputField input = Field<TMP_InputField>(row, row is SettingsRecordItem ? "nameValue" : "fieldValue");
        input.text = text;
        // Setting text does not raise onEndEdit, so the commit is invoked by hand.
        input.onEndEdit.Invoke(text);
        EngineLoop.Frame();
    }

    private static ActorsCollection SavedActors(string file)
    {
        ActorsCollection saved = JsonUtility.FromJson<ActorsCollection>(File.ReadAllText(file));
        // Called before the id and level lookups that the tests run on the result.
        saved.ConvertListToDictionary();
        return saved;
    }

    [Fact]
    public void ActorRedactorPicksAShippedAtlasEditsCopiesAndRemovesAndTheNextStartTakesTheEdits()
    {
        string file = JsonFile("actors.json");
        // Actor count before edits; saving edits must keep it.
        int count = SavedActors(file).ListOfActors.Count;
        ActorSettingsRedactor redactor = Redactor<ActorSettingsRedactor>();
        Select(redactor, "NURSE-0");

        Edit(Rows(redactor, "MaxHealth").Single(), "345");
        // A semicolon-separated list, read back as the array Melee, Heal.
        Edit(Rows(redactor, "Tags").Single(), "Melee;Heal");
        Edit(Rows(redactor, "SellPrice").Single(), "77");
        DropdownSettingsRecordItem atlas = (DropdownSettingsRecordItem)Rows(redactor, "BodyAtlasId").Single();
        // The atlas dropdown is expected to offer exactly the distinct body and head atlas ids of
        // the saved actors, order ignored.
        Assert.Equal(SavedActors(file).ListOfActors.SelectMany(a => new[] { a.BodyAtlasId, a.HeadAtlasId }).Distinct().OrderBy(t => t), Field<Dropdown>(atlas, "possibleDropdown").options.Select(o => o.text).OrderBy(t => t));
        Field<Dropdown>(atlas, "possibleDropdown").value = Field<Dropdown>(atlas, "possibleDropdown").options.FindIndex(o => o.text == "atl_barista_bodyM");
        redactor.OnButtonSave();

        ActorModel nurse = SavedActors(file).GetActorModelByIdAndLevel("NURSE", 0);
        Assert.Equal(345f, nurse.MaxHealth);
        Assert.Equal(new[] { "Melee", "Heal" }, nurse.Tags);
        Assert.Equal(77, nurse.SellPrice.Coins);
        Assert.Equal("atl_barista_bodyM", nurse.BodyAtlasId);
        Assert.Equal(count, SavedActors(file).ListOfActors.Count);

        // Add is expected to copy the selected actor as NURSE@Copy and select it; a frame rebuilds
        // the rows.
        redactor.OnButtonAdd();
        EngineLoop.Frame();
        Edit(Rows(redactor, "MaxHealth").Single(), "500");
        redactor.OnButtonSave();
        ActorsCollection saved = SavedActors(file);
        Assert.Equal(count + 1, saved.ListOfActors.Count);
        Assert.Equal(500f, saved.GetActorModelByIdAndLevel("NURSE@Copy", 0).MaxHealth);
        // The original keeps the 345 edited earlier.
        Assert.Equal(345f, saved.GetActorModelByIdAndLevel("NURSE", 0).MaxHealth);

        redactor.OnButtonRemove();
        redactor.OnButtonSave();
        Assert.DoesNotContain(SavedActors(file).ListOfActors, a => a.ID == "NURSE@Copy");
        Assert.Equal(count, SavedActors(file).ListOfActors.Count);

        // A relaunch loads the edited JSON, so the player's NURSE reflects the saved edits.
        NewProcess();
        StartToCityMap();
        nurse = PlayerData.Instance.DataModel.Characters.Characters.Single(c => c.ID == "NURSE").SettingsActorModel;
        Assert.Equal(345f, nurse.MaxHealth);
        Assert.Equal("atl_barista_bodyM", nurse.BodyAtlasId);
        Assert.Empty(errors);
    }

    [Fact]
    public void ActorLevelsRedactorLinesUpTheLevelsOfAFieldAndMarksChanges()
    {
        string file = JsonFile("actors.json");
        // An actor copied in the actor redactor has a level 0 alone.
        ActorsCollection shipped = SavedActors(file);
        // JsonFile already recorded the shipped text, so Dispose restores it after this rewrite.
        ActorModel copy = shipped.GetActorModelByIdAndLevel("INTERN", 0).Copy();
        copy.ID = "INTERN@Copy";
        shipped.ListOfActors.Add(copy);
        File.WriteAllText(file, JsonUtility.ToJson(shipped, true));
        ActorLevelsSettingsRedactor redactor = Redactor<ActorLevelsSettingsRedactor>();
        Select(redactor, "INTERN");

        List<MonoBehaviour> health = Rows(redactor, "MaxHealth");
        List<MonoBehaviour> death = Rows(redactor, "DeathInSeconds");
        // One MaxHealth row per INTERN level, four levels here.
        Assert.Equal(4, health.Count);
        // All rows of a field share one parent, lining the levels up side by side.
        Assert.Single(health.Select(r => r.transform.parent).Distinct());
        // MaxHealth is expected black on level 0 and green on levels 1 to 3; DeathInSeconds black
        // on every level.
        Assert.Equal(new[] { Color.black, Color.green, Color.green, Color.green }, health.Select(r => Field<TMP_InputField>(r, "nameValue").textComponent.color));
        Assert.Equal(new[] { Color.black, Color.black, Color.black, Color.black }, death.Select(r => Field<TMP_InputField>(r, "nameValue").textComponent.color));
        Assert.Equal(2, Rows(redactor, "Job").Count);

        // Rows come in level order, so index 3 is level 3.
        Edit(health[3], "99");
        redactor.OnButtonSave();
        Assert.Equal(99f, SavedActors(file).GetActorModelByIdAndLevel("INTERN", 3).MaxHealth);
        // Level 2 keeps its saved 150.
        Assert.Equal(150f, SavedActors(file).GetActorModelByIdAndLevel("INTERN", 2).MaxHealth);
        Assert.Empty(errors);

        Select(redactor, "INTERN@Copy");
        // The copy has only level 0, so a single row.
        Assert.Single(Rows(redactor, "MaxHealth"));
    }

    [Fact]
    public void SquadRedactorOffersOnlyNpcActorsForItsFourSlotsAndSavesSquadsJson()
    {
        string file = JsonFile("squads.json");
        SquadSettingsRedactor redactor = Redactor<SquadSettingsRedactor>();
        Select(redactor, "Bankers");
        List<MaterilaKeySetter> previews = Field<List<MaterilaKeySetter>>(redactor, "keysetters");
        // Three previews are active for the three filled slots of this squad.
        Assert.Equal(3, previews.Count(k => k.gameObject.activeSelf));

        Dropdown slot3 = Field<Dropdown>(Rows(redactor, "Actor3").First(), "possibleDropdown");
        // Only NPC actors are offered; Distinct collapses repeated option texts.
        Assert.Equal(new[] { "BANKER_NPC", "GUARD_NPC" }, slot3.options.Select(o => o.text).Distinct());
        slot3.value = slot3.options.FindIndex(o => o.text == "GUARD_NPC");
        EngineLoop.Frame();
        // Clearing Actor0: the saved list below is expected to hold three ids with no entry for an
        // empty slot.
        Edit(Rows(redactor, "Actor0").First(), string.Empty);
        Edit(Rows(redactor, "Name").Single(), "Mixed");
        redactor.OnButtonSave();

        SquadsCollection saved = JsonUtility.FromJson<SquadsCollection>(File.ReadAllText(file));
        // Squad 1 is the one selected as Bankers and renamed.
        SquadSetup squad = saved.Squads.Single(s => s.ID == 1);
        Assert.Equal("Mixed", squad.Name);
        Assert.Equal(new[] { "BANKER_NPC", "BANKER_NPC", "GUARD_NPC" }, squad.ActorsID);
        // Saved squad names are expected in this order, which is alphabetical.
        Assert.Equal(new[] { "Guards", "Mixed", "Security" }, saved.Squads.Select(s => s.Name));
        Assert.Equal(3, previews.Count(k => k.gameObject.activeSelf));

        redactor.OnButtonAdd();
        EngineLoop.Frame();
        // The copy is named with @Copy and becomes the selected option.
        Assert.Equal("Mixed@Copy", Field<Dropdown>(redactor, "dropdown").captionText.text);
        // One Name row, so the rows were rebuilt rather than appended.
        Assert.Single(Rows(redactor, "Name"));
        Assert.Empty(errors);
    }
}
