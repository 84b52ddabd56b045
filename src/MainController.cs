/*
 * A persistent singleton that boots the game: it loads local settings, logs in to PlayFab,
 * initializes ads and restores play counters from PlayerPrefs. After a successful login it reloads
 * inventory and achievements, then waits for server settings before showing the city map. A failed
 * login shows the map at once. It also tracks time spent outside a running game, counts started
 * and completed games for tutorial events, and offers static helpers that open confirm and input
 * popups.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainController : MonoBehaviour
{
    private const string GAMES_STARTED_COUNT = "@gamesStarted";
    private const string GAMES_COMPLITED_COUNT = "@gamesComplited";
    [SerializeField]
    public List<LevelSetup> LevelSetups = null;
    [SerializeField]
    public LevelSetup TutorialLevelSetup = null;

    public static MainController Instance;

    public float distanceToSkipSQR = 450;

    public float TimeInMenu
    {
        get;
        internal set;
    }

    public static int GamesStarted
    {
        get;
        internal set;
    }

    public static int GamesComplited
    {
        get;
        internal set;
    }

    public IGameModeSetting gameModeSettings;

    private void Awake()
    {
        // Any later instance destroys itself immediately, so only the first one remains, kept
        // alive across scene loads.
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // StoreManager.Instance.Init is passed as the callback to run once local settings have
        // loaded.
        SettingsProvider.Instance.LoadLocalSettings(StoreManager.Instance.Init);

        PlayerData.Instance.LoginToPlayfab(OnPlayfabLoginOk, OnPlayfabLoginFailed);
        Application.targetFrameRate = 60;

        AdsManager.Init();

        TimeInMenu = 0f;

        // The counters persist through PlayerPrefs and start at 0 when no value is saved.
        GamesStarted = PlayerPrefs.GetInt(GAMES_STARTED_COUNT, 0);
        GamesComplited = PlayerPrefs.GetInt(GAMES_COMPLITED_COUNT, 0);
    }

    private void Update()
    {
        // Time accumulates only while no GameManager exists; GameLevelStarted resets it to zero.
        if (GameManager.Instance != null)
        {
            return;
        }
        TimeInMenu += Time.deltaTime;
    }

    public void GameLevelStarted()
    {
        TimeInMenu = 0f;
    }

    /// <summary>
    /// Dead characters are checked after the inventory reload. The map and tutorial wait until
    /// server settings have reloaded.
    /// </summary>
    private void OnPlayfabLoginOk(PlayFab.ClientModels.LoginResult _loginResult)
    {
        Debug.LogWarningFormat("user id = {0}", _loginResult.PlayFabId);
        InventoryManager.ReloadPlayerInventory();
        InventoryManager.CheckDeadCharacters();
        AchievementManager.Init(PlayerData.Instance.DataModel.Achievements.Achievements);
        SettingsProvider.Instance.ReloadSettingsFromServer(OnReloadSettings);
    }

    private void OnReloadSettings()
    {
        ShowMap();
        TutorialManager.ContinueTutorial();
    }

    /// <summary>
    /// Continues with the data already held locally: the map opens without reloading inventory,
    /// achievements or server settings.
    /// </summary>
    private void OnPlayfabLoginFailed()
    {
        ShowMap();
        InventoryManager.CheckDeadCharacters();
        Debug.LogError("login failed");
        TutorialManager.ContinueTutorial();
    }

    /// <summary>
    /// Closes the introduction and loader panels if they exist, so the map replaces whichever one
    /// the startup path left showing.
    /// </summary>
    private void ShowMap()
    {
        IntroductionPanel panel = ScreenController.Instance.GetExistPanel<IntroductionPanel>();
        if (panel != null)
        {
            panel.Close();
        };
        LoaderPanel loaderPanel = ScreenController.Instance.GetExistPanel<LoaderPanel>();
        if (loaderPanel != null)
        {
            loaderPanel.Close();
        };

        ScreenController.Instance.Show<CityMapPanel>(true);
    }

    /// <summary>
    /// Every popup helper calls ScreenController's Show with false and then Init. This overload
    /// only localizes both texts first.
    /// </summary>
    public static ConfirmPopupPanel ShowConfirmPopup(StringKey _title, StringKey _description)
    {
        return ShowConfirmPopup(LocalizationProvider.GetString(_title), LocalizationProvider.GetString(_description));
    }

    public static ConfirmPopupPanel ShowConfirmPopup(string _title, string _description)
    {
        return ScreenController.Instance.Show<ConfirmPopupPanel>(false).Init(_title, _description);
    }

    public static ConfirmPopupPanel ShowConfirmPopup(string _title, string _description, Callbacks.EmptyCallback _onOk, string _okButtonCaption)
    {
        return ScreenController.Instance.Show<ConfirmPopupPanel>(false).Init(_title, _description, _onOk, _okButtonCaption);
    }

    public static ConfirmPopupPanel ShowConfirmPopup(string _title, string _description, Callbacks.EmptyCallback _onOk, string _okButtonCaption, Callbacks.EmptyCallback _onCancel, string _cancelButtonCaption)
    {
        return ScreenController.Instance.Show<ConfirmPopupPanel>(false).Init(_title, _description, _onOk, _okButtonCaption, _onCancel, _cancelButtonCaption);
    }
    public static InputPopupPanel ShowInputPopup(string _title, string _description, string _placeholder, Callbacks.StringCallback _onOk, string _okButtonCaption)
    {
        return ScreenController.Instance.Show<InputPopupPanel>(false).Init(_title, _description, _placeholder, _onOk, _okButtonCaption);
    }

    public static InputPopupPanel ShowInputPopup(string _title, string _description, string _placeholder, Callbacks.StringCallback _onOk, string _okButtonCaption, Callbacks.EmptyCallback _onCancel, string _cancelButtonCaption)
    {
        return ScreenController.Instance.Show<InputPopupPanel>(false).Init(_title, _description, _placeholder, _onOk, _okButtonCaption, _onCancel, _cancelButtonCaption);
    }    

    /// <summary>
    /// The image-title variants pass an empty text title and then add the sprite.
    /// </summary>
    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description)
    {
        var panel = ShowConfirmPopup(string.Empty, _description);
        panel.AddImageTitle(_titleSprite);
        return panel;
    }

    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description, Callbacks.EmptyCallback _onOk, string _okButtonCaption)
    {
        var panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false).Init(string.Empty, _description, _onOk, _okButtonCaption);
        panel.AddImageTitle(_titleSprite);
        return panel;
    }

    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description, Callbacks.EmptyCallback _onOk, string _okButtonCaption, Callbacks.EmptyCallback _onCancel, string _cancelButtonCaption)
    {
        var panel = ScreenController.Instance.Show<ConfirmPopupPanel>(false).Init(string.Empty, _description, _onOk, _okButtonCaption, _onCancel, _cancelButtonCaption);
        panel.AddImageTitle(_titleSprite);
        return panel;
    }

    /// <summary>
    /// The confirm action goes on the second button; the ok button only dismisses the popup.
    /// </summary>
    public static ConfirmPopupPanel ShowConfirmPopup(Sprite _titleSprite, string _description, Callbacks.EmptyCallback _onConfirm, string _confirmButtonCaption, string okButtonText)
    {
        return ShowConfirmPopup(_titleSprite, _description, null, okButtonText, _onConfirm, _confirmButtonCaption);
    }

    /// <summary>
    /// Matches the four-argument Sprite overload, so onSyncButtonPressed becomes the OK callback
    /// with the localized OK caption; an icon is also added to the description.
    /// </summary>
    public static ConfirmPopupPanel ShowBadConnectionPopup(Callbacks.EmptyCallback onSyncButtonPressed)
    {
        ConfirmPopupPanel panel = ShowConfirmPopup(ResourcesManager.GetSprite("title_no_connection"), LocalizationProvider.GetString(StringKey.ACCOUNT_FAIL_SYNC_SERVER), onSyncButtonPressed, LocalizationProvider.GetString(StringKey.OK));
        panel.AddDescriptionIcon("icon_desc_no connection");
        return panel;
    }

    /// <summary>
    /// Each start is saved immediately. Tutorial events go out when the count reaches exactly 1 and
    /// exactly 2, so later starts send none.
    /// </summary>
    public static void GameStarted()
    {
        GamesStarted++;
        PlayerPrefs.SetInt(GAMES_STARTED_COUNT, GamesStarted);
        PlayerPrefs.Save();
        if (GamesStarted == 1)
        {
            TutorialManager.CheckToSendTutorialEvent("tutorial_played_once");
        }
        if (GamesStarted == 2)
        {
            TutorialManager.CheckToSendTutorialEvent("tutorial_secondplay_complete");
        }
    }

    /// <summary>
    /// Same pattern as GameStarted, with a single event when the completed count reaches 1.
    /// </summary>
    public static void GameComplited()
    {
        GamesComplited++;
        PlayerPrefs.SetInt(GAMES_COMPLITED_COUNT, GamesComplited);
        PlayerPrefs.Save();
        if (GamesComplited == 1)
        {
            TutorialManager.CheckToSendTutorialEvent("tutorial_firstplay_complete");
        }
    }
}
