/*
 * Keeps one serializable record per e-sport tournament ID, holding the chosen squad, its computed
 * power, the squad bonus ID and an end time. A record with endsAt of zero is only a selection; a
 * nonzero endsAt marks a tournament that is running or waiting to be collected, and the query
 * methods split characters by that test. StartTournament sets the end time, spends tickets, raises
 * EsportLaunchedStatisticEvent and posts an analytics event. CompliteTournament (after the end
 * time) or SpeedupTournament (for cash) then simulates every round, clears endsAt and returns the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

[Serializable]
public class ESportsHolder
{
    /// <summary>
    /// PlayerPrefs key for the analytics first-time flag. It is read with a default of 1 at launch
    /// and set to 0 once any tournament is collected or sped up.
    /// </summary>
    private const string ESPORT_FLAG = "!!firstimeEsport";
    public List<ESportsRecord> EsportsRecords;

    public ESportsHolder()
    {
        EsportsRecords = new List<ESportsRecord>();
    }

    /// <summary>
    /// Stores a squad choice without starting it. A new record gets endsAt 0, which makes it a
    /// selection. An existing record keeps its endsAt and tournaments, so on a running tournament
    /// this replaces the squad and power in place.
    /// </summary>
    public void SaveTournamentPlayers(ESportTournamentModel _model, List<CharacterModel> _actors,
        string _squadBonusMatchId, SquadBonusMatchModel _squadBonusMatcElement)
    {
        List<string> actorsIds = new List<string>();
        foreach (var characterModel in _actors)
        {
            // Null slots become empty strings, so positions in actorsIds keep matching the squad's
            // slot order.
            if (characterModel != null)
                actorsIds.Add(characterModel.ID);
            else
                actorsIds.Add(string.Empty);
        }

        ESportsRecord record = EsportsRecords.Find(esport => esport.ID.Equals(_model.ID));
        if (record != null)
        {
            record.actorsIds = actorsIds;
            record.statPower = SquadCalc.CalculateActorsPower(_actors, _squadBonusMatcElement);
            record.selectedSquadBonusMatchId = _squadBonusMatchId;
        }
        else
        {
            EsportsRecords.Add(new ESportsRecord
            {
                ID = _model.ID,
                endsAt = 0,
                tournaments = 0,
                actorsIds = actorsIds,
                statPower = SquadCalc.CalculateActorsPower(_actors, _squadBonusMatcElement),
                selectedSquadBonusMatchId = _squadBonusMatchId
            });
        }
    }

    /// <summary>
    /// True when the character sits in any started record (endsAt nonzero), whether still running
    /// or awaiting collection.
    /// </summary>
    public bool IsCharacterUsedInESport(string _characterId)
    {
        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord esportsRecord = EsportsRecords[i];
                if (esportsRecord.endsAt != 0 && esportsRecord.HasActor(_characterId))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the character is in a record that has not been started.
    /// </summary>
    public bool IsCharacterSelectedInESport(string _characterId)
    {
        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord esportsRecord = EsportsRecords[i];
                if (esportsRecord.endsAt == 0 && esportsRecord.HasActor(_characterId))
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns IDs from all started records, including empty strings for empty slots.
    /// </summary>
    public List<string> GetUsedCharacters()
    {
        List<string> ids = new List<string>();
        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord esportsRecord = EsportsRecords[i];
                if (esportsRecord.endsAt != 0)
                    ids.AddRange(esportsRecord.actorsIds);
            }
        }
        return ids;
    }

    /// <summary>
    /// Returns IDs from all unstarted selections; with excludeMode, the record whose ID equals
    /// modeId is skipped.
    /// </summary>
    public List<string> GetSelectedCharacters(bool excludeMode, string modeId)
    {
        List<string> ids = new List<string>();
        if (EsportsRecords != null)
        {
            for (int i = 0; i < EsportsRecords.Count; i++)
            {
                ESportsRecord esportsRecord = EsportsRecords[i];
                if (excludeMode && esportsRecord.ID == modeId)
                    continue;

                if (esportsRecord.endsAt == 0)
                    ids.AddRange(esportsRecord.actorsIds);
            }
        }
        return ids;
    }

    /// <summary>
    /// Launches _tournaments back-to-back runs. Each non-null character is given the total
    /// duration, and endsAt becomes the current time in seconds plus that duration; for example,
    /// 3600 × 3 gives 10800 seconds. Any existing record for this ID is overwritten with the new
    /// squad.
    /// </summary>
    public void StartTournament(ESportTournamentModel _model, int _tournaments, List<CharacterModel> _actors,
        string _squadBonusMatchId, SquadBonusMatchModel _selectedSuqadBonus)
    {
        List<string> actorsIds = new List<string>();

        foreach (var characterModel in _actors)
        {
            if (characterModel != null)
            {
                actorsIds.Add(characterModel.ID);
                characterModel.TournametStarted(_model.DurationOfOneRoundSec * _tournaments);
            }
            else
            {
                actorsIds.Add(string.Empty);
            }
        }

        ESportsRecord record = EsportsRecords.Find(esport => esport.ID.Equals(_model.ID));
        if (record == null)
            EsportsRecords.Add(new ESportsRecord
            {
                ID = _model.ID,
                endsAt = TimeUtil.GetTimeFromDateInSeconds(TimeUtil.UtcNow) +
                         _model.DurationOfOneRoundSec * _tournaments,
                tournaments = _tournaments,
                actorsIds = actorsIds,
                statPower = SquadCalc.CalculateActorsPower(_actors, _selectedSuqadBonus),
                selectedSquadBonusMatchId = _squadBonusMatchId
            });
        else
        {
            record.ID = _model.ID;
            record.endsAt = TimeUtil.GetTimeFromDateInSeconds(TimeUtil.UtcNow) +
                            _model.DurationOfOneRoundSec * _tournaments;
            record.tournaments = _tournaments;
            record.actorsIds = actorsIds;
            record.statPower = SquadCalc.CalculateActorsPower(_actors, _selectedSuqadBonus);
            record.selectedSquadBonusMatchId = _squadBonusMatchId;
        }
        // Ticket cost is the per-launch count times the number of runs, for example 2 × 3 = 6.
        PlayerData.Instance.DataModel.Tickets.UseTickets(_model.TicketTypeRequired, _tournaments * _model.TicketCountRequiredPerLanch);
        
        // Feeds ESportsStartAchievementProcessor, which marks this tournament's number in its bit
        // mask.
        EventsSystem.ProccessEvent(new EsportLaunchedStatisticEvent()
        {
	        ESportId = _model.ID
        });

        // Analytics payload. Squad power is computed again rather than read from the record, and
        // coins and gems are sent as zero.
        string eventName = "eSport_start";
        Dictionary<string, object> eventParams = new Dictionary<string, object> {
	        {"TournamentType", _model.ID},
	        {"SquadPower", SquadCalc.CalculateActorsPower(_actors, _selectedSuqadBonus) },
	        {"SquadBonus", _squadBonusMatchId },
	        {"eSportsTicketsSpent", _tournaments * _model.TicketCountRequiredPerLanch },
	        {"CoinsSpent", 0 },
	        {"GemsSpent", 0 },
	        {"FirstTimeFlag", PlayerPrefs.GetInt(ESPORT_FLAG, 1) }
        };
        // The post is made after all local state has changed, so a failure only logs and shows the
        // no-connection popup; it does not undo the launch.
        PlayfabWrapper.PostCustomEvent(eventName, eventParams, (WriteEventResponse data) => { 
	        Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        }, error => { 
	        Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
	        MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION).AddDescriptionIcon("icon_desc_no connection");
        });
    }

    /// <summary>
    /// Works on the record in the global PlayerData instance and only on unstarted selections. Any
    /// selected character now in a started tournament is blanked in place, keeping slot order, and
    /// the squad bonus is cleared. For example, [a, b, empty] with b running becomes [a, empty,
    /// empty] and loses its bonus ID.
    /// </summary>
    public void ResetSelectedCharacters(string _modelId)
    {
        ESportsRecord record =
            PlayerData.Instance.DataModel.ESports.EsportsRecords.Find(esport => esport.ID.Equals(_modelId));
            
        if (record != null)
        {
            if (record.endsAt == 0)
            {
                List<string> usedCharacters = GetUsedCharacters();
                
	            bool hasToBeReseted = false;
 
	            List<string> newIds = new List<string>();
                foreach (string id in record.actorsIds)
                {
                    // Checked first because GetUsedCharacters can hold empty strings, which would
                    // otherwise count as a clash and force a reset.
                    if (id == string.Empty)
                    {
                        newIds.Add(string.Empty);
                        continue;
                    }

                    if (usedCharacters.Contains(id))
                    {
	                    hasToBeReseted = true;
                        newIds.Add(string.Empty);
                    }
                    else
                    {
                        newIds.Add(id);
                    }
                }

                // The list and bonus are only replaced when something was blanked, so an
                // unaffected selection keeps its squad bonus.
                if (hasToBeReseted)
                {
	                record.actorsIds = newIds;
					record.selectedSquadBonusMatchId = string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// Returns null without charging if the ID has no record or the player lacks the cash.
    /// Otherwise the cash is removed before the result is computed.
    /// </summary>
    public ESportTournamentResult SpeedupTournament(string _id, Cash speedupPrice)
    {
        ESportsRecord record = EsportsRecords.Find(esport => esport.ID.Equals(_id));
        if (record == null)
        {
            Debug.Log("no such tournament " + _id);
            return null;
        }

        if (!InventoryManager.HasCash(speedupPrice))
        {
            Debug.Log("not enought money");
            return null;
        }

        PlayerData.Instance.DataModel.RemoveCash(speedupPrice);

        ESportTournamentModel tournamentModel =
            SettingsProvider.Instance.ESportCollection.ESports.Find(setup => setup.ID.Equals(_id));
        ESportTournamentResult result = CalculateTournament(tournamentModel, record);

        result.statPower = record.statPower;
        // Clearing endsAt turns the record back into a selection with the same squad, so
        // IsCharacterUsedInESport no longer reports its characters.
        record.endsAt = 0;
        PlayerPrefs.SetInt(ESPORT_FLAG, 0);
        PlayerPrefs.Save();
        return result;
    }

    /// <summary>
    /// Returns null when there is no record, when it was never started (endsAt 0), or when its end
    /// time is still ahead. Otherwise it computes and resets the same way as a speedup, at no cost.
    /// </summary>
    public ESportTournamentResult CompliteTournament(string _id)
    {
        ESportsRecord record = EsportsRecords.Find(esport => esport.ID.Equals(_id));
        if (record == null)
        {
            Debug.Log("no such tournament " + _id);
            return null;
        }

        if (record.endsAt == 0 || TimeUtil.LongToTime(record.endsAt) > TimeUtil.UtcNow)
        {
            Debug.Log("tournament not complited " + _id);
            return null;
        }

        ESportTournamentModel tournamentModel =
            SettingsProvider.Instance.ESportCollection.ESports.Find(setup => setup.ID.Equals(_id));


        ESportTournamentResult result = CalculateTournament(tournamentModel, record);
        result.statPower = record.statPower;
        record.endsAt = 0;
        PlayerPrefs.SetInt(ESPORT_FLAG, 0);
        PlayerPrefs.Save();
        return result;
    }

    /// <summary>
    /// Uses strict less-than, so a record ending exactly now can be collected but is not yet
    /// counted here.
    /// </summary>
    public int GetNumberPendingTournaments()
    {
	    return EsportsRecords.Count(x => x.endsAt != 0 && TimeUtil.LongToTime(x.endsAt) < TimeUtil.UtcNow);
    }

    /// <summary>
    /// Plays every round of the setup once per run; each round adds one loot roll and one score
    /// delta. So 3 runs of a 4-round setup give 12 of each, ordered by run and then by round.
    /// </summary>
    private ESportTournamentResult CalculateTournament(ESportTournamentModel sportModel, ESportsRecord tournamentSetup)
    {
        var result = new ESportTournamentResult()
        {
            tournamentId = sportModel.ID
        };

        for (int j = 0; j < tournamentSetup.tournaments; j++)
        {
            for (int i = 0; i < sportModel.RoundsInTournament.Count; i++)
            {
                TournamentRoundModel roundModel = sportModel.RoundsInTournament[i];
                result.rewards.Add(roundModel.GetRandomLootFromDroptable());
                result.scorePointsDelta.Add(PlayRoundReturnWinResult(roundModel, tournamentSetup));
            }
        }

        return result;
    }

    /// <summary>
    /// The win chance is statPower / (statPower + PowerLevel), tested against a uniform roll in [0,
    /// 1]. Points scale with the other side's share: at power 300 against a 100-power round, a win
    /// adds ceil(100×100/400) = 25 and a loss subtracts ceil(100×300/400) = 75.
    /// </summary>
    private int PlayRoundReturnWinResult(TournamentRoundModel roundModel, ESportsRecord tournament)
    {
        float winChanche = tournament.statPower / (tournament.statPower + roundModel.PowerLevel);
        if (winChanche > UnityEngine.Random.Range(0f, 1f))
        {
            return Mathf.CeilToInt(100f * roundModel.PowerLevel / (tournament.statPower + roundModel.PowerLevel));
        }

        return -Mathf.CeilToInt(100f * tournament.statPower / (tournament.statPower + roundModel.PowerLevel));
    }
}
