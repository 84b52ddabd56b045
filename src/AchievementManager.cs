/*
 * Maps each achievement type to a progress target, a store ID and a processor class, and keeps
 * saved progress in step with those processors. Init turns each saved AchievementModel into a
 * processor seeded with its stored Value and registers it with EventsSystem. Processors then count
 * matching game events and call AchievementValueUpdated, which writes the new value into
 * PlayerData and saves. When a count reaches its target, the processor reports to Social under the
 * ID from GetAchievemnentIDByType. SendComplitedAchievementsToSocialNetwork rebuilds processors
 * from saved data and runs completion again for finished ones, so a report skipped while signed
 * out can be made later.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
	/// <summary>
	/// Targets that a processor's collected value must reach or pass. Most are plain counts, but
	/// the arena target is compared against a bit mask of launched tournament numbers, and the
	/// four-actor target against the largest bonus match size seen, so each one means whatever its
	/// processor counts.
	/// </summary>
	private const int Open50ParcelsNEED_TO_COMPLITE = 50;
	private const int PlayAllTurnamentsInArenaNEED_TO_COMPLITE = 15;
	
	private const int VideoInTheaterNEED_TO_COMPLITE = 1;
	private const int RoundInSurvivalModeWithoutLoosingActorNEED_TO_COMPLITE = 1;
    private const int SurviveRoundOfHardcodeNEED_TO_COMPLITE = 1;
	private const int BossFightWithoutDamageFromBossNEED_TO_COMPLITE = 1;
	private const int UpgradeAnyCharacterToLevel3NEED_TO_COMPLITE = 1;
	private const int Sell100SquaddiesNEED_TO_COMPLITE = 100;
	private const int Unlock100UniceSquaddiesNEED_TO_COMPLITE = 100;
	private const int GOATSquaddieDropFromParcelNEED_TO_COMPLITE = 1;
	private const int UnlockInfluencerEntireSetNEED_TO_COMPLITE = 1;
	private const int TwoBonusesGameStartNEED_TO_COMPLITE = 2;
	private const int FourActorBonusGameStartNEED_TO_COMPLITE = 4;
	private const int ResurrectADeceasedGOATNEED_TO_COMPLITE = 1;
	private const int UnlockSquaddieWithCodeNEED_TO_COMPLITE = 1;

	/// <summary>
	/// Store identifiers handed to Social.ReportProgress. GetAchievemnentIDByType is the only
	/// lookup, so a new achievement type needs an entry both here and in that switch.
	/// </summary>
	private const string VideoInTheaterAchievementID = "YOUR_ACHIEVEMENT_ID_01";
	private const string RoundInSurvivalModeWithoutLoosingActorAchievementId = "YOUR_ACHIEVEMENT_ID_02";
	private const string SurviveRoundOfHardcodeAchievementId = "YOUR_ACHIEVEMENT_ID_03";
	private const string BossFightWithoutDamageFromBossAchievementId = "YOUR_ACHIEVEMENT_ID_04";
	private const string UpgradeAnyCharacterToLevel3AchievementId = "YOUR_ACHIEVEMENT_ID_05";
	private const string Sell100SquaddiesAchievementId = "YOUR_ACHIEVEMENT_ID_06";
	private const string Open50ParcelsAchievementId = "YOUR_ACHIEVEMENT_ID_07";
	private const string Unlock100UniceSquardiesAchievementId = "YOUR_ACHIEVEMENT_ID_08";
	private const string GOATSquaddieDropFromParcelAchievementID = "YOUR_ACHIEVEMENT_ID_09";
	private const string UnlockInfluencerEntireSetAchievementId = "YOUR_ACHIEVEMENT_ID_10";
	private const string TwoBonusesGameStartAchievementId = "YOUR_ACHIEVEMENT_ID_11";
	private const string FourActorBonusGameStartAchievementId = "YOUR_ACHIEVEMENT_ID_12";
	private const string ResurrectADeceasedGOATAchievementId = "YOUR_ACHIEVEMENT_ID_13";
	private const string UnlockSquaddieWithCodeAchievementID = "YOUR_ACHIEVEMENT_ID_14";
	private const string PlayAllTurnamentsInArenaID = "YOUR_ACHIEVEMENT_ID_15";
	
	public static List<AchievementModel> GetEmptyModels()
	{
		List<AchievementModel> emptyModels = new List<AchievementModel>();
		// Builds one zeroed model for each type value from 1 to 15, casting the loop counter
		// directly. A new AchievementType value needs this bound raised, or it gets no saved slot
		// and so no processor at Init.
		for (int i = 1; i < 16; i++)
		{
			emptyModels.Add(new AchievementModel
			{
				type = (AchievementType)i,
				Value = 0
			});
		}
		return emptyModels;
	}

	/// <summary>
	/// Chooses the processor class for a saved model. It is given the type's target, the saved
	/// Value as its starting count, and the type itself so it saves back under the same entry.
	/// Types outside the switch are logged as errors and give null.
	/// </summary>
	private static BaseAchievementEventProcessor GetProcessorBasedOnType(AchievementModel model)
	{
		switch (model.type)
		{
			case AchievementType.VideoInTheater: return new VideoTheaterAchievementProcessor(VideoInTheaterNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.RoundInSurvivalModeWithoutLoosingActor: return new SurvivalRoundPlayedAchievementProcessor(RoundInSurvivalModeWithoutLoosingActorNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.SurviveRoundOfHardcode: return new HardcoreRoundPlayedAchievementProcessor(SurviveRoundOfHardcodeNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.BossFightWithoutDamageFromBoss: return new BossRoundPlayedAchievementProcessor(BossFightWithoutDamageFromBossNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.UpgradeAnyCharacterToLevel3: return new ActorUpdatedAchievementProcessor(UpgradeAnyCharacterToLevel3NEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.Sell100Squaddies: return new ActorSoldAchievementProcessor(Sell100SquaddiesNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.Open50Parcels: return new ParcelsOpenAchievementProcessor(Open50ParcelsNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.Unlock100UniceSquaddies: return new CharactersAddedAchievementProcessor(Unlock100UniceSquaddiesNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.GOATSquaddieDropFromParcel: return new GOATDropFromParcelAchievementProcessor(GOATSquaddieDropFromParcelNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.UnlockInfluencerEntireSet: return new UnlockInfluancerEntrySetAchievementProcessor(UnlockInfluencerEntireSetNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.TwoBonusesGameStart: return new TwoBonusesStartAchievementProcessor(TwoBonusesGameStartNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.FourActorBonusGameStart: return new FourActorBonusStartAchievementProcessor(FourActorBonusGameStartNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.ResurrectADeceasedGOAT: return new ActorResurrectedAchievementProcessor(ResurrectADeceasedGOATNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.UnlockSquaddieWithCode: return new RedeemCodeUsedAchievementProcessor(UnlockSquaddieWithCodeNEED_TO_COMPLITE, model.Value, model.type);
			case AchievementType.PlayAllTurnamentsInArena: return new ESportsStartAchievementProcessor(PlayAllTurnamentsInArenaNEED_TO_COMPLITE, model.Value, model.type);
		}
		Logger.Log(LogMode.Error, LoggerLogType.Parsing, "unknown achievement type = ", model.type);
		return null;
	}

	/// <summary>
	/// Adds one processor per model in the list, so each call adds another full set to
	/// EventsSystem.
	/// </summary>
	public static void Init(List<AchievementModel> _savedModels)
	{
		foreach (AchievementModel model in _savedModels)
		{
			EventsSystem.AddProccessor(GetProcessorBasedOnType(model));
		}
	}

	/// <summary>
	/// Finds the saved entry by type and, only when the value differs, replaces it with a new model
	/// of the same type and saves all player data. Events that leave a count unchanged, such as a
	/// non-GOAT resurrection, cause no save, and a type with no saved entry is ignored.
	/// </summary>
	public static void AchievementValueUpdated(AchievementType _currentAchievementType, int _newValue)
	{
		int index = PlayerData.Instance.DataModel.Achievements.Achievements.FindIndex(obj => obj.type == _currentAchievementType);
		if (index >= 0)
		{
			if(PlayerData.Instance.DataModel.Achievements.Achievements[index].Value != _newValue)
			{
				Logger.Log(LogMode.Normal, LoggerLogType.Achievement, $"updated {_currentAchievementType} - {_newValue} ");
				PlayerData.Instance.DataModel.Achievements.Achievements[index] = new AchievementModel() {type = _currentAchievementType, Value = _newValue} ;
				PlayerData.Instance.SaveAll();
			}
		}
	}

	/// <summary>
	/// Unlisted types log an error and return string.Empty, which OnEventComplited then passes to
	/// Social.ReportProgress as it is.
	/// </summary>
	public static string GetAchievemnentIDByType(AchievementType _type)
	{
		
		switch (_type)
		{
				case AchievementType.VideoInTheater: return VideoInTheaterAchievementID;
				case AchievementType.RoundInSurvivalModeWithoutLoosingActor: return RoundInSurvivalModeWithoutLoosingActorAchievementId;
				case AchievementType.SurviveRoundOfHardcode: return SurviveRoundOfHardcodeAchievementId;
				case AchievementType.BossFightWithoutDamageFromBoss: return BossFightWithoutDamageFromBossAchievementId;
				case AchievementType.UpgradeAnyCharacterToLevel3: return UpgradeAnyCharacterToLevel3AchievementId;
				case AchievementType.Sell100Squaddies: return Sell100SquaddiesAchievementId;
				case AchievementType.Open50Parcels: return Open50ParcelsAchievementId;
				case AchievementType.Unlock100UniceSquaddies: return Unlock100UniceSquardiesAchievementId;
				case AchievementType.GOATSquaddieDropFromParcel: return GOATSquaddieDropFromParcelAchievementID;
				case AchievementType.UnlockInfluencerEntireSet: return UnlockInfluencerEntireSetAchievementId;
				case AchievementType.TwoBonusesGameStart: return TwoBonusesGameStartAchievementId;
				case AchievementType.FourActorBonusGameStart: return FourActorBonusGameStartAchievementId;
				case AchievementType.ResurrectADeceasedGOAT: return ResurrectADeceasedGOATAchievementId;
				case AchievementType.UnlockSquaddieWithCode: return UnlockSquaddieWithCodeAchievementID;
				case AchievementType.PlayAllTurnamentsInArena: return PlayAllTurnamentsInArenaID;
		}

		Logger.LogError("requested achievement without defined store ID ", _type);
		return string.Empty;
	}

	/// <summary>
	/// Uses throwaway processors built from saved values, not the registered ones. For each
	/// completed one it runs the completion path again, which reports full progress if the user is
	/// signed in.
	/// </summary>
	public static void SendComplitedAchievementsToSocialNetwork()
	{
		foreach (var model in PlayerData.Instance.DataModel.Achievements.Achievements)
		{
			var proccessor = GetProcessorBasedOnType(model);
			// Unknown types give a null processor and are skipped here.
			if (proccessor != null && proccessor.IsComplited)
			{
				proccessor.SendToSocialNetwork();
			}
		}
	}
}
