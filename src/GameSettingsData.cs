/*
 * Keeps the sound and music volumes and on/off switches, plus one more on/off flag, in a singleton
 * created lazily and loaded from PlayerPrefs on first access. The volume and enabled setters
 * notify listeners through onSoundVolumeChanged or onMusicVolumeChanged. Changes stay in memory
 * until Save writes every value back and flushes PlayerPrefs.
 */
using static Callbacks;
using UnityEngine;

public class GameSettingsData {

  private const string SOUND_VOLUME_KEY = "SettingsSoundVolume";
  private const string SOUND_ENABLED_VOLUME_KEY = "SettingsSoundEnabledVolume";
  private const string MUSIC_VOLUME_KEY = "SettingsMusicVolume";
  private const string MUSIC_ENABLED_VOLUME_KEY = "SettingsMusicEnabledVolume";
 private const string EVERYPLAY_ENAMBLES_KEY = "SettingsEveryplayEnabled";


  private static GameSettingsData instance;
  public static GameSettingsData Instance {
    get {
      if (instance == null) {
        instance = new GameSettingsData();
      }
      return instance;
    }
  }

  private float soundVolume;
  private bool soundEnabled;
  public float SoundVolume {
    get {
      // A disabled channel reports zero but keeps its stored volume, so enabling it again restores
      // the old level.
      if (SoundEnabled == false)
      {
        return 0;
      }
      return soundVolume;
    }
    set {
      soundVolume = value;
      // Listeners fire on every set, even when the value did not change.
      if (onSoundVolumeChanged != null) {
        onSoundVolumeChanged();
      }
    }
  }

  public bool SoundEnabled {
    get {
      return soundEnabled;
    }
    set {
      soundEnabled = value;
      if (onSoundVolumeChanged != null) {
        onSoundVolumeChanged();
      }
    }
  }

  private float musicVolume;
  private bool musicEnabled;
  public float MusicVolume {
    get {
      if (MusicEnabled == false)
      {
        return 0;
      }
      return musicVolume;
    }
    set {
      musicVolume = value;
      if (onMusicVolumeChanged != null) {
        onMusicVolumeChanged();
      }
    }
  }

  public bool MusicEnabled {
    get {
      return musicEnabled;
    }
    set {
      musicEnabled = value;
      if (onMusicVolumeChanged != null) {
        onMusicVolumeChanged();
      }
    }
  }

  private bool everyplayEnabled;
  public bool EveryplayEnabled {
    get {
      return everyplayEnabled;
    }
    set {
      // This flag raises no event when set.
      everyplayEnabled = value;
    }
  }

  public event EmptyCallback onSoundVolumeChanged;
  public event EmptyCallback onMusicVolumeChanged;

  private GameSettingsData() {
    LoadSettings();
  }

  private void LoadSettings() {
    // Missing keys default to full volume and enabled. Booleans are stored as ints, with 1 meaning
    // true.
    soundVolume = PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1);
    soundEnabled = PlayerPrefs.GetInt(SOUND_ENABLED_VOLUME_KEY, 1) == 1;
    musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1);
    musicEnabled = PlayerPrefs.GetInt(MUSIC_ENABLED_VOLUME_KEY, 1) == 1;
    everyplayEnabled = PlayerPrefs.GetInt(EVERYPLAY_ENAMBLES_KEY, 1) == 1;
  }

  public void Save() {
    // Writes the raw stored volumes, not the zero reported while a channel is disabled.
    PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, soundVolume);
    PlayerPrefs.SetInt(SOUND_ENABLED_VOLUME_KEY, soundEnabled ? 1 : 0);
    PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, musicVolume);
    PlayerPrefs.SetInt(MUSIC_ENABLED_VOLUME_KEY, musicEnabled ? 1 : 0);
    PlayerPrefs.SetInt(EVERYPLAY_ENAMBLES_KEY, everyplayEnabled ? 1 : 0);

    PlayerPrefs.Save();
  }
}
