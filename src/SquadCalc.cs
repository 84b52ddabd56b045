/*
 * Static squad helpers: total power as the sum of each member's power level plus an optional squad
 * bonus, a map of actor ID to level, and a count of e-sport tickets.
 */
using System.Collections.Generic;

public static class SquadCalc
{
    /// <summary>
    /// Null entries are skipped, so power levels 10, 15 and a null entry with a bonus of 5 give 30.
    /// </summary>
    public static float CalculateActorsPower(List<CharacterModel> _actors, SquadBonusMatchModel _selectedSuqadBonus)
    {
        float result = 0;
        foreach (var item in _actors)
        {
            if (item == null)
            {
                continue;
            }

            result += item.SettingsActorModel.PowerLevel;
        }

        if (_selectedSuqadBonus != null)
        {
            result += _selectedSuqadBonus.GetSquadBonusMatchPower();
        }

        return result;
    }

    public static Dictionary<string, int> GetSquadComposition(List<CharacterModel> _actors)
    {
        // Dictionary.Add throws if two characters share an ID, and null entries are not skipped
        // here, unlike the power calculation.
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (var item in _actors)
        {
            result.Add(item.SettingsActorModel.ID, item.Level);
        }

        return result;
    }

    public static Dictionary<string, int> GetSquadComposition(List<ActorModel> _actors)
    {
        Dictionary<string, int> result = new Dictionary<string, int>();
        foreach (var item in _actors)
        {
            result.Add(item.ID, item.Level);
        }

        return result;
    }

    /// <summary>
    /// Same sum as the CharacterModel overload, but it reads PowerLevel directly from each
    /// ActorModel.
    /// </summary>
    public static float CalculateActorsPower(List<ActorModel> _actors, SquadBonusMatchModel _selectedSuqadBonus)
    {
        float result = 0;
        foreach (var item in _actors)
        {
            if (item == null)
            {
                continue;
            }

            result += item.PowerLevel;
        }

        if (_selectedSuqadBonus != null)
        {
            result += _selectedSuqadBonus.GetSquadBonusMatchPower();
        }

        return result;
    }

    /// <summary>
    /// Only these four ticket types count as e-sport tickets.
    /// </summary>
    public static bool IsESportTicket(TicketType ticket) => ticket == TicketType.ESport_1 ||
               ticket == TicketType.ESport_2 ||
               ticket == TicketType.ESport_3 ||
               ticket == TicketType.ESport_4;

    /// <summary>
    /// Tickets ESport_1, ESport_3 and one of any other type give 2.
    /// </summary>
    public static int ESportTicketsAwarded(List<TicketModel> _tickets)
    {
        int n = 0;

        foreach (var t in _tickets)
        {
            if (IsESportTicket(t.Type))
                n++;
        }

        return n;
    }
}
