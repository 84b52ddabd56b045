/*
 * Plays all game audio from one persistent object: one background AudioSource cycles city, battle
 * or boss clips, a separate source plays stingers, and a small round-robin pool of sources plays
 * one-shot and looping effects. Awake builds the sources and starts the city loop, while Start
 * pushes the volume settings to the mixers and keeps them in step through settings events. The
 * music field records which background loop is running. Each Start method stops the other loops
 * first because all three share the same background source. Coroutines are started by name so the
 * matching Stop methods can end them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundsPlayer : MonoBehaviour
{
	/// <summary>
	/// Which background loop currently owns the shared background source; a Stop method resets it
	/// to None only when that loop owned it.
	/// </summary>
	private enum CurrentMusic
	{
		None,
		City,
		Battle,
		Boss
	}
	
	/// <summary>
	/// Decibel range that the linear volume settings map onto: a setting of 0 becomes -60 dB and 1
	/// becomes 0 dB.
	/// </summary>
	private const float LOWER_DB = -60f;
	private const float HIGHER_DB = 0f;
	
	[SerializeField]
	private AudioClip                       buttonClick;
	[SerializeField]
	private AudioClip[]                     menuEnviromentSounds; // city reference
	
	[SerializeField]
	private AudioMixerGroup                 enviromentMixerGroup;
	[SerializeField]
	private AudioMixerGroup                 soundsMixerGroup;
	[SerializeField]
	private AudioMixerGroup                 stingersMixerGroup;

	/// <summary>
	/// Assigned in Awake, so the last instance to wake replaces any earlier one.
	/// </summary>
	public static SoundsPlayer Instance;
	
	/// <summary>
	/// Checked by BattleBossLoop before each new clip; set when boss music starts and cleared when
	/// it stops.
	/// </summary>
	private bool                            bossSoundPlayeing;
	
	/// <summary>
	/// The one background source shared by the city, battle and boss loops and by the fade
	/// coroutines.
	/// </summary>
	private AudioSource                     cityEnviromentPlayer;
	private AudioSource                     stingerPlayer;

	public float timeToFadeIn = 3.0f;

	[Range (2, 5)]
	[SerializeField] private int SoundsSimuntaniusly = 2;
	
	/// <summary>
	/// Index of the next pool source to use; it advances after each play and wraps to 0, so with 2
	/// sources plays go to 0, 1, 0, 1.
	/// </summary>
	private int sound_playerId = 0;
	private List<AudioSource> soundplayers = new List<AudioSource>();

	private CurrentMusic music = CurrentMusic.None;
	/// <summary>
	/// Volume scale for one-shots, background clips and fades; at or below 0.01 the play methods
	/// skip playback.
	/// </summary>
	private float CurrentVolume = 1f;
	
	void Awake()
	{
		Instance = this;
		// DontDestroyOnLoad keeps this player and its sources alive across scene loads.
		DontDestroyOnLoad (this);

		cityEnviromentPlayer = gameObject.AddComponent<AudioSource>();
		cityEnviromentPlayer.outputAudioMixerGroup = enviromentMixerGroup;

		stingerPlayer = gameObject.AddComponent<AudioSource> ();
		stingerPlayer.outputAudioMixerGroup = stingersMixerGroup;

		// The pool size is fixed here from the serialized count (2 to 5), and later plays reuse
		// these sources instead of adding more.
		for (int i = 0; i < SoundsSimuntaniusly; i++)
		{
			AudioSource source = gameObject.AddComponent<AudioSource> ();
			source.loop = false;
			source.playOnAwake = false;
			source.outputAudioMixerGroup = soundsMixerGroup;
			soundplayers.Add (source);
		}
		
		// music starts as None, so this call always begins the city loop.
		StartEnviromentMusic ();
	}
	
	private void Start()
	{
		UpdateVolumeSettins ();
		// Re-applies both mixer levels whenever either setting changes; OnDestroy removes these
		// handlers again.
		GameSettingsData.Instance.onSoundVolumeChanged += UpdateVolumeSettins;
		GameSettingsData.Instance.onMusicVolumeChanged += UpdateVolumeSettins;
	}
	
	private void OnDestroy ()
	{
		GameSettingsData.Instance.onSoundVolumeChanged -= UpdateVolumeSettins;
		GameSettingsData.Instance.onMusicVolumeChanged -= UpdateVolumeSettins;
	}

	public void UpdateVolumeSettins ()
	{
		// Sets exposed mixer parameters by name, so the mixer assets must expose "MusicVolume" and
		// "SoundVolume".
		enviromentMixerGroup.audioMixer.SetFloat ("MusicVolume", LinearToDecibels (GameSettingsData.Instance.MusicVolume));
		soundsMixerGroup.audioMixer.SetFloat ("SoundVolume", LinearToDecibels (GameSettingsData.Instance.SoundVolume));
	}
	
	private float LinearToDecibels(float _val)
	{
		// Mathf.Lerp clamps its factor to 0..1, so 0.5 gives -30 dB and any value above 1 stays at
		// 0 dB.
		return Mathf.Lerp (LOWER_DB, HIGHER_DB, _val);
	}

	#region MENU SOUNDS
	private IEnumerator EnviromentSoundLoop()
	{
		// With no city clips the coroutine ends at once and the background stays silent.
		if (menuEnviromentSounds.Length == 0) yield break;
		
		cityEnviromentPlayer.loop = false;
		cityEnviromentPlayer.playOnAwake = false;
		
		// The integer overload of Random.Range excludes its upper bound, so this first wait is 2
		// seconds.
		yield return new WaitForSeconds (Random.Range (2, 3));
		while (true)
		{
			// Picks a clip at random, with repeats allowed, then waits for its full length before
			// picking the next one.
			AudioClip sound = menuEnviromentSounds [Random.Range (0, menuEnviromentSounds.Length)];
			cityEnviromentPlayer.clip = sound;
			cityEnviromentPlayer.Play ();
			
			yield return new WaitForSeconds (sound.length);
		}
	}
	#endregion

	#region GAMEPLAY MUSIC
	public void StartBackgroundMusic(bool mapSounds)
	{
		if (mapSounds)
		{
			StartEnviromentMusic ();
		}
		else
		{
			StartBattleMusic ();
		}
	}
	
	public void StartEnviromentMusic()
	{
		// Returning early keeps a running city loop from restarting with a new clip.
		if (music == CurrentMusic.City) return;
		
		StopBattleMusic ();
		StopBattleBossMusic ();

		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.Stop ();
		}

		music = CurrentMusic.City;
		// Started by name so that StopCoroutine("EnviromentSoundLoop") can end it; Unity stops
		// string-started coroutines only through the same string.
		StartCoroutine ("EnviromentSoundLoop");
	}

	public void StopEnviromentMusic()
	{
		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.Stop ();
		}

		StopCoroutine ("EnviromentSoundLoop");

		// Clears the state only when the city loop owned it, so stopping city music leaves a
		// battle or boss state in place.
		if (music == CurrentMusic.City)
		{
			music = CurrentMusic.None;
		}
	}
	
	public void StartBattleMusic()
	{
		if (music == CurrentMusic.Battle) return;
		StopEnviromentMusic ();
		StopBattleBossMusic ();

		// Silences the pool source that the next effect will use.
		soundplayers [sound_playerId].Stop ();

		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.Stop ();
		}

		music = CurrentMusic.Battle;
		StartCoroutine ("BattleSoundLoop");
		// Runs beside the loop: the fade resets the volume to 0 and raises it over timeToFadeIn,
		// while each new battle clip sets the volume back to CurrentVolume.
		StartCoroutine ("FadeInEnviromantSound");
	}
	
	public void StopBattleMusic()
	{
		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.Stop ();
		}

		StopCoroutine ("BattleSoundLoop");

		if (music == CurrentMusic.Battle)
		{
			music = CurrentMusic.None;
		}
	}
	
	public void StartBattleBossMusic()
	{
		if (music == CurrentMusic.Boss) return;
		// Set before the loop starts so that the while condition in BattleBossLoop holds;
		// StopBattleBossMusic clears it again.
		bossSoundPlayeing = true;
		StopEnviromentMusic ();
		StopBattleMusic ();

		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.Stop ();
		}

		music = CurrentMusic.Boss;
		StartCoroutine ("BattleBossLoop");
		StartCoroutine ("FadeInEnviromantSound");
	}
	
	public void StopBattleBossMusic()
	{
		bossSoundPlayeing = false;

		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.Stop ();
		}

		StopCoroutine ("BattleBossLoop");

		if (music == CurrentMusic.Boss)
		{
			music = CurrentMusic.None;
		}
	}

	private IEnumerator FadeInEnviromantSound()
	{
		if (cityEnviromentPlayer != null)
		{
			cityEnviromentPlayer.volume = 0;
			// Takes 100 steps of CurrentVolume/100 each, so with timeToFadeIn 3 and CurrentVolume
			// 1 the volume rises by 0.01 every 0.03 seconds and reaches 1 after about 3 seconds.
			for (int i = 0; i < 100; i++)
			{
				cityEnviromentPlayer.volume += CurrentVolume / 100;
				yield return new WaitForSeconds (timeToFadeIn / 100);
			}
		}
	}

	private IEnumerator FadeOutEnviromantSound()
	{
		if (cityEnviromentPlayer != null)
		{
			// Captures the starting volume so that every step removes the same amount and the
			// volume reaches about 0 after 100 steps.
			float soundVolume = cityEnviromentPlayer.volume;
			for (int i = 0; i < 100; i++)
			{
				cityEnviromentPlayer.volume -= soundVolume / 100;
				yield return new WaitForSeconds (timeToFadeIn / 100);
			}
		}
	}
	#endregion

	#region BATTLE SOUNDS
	private IEnumerator BattleSoundLoop()
	{
		// Ends at once if no game manager exists or the current level has no battle clips.
		if (GameManager.Instance == null) yield break;

		if (GameManager.Instance.GameMode.Settings.CurrentLevelSetup.BattleEnviromentSounds.Length == 0) yield break;
		
		// Adds the background source again if it has been destroyed.
		if (cityEnviromentPlayer == null)
		{
			cityEnviromentPlayer = gameObject.AddComponent<AudioSource> ();
		}
		
		cityEnviromentPlayer.loop = true;
		cityEnviromentPlayer.playOnAwake = false;
		
		while (true)
		{
			// Each pass stops the source, picks a random clip, resets the volume to CurrentVolume
			// and waits for that clip's length.
			cityEnviromentPlayer.Stop ();
			AudioClip sound = GetBattleRandomSound();
			cityEnviromentPlayer.clip = sound;
			cityEnviromentPlayer.volume = CurrentVolume;
			cityEnviromentPlayer.Play ();
			yield return new WaitForSeconds (sound.length);
		}
	}
	
	private IEnumerator BattleBossLoop()
	{
		if (GameManager.Instance == null) yield break;

		if (GameManager.Instance.GameMode.Settings.CurrentLevelSetup.BattleEnviromentSounds.Length == 0) yield break;
		
		if (cityEnviromentPlayer == null)
		{
			cityEnviromentPlayer = gameObject.AddComponent<AudioSource> ();
		}
		
		cityEnviromentPlayer.loop = true;
		cityEnviromentPlayer.playOnAwake = false;

		// Re-reads the flag before each replay; the clip is the level's single boss track,
		// restarted each time its length elapses.
		while (bossSoundPlayeing)
		{
			cityEnviromentPlayer.Stop ();
			AudioClip sound = GetBattleBossMusic();
			cityEnviromentPlayer.clip = sound;
			cityEnviromentPlayer.volume = CurrentVolume;
			cityEnviromentPlayer.Play ();
			yield return new WaitForSeconds (sound.length);
		}
	}

	private AudioClip GetBattleRandomSound()
	{
		// The integer overload gives a random index from 0 to Length-1.
		return GameManager.Instance.GameMode.Settings.CurrentLevelSetup.BattleEnviromentSounds[Random.Range (0, GameManager.Instance.GameMode.Settings.CurrentLevelSetup.BattleEnviromentSounds.Length)];
	}
	
	private AudioClip GetBattleBossMusic()
	{
		return GameManager.Instance.GameMode.Settings.CurrentLevelSetup.BossMusic;
	}
	#endregion

	public int PlaySoundLoop (AudioClip clip)
	{
		if (clip == null)
		{
			return -1;
		}

		// Returns -1 just as for a null clip, so callers must check the result before passing it
		// to StopPlay.
		if (soundplayers.Count == 0 || CurrentVolume <= 0.01f)
		{
			Debug.LogFormat ("not played. count = {0}, volume = {1}", soundplayers.Count, CurrentVolume);
			return -1;
		}

		// The returned id is the pool index; a later PlaySound or PlaySoundLoop that wraps around
		// can take over that same source.
		int sourceId = sound_playerId;
		soundplayers [sound_playerId].loop = true;
		soundplayers [sound_playerId].clip = clip;
		soundplayers [sound_playerId].Play ();

		sound_playerId++;
		if (sound_playerId >= soundplayers.Count)
		{
			sound_playerId = 0;
		}

		return sourceId;
	}

	public void StopPlay (int sourceId)
	{
		// Clearing loop before Stop leaves the source ready for later one-shots.
		soundplayers [sourceId].loop = false;
		soundplayers [sourceId].Stop ();
	}

	public void PlaySound (AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}

		if (soundplayers.Count == 0 || CurrentVolume <= 0.01f)
		{
			Debug.LogFormat ("not played. count = {0}, volume = {1}", soundplayers.Count, CurrentVolume);
			return;
		}
		
		// Works round-robin: when every source is busy, the oldest-used one gets the new one-shot
		// layered on it.
		soundplayers [sound_playerId].PlayOneShot (clip, CurrentVolume + 0.001f); //fix warning that volume not seted if 1f

		sound_playerId++;
		if (sound_playerId >= soundplayers.Count)
		{
			sound_playerId = 0;
		}
	}
	
	public void PlaySoundStringer(AudioClip clip)
	{
		if (clip == null || soundplayers.Count == 0 || CurrentVolume <= 0.01f)
		{
			return;
		}

		// Stingers go to their own source and mixer group instead of the pool, so they don't
		// advance sound_playerId.
		stingerPlayer.PlayOneShot (clip, CurrentVolume + 0.001f); //fix warning that volume not seted if 1f
	}

	#region IMPLEMENTATION
	public void OnButtonClick()
	{
		PlaySound (buttonClick);
	}
	
	public void OnOpenPanel ()
	{
	}
	
	public void OnClosePanel ()
	{
	}
	#endregion
}
