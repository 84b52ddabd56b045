/*
 * Tracks tutorial progress in PlayerPrefs and starts tutorial steps. The main chain is numbered 1
 * to 6 by GetIndex and GetTutorialByIndex. Finishing a step saves its number under one key, and
 * ContinueTutorial later starts the step after it. The esport step 2 and store tutorials each keep
 * a cached flag, read lazily from its own key, that is set to 1 once shown. Step holds the running
 * tutorial, which ProcessCurrentTutorialStep advances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TutorialManager
{
	/// <summary>
	/// CheckToSendTutorialEvent also uses each event name it receives as that event's own
	/// PlayerPrefs key.
	/// </summary>
	public const string tutorial_started = "tutorial_started";
	public const string tutorial_squad_filled = "tutorial_squad_filled";
	public const string tutorial_gameplay_started = "tutorial_gameplay_started";
	public const string tutorial_gameplay_ended = "tutorial_gameplay_ended";
	public const string tutorial_revived = "tutorial_revived";
	public const string tutorial_revive_waited = "tutorial_revive_waited";
	public const string tutorial_upgraded = "tutorial_upgraded";
	public const string tutorial_played_once = "tutorial_played_once";
	public const string tutorial_firstplay_complete = "tutorial_firstplay_complete";
	public const string tutorial_secondplay_complete = "tutorial_secondplay_complete";
	public const string tutorial_returned = "tutorial_returned";

	private const string PREFS_KEY = "@@tutorial";
	private const string TUTORIAL_PREFS_KEY = "@@tutorialStore";
	private const string TUTORIAL_STEP2_PREFS_KEY = "@@tutorialStep2";
	/// <summary>
	/// Daily rewards stay locked until the saved number reaches this, i.e. until TutorialStep6 has
	/// completed.
	/// </summary>
	private const int LAST_TUTORIAL_ID_THAT_LOCKS_DAILY_REWARD = 6;

	/// <summary>
	/// The last completed main-chain number; 0 means none completed or not yet read, so
	/// ReadyForDailyRewards re-reads it while it is 0.
	/// </summary>
	private static int complitedTutorial;
	/// <summary>
	/// -1 means not yet loaded from PlayerPrefs, 0 means not shown, and 1 means shown.
	/// </summary>
	private static int tutorialStep2Showed = -1;
	private static int tutorialStoreShowed = -1;

	public static BaseTutorialStep Step;

	public static void CheckToSendTutorialEvent(string tutorialEvent)
	{
		// The flag is saved before posting, so repeat calls with the same name send nothing, even
		// after a restart.
		if (PlayerPrefs.GetInt(tutorialEvent, 0) == 0)
		{
			PlayerPrefs.SetInt(tutorialEvent, 1);
			PlayerPrefs.Save();
			PlayfabWrapper.PostCustomEvent(tutorialEvent, new Dictionary<string, object>(), null, null);
		}
	}

	public static bool CheckToStartESportTutorial()
	{
		// Returns true for a logged-in user without a display name even when Has4NonDEadCharacter
		// is false and nothing is started.
		if (AccountManager.UserLogedIn && string.IsNullOrEmpty(PlayerData.Instance.AccountManager.DisplayName))
		{
			if (PlayerData.Instance.DataModel.Characters.Has4NonDEadCharacter())
			{
				StartTutorial(new TutorialStepEsport());
			}
			return true;
		}
		return false;
	}

	public static bool CheckToStartESportStep2Tutorial()
	{
		if (tutorialStep2Showed < 0)
		{
			tutorialStep2Showed = PlayerPrefs.GetInt("@@tutorialStep2", 0);
		}
		if (tutorialStep2Showed == 0)
		{
			// Marked shown and saved at start, so an abandoned run is not offered again.
			tutorialStep2Showed = 1;
			StartTutorial(new TutorialStepEsport2());
			PlayerPrefs.SetInt("@@tutorialStep2", tutorialStep2Showed);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	public static bool CheckToStartStoreTutorial()
	{
		if (tutorialStoreShowed < 0)
		{
			tutorialStoreShowed = PlayerPrefs.GetInt("@@tutorialStore", 0);
		}
		if (tutorialStoreShowed > 0)
		{
			return false;
		}
		// The store tutorial needs the esport step 2 tutorial already shown and coins at or below
		// the threshold; equal still qualifies.
		if (tutorialStep2Showed < 0)
		{
			tutorialStep2Showed = PlayerPrefs.GetInt("@@tutorialStep2", 0);
		}
		if (tutorialStep2Showed == 0)
		{
			return false;
		}
		if (PlayerData.Instance.DataModel.Cash.Coins > PublicVariables.TUTORIAL_MIN_COINTS_TO_SHOW_STORE_TUTORIAL)
		{
			return false;
		}
		if (tutorialStoreShowed == 0)
		{
			tutorialStoreShowed = 1;
			StartTutorial(new TutorialStepStore());
			PlayerPrefs.SetInt("@@tutorialStore", tutorialStoreShowed);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	public static bool ReadyForDailyRewards()
	{
		if (complitedTutorial == 0)
		{
			ReadComplitedTutorial();
		}
		if (complitedTutorial < LAST_TUTORIAL_ID_THAT_LOCKS_DAILY_REWARD)
		{
			return false;
		}
		return true;
	}

	public static void StartNewTutorial()
	{
		StartTutorial(new TutorialStep1());
	}
	public static void ContinueTutorial()
	{
		ReadComplitedTutorial();
		// For example, a saved 2 starts TutorialStep3. A saved 6 or more yields null, which
		// StartTutorial logs and ignores.
		StartTutorial(GetTutorialByIndex(complitedTutorial + 1));
	}

	public static void StartTutorial(BaseTutorialStep stepToStart)
	{
		if (stepToStart == null)
		{
			Logger.Log(LogMode.Warning, LoggerLogType.Tutorial, "no tutorial to start");
			return;
		}
		Logger.Log(LogMode.Normal, LoggerLogType.Tutorial, stepToStart.GetType());
		Step = stepToStart;
		Step.StartTutorial();
	}

	public static void ProcessCurrentTutorialStep()
	{
		// Step must already have been set by StartTutorial.
		Step.DoNextTutorialStep();
	}

	public static void ReadComplitedTutorial()
	{
		complitedTutorial = PlayerPrefs.GetInt("@@tutorial", 0);
	}

	public static void SaveComplitedTutorial()
	{
		PlayerPrefs.SetInt("@@tutorial", complitedTutorial);
		PlayerPrefs.Save();
	}

	public static void TutorialComplited(Type tutorialType)
	{
		// Overwrites with this step's number rather than keeping the highest; an unknown type
		// saves 0.
		complitedTutorial = GetIndex(tutorialType);
		SaveComplitedTutorial();
	}

	private static int GetIndex(Type tutorialType)
	{
		if (tutorialType == typeof(TutorialStep1))
		{
			return 1;
		}
		if (tutorialType == typeof(TutorialStep2))
		{
			return 2;
		}
		if (tutorialType == typeof(TutorialStep3))
		{
			return 3;
		}
		if (tutorialType == typeof(TutorialStep4))
		{
			return 4;
		}
		if (tutorialType == typeof(TutorialStep5))
		{
			return 5;
		}
		if (tutorialType == typeof(TutorialStep6))
		{
			return 6;
		}
		UnityEngine.Debug.LogError(tutorialType + " not setted ID");
		return 0;
	}

	private static BaseTutorialStep GetTutorialByIndex(int index)
	{
		switch (index)
		{
			case 1:
			{
				return new TutorialStep1();
			}
			case 2:
			{
				return new TutorialStep2();
			}
			case 3:
			{
				return new TutorialStep3();
			}
			case 4:
			{
				return new TutorialStep4();
			}
			case 5:
			{
				return new TutorialStep5();
			}
			case 6:
			{
				return new TutorialStep6();
			}
		}
		return null;
	}
}
