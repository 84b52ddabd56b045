/*
 * Serializable starting player data: squad member IDs, currencies, parcels, tickets and esport
 * rank.
 */
using System.Collections.Generic;

[System.Serializable]
public class InitialPlayerDataSetting
{
    public List<string> InitialSquadMembers;
    public int Coins;
    public int Gems;
    public List<ParcelModel> Parcels;
    public int Tickets;
    public int InitialEsportRank;
}
