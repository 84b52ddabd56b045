using System;
using System.Collections.Generic;

/// <summary>
/// Settings of one e-sport tournament ("ESport_1".."ESport_4").
/// </summary>
[Serializable]
public class ESportTournamentModel
{
    public string ID;
    public int DurationOfOneRoundSec;
    public TicketType TicketTypeRequired;
    public int TicketCountRequiredPerLanch;
    public Cash SpeedupMask;
    public List<TournamentRoundModel> RoundsInTournament;
}
