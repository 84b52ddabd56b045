using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Settings screen to tune audio levels and toggle replay.
/// </summary>
public class SettingsMenuPanel : BasePanel
{
    /// <summary>
    /// Sprite shown when sound is on.
    /// </summary>
    [SerializeField]
    private Sprite soundOnSprite;

    /// <summary>
    /// Sprite shown when sound is off.
    /// </summary>
    [SerializeField]
    private Sprite soundOffSprite;

    /// <summary>
    /// Sprite shown when music is on.
    /// </summary>
    [SerializeField]
    private Sprite musicOnSprite;

    /// <summary>
    /// Sprite shown when music is off.
    /// </summary>
    [SerializeField]
    private Sprite musicOffSprite;

    /// <summary>
    /// Image element for sound icon.
    /// </summary>
    [SerializeField]
    private Image soundImage;

    /// <summary>
    /// Image element for music icon.
    /// </summary>
    [SerializeField]
    private Image musicImage;

    /// <summary>
    /// Button to toggle sound on/off.
    /// </summary>
    [SerializeField]
    private Button soundToggleButton;

    /// <summary>
    /// Button to toggle music on/off.
    /// </summary>
    [SerializeField]
    private Button musicToggleButton;

    /// <summary>
    /// Slider for sound volume.
    /// </summary>
    [SerializeField]
    private Slider soundSlider;

    /// <summary>
    /// Slider for music volume.
    /// </summary>
    [SerializeField]
    private Slider musicSlider;

    /// <summary>
    /// Toggle for Everyplay replay recording.
    /// </summary>
    [SerializeField]
    private Toggle replayToggle;

    /// <summary>
    /// Text label for app version.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI versionText;

    /// <summary>
    /// Assigned only in Show, so it stays null until the panel has been shown once; SaveSettings
    /// checks for that.
    /// </summary>
    private GameSettingsData playerSettingsData;

    /// <summary>
    /// Called to display the settings panel.
    /// </summary>
    public override void Show()
    {
        base.Show();
        // Read before UpdateUIFromSettings, which dereferences it on every call.
        this.playerSettingsData = GameSettingsData.Instance;
        UpdateUIFromSettings();
    }

    private void UpdateUIFromSettings()
    {
        // Setting a slider value can fire its change event, so the model must be assigned before
        // the sliders are touched.
        soundSlider.value = playerSettingsData.SoundEnabled ? playerSettingsData.SoundVolume : 0f;
        UpdateSoundUI();

        musicSlider.value = playerSettingsData.MusicEnabled ? playerSettingsData.MusicVolume : 0f;
        UpdateMusicUI();

        versionText.text = string.Empty;
        // The toggle is hidden where recording is not supported, but its state is still synced
        // from the saved setting.
        replayToggle.gameObject.SetActive(EveryplayWraper.Instance.RecordIsSuported);
        replayToggle.isOn = playerSettingsData.EveryplayEnabled;
    }

    /// <summary>
    /// Closes the settings panel and saves settings.
    /// </summary>
    public override void Close()
    {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();

        this.SaveSettings();
    }

    /// <summary>
    /// Settings are saved when the app is paused or loses focus, so values changed while the panel
    /// is open survive the app being killed without Close.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            this.SaveSettings();
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus)
        {
            this.SaveSettings();
        }
    }

    private void SaveSettings()
    {
        // Guards the pause and focus handlers, which can fire before Show has ever assigned the
        // settings.
        if (playerSettingsData != null)
        {
            playerSettingsData.Save();
        }
    }

    /// <summary>
    /// Handles changes to the sound volume slider.
    /// </summary>
    public void OnSoundValueChange()
    {
        // Dragging the slider to 0 turns sound off but keeps the last non-zero volume, so toggling
        // on later restores it.
        float currVolume = soundSlider.value;

        if (playerSettingsData.SoundEnabled == true)
        {
            if (currVolume == 0f)
            {
                // Only reached while enabled, so this always sets SoundEnabled to false.
                playerSettingsData.SoundEnabled = !playerSettingsData.SoundEnabled;
            }
            else
            {
                playerSettingsData.SoundVolume = currVolume;
            }
        }
        else
        {
            if (soundSlider.value > 0f)
            {
                playerSettingsData.SoundVolume = currVolume;
                playerSettingsData.SoundEnabled = true;
            }
            else
            {
                // Keeps a disabled channel pinned at 0; any value above 0 turns it back on with
                // that volume.
                soundSlider.value = 0f;
                playerSettingsData.SoundEnabled = false;
            }
        }

        UpdateSoundUI();
    }

    /// <summary>
    /// Toggles the instant replay feature.
    /// </summary>
    public void OnReplayButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        playerSettingsData.EveryplayEnabled = replayToggle.isOn;
    }

    /// <summary>
    /// Toggles the sound button and slider.
    /// </summary>
    public void OnSoundToggleClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // Setting the slider below also triggers OnSoundValueChange, which refreshes the icon;
        // this method never calls UpdateSoundUI itself.
        playerSettingsData.SoundEnabled = !playerSettingsData.SoundEnabled;
        if (playerSettingsData.SoundEnabled == true)
        {
            // Restores the stored volume; if that volume were 0 the value handler would switch
            // sound straight back off.
            this.soundSlider.value = playerSettingsData.SoundVolume;
        }
        else
        {
            this.soundSlider.value = 0f;
        }
    }

    private void UpdateSoundUI()
    {
        soundImage.sprite = playerSettingsData.SoundEnabled ? this.soundOnSprite : this.soundOffSprite;
    }

    /// <summary>
    /// Handles changes to the music volume slider.
    /// </summary>
    public void OnMusicValueChange()
    {
        float currVolume = musicSlider.value;

        // Same rules as the sound slider: 0 disables and keeps the last volume, above 0 enables.
        if (playerSettingsData.MusicEnabled == true)
        {
            if (currVolume == 0f)
            {
                playerSettingsData.MusicEnabled = !playerSettingsData.MusicEnabled;
            }
            else
            {
                playerSettingsData.MusicVolume = currVolume;
            }
        }
        else
        {
            if (this.musicSlider.value > 0f)
            {
                playerSettingsData.MusicVolume = currVolume;
                playerSettingsData.MusicEnabled = true;
            }
            else
            {
                this.musicSlider.value = 0f;
                playerSettingsData.MusicEnabled = false;
            }
        }

        this.UpdateMusicUI();
    }

    /// <summary>
    /// Toggles the music button and slider.
    /// </summary>
    public void OnMusicToggleClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // The icon is refreshed through OnMusicValueChange when the slider value below changes.
        playerSettingsData.MusicEnabled = !playerSettingsData.MusicEnabled;
        if (playerSettingsData.MusicEnabled == true)
        {
            this.musicSlider.value = playerSettingsData.MusicVolume;
        }
        else
        {
            this.musicSlider.value = 0f;
        }
    }

    private void UpdateMusicUI()
    {
        musicImage.sprite = playerSettingsData.MusicEnabled ? this.musicOnSprite : this.musicOffSprite;
    }

    /// <summary>
    /// Opens the account login panel.
    /// </summary>
    public void OnClickAccountLogin()
    {
        ScreenController.Instance.Show<AccountPanel>(false);
        SoundsPlayer.Instance.OnButtonClick();
    }

    /// <summary>
    /// Plays the click sound for the reset purchase button.
    /// </summary>
    public void OnClickResetPurchase()
    {
        SoundsPlayer.Instance.OnButtonClick();
    }

    /// <summary>
    /// Opens the help panel explaining how to play.
    /// </summary>
    public void OnClickHowToPlay()
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<HelpPanel>(false);
    }
}
