using System;
using System.Collections.Generic;

/// <summary>
/// Coins, gems, tickets and parcels granted together; the lists are never null.
/// </summary>
[Serializable]
public class AwardModel
{
    public List<TicketModel> tickets = new List<TicketModel>();
    public List<ParcelModel> parcels = new List<ParcelModel>();
    public int coinsAward;
    public int gemsAward;

    public AwardModel() { }

    /// <summary>
    /// Coins and gems carry their amount as text in Value; parcels and tickets name the container
    /// or ticket type in Value and roll their count. Other types, such as "Null", add nothing.
    /// </summary>
    public void AddDropModel(DropTableModel _drop)
    {
        switch (_drop.Type)
        {
            case PublicVariables.LOOT_TYPE_COINS:
                coinsAward += int.Parse(_drop.Value);
                break;
            case PublicVariables.LOOT_TYPE_GEMS:
                gemsAward += int.Parse(_drop.Value);
                break;
            case PublicVariables.LOOT_TYPE_PARCELS:
            case PublicVariables.LOOT_TYPE_CONTAINER:
                parcels.Add(new ParcelModel { ContainerName = _drop.Value, count = _drop.Amount });
                break;
            case PublicVariables.LOOT_TYPE_TICKET:
                tickets.Add(new TicketModel { Type = TicketModel.ParseTicketType(_drop.Value), Count = _drop.Amount });
                break;
        }
    }

    /// <summary>
    /// Awards the drops of the rounds won, which are the first _roundsWin entries.
    /// </summary>
    public static AwardModel Parse(List<DropTableModel> _rewards, int _roundsWin)
    {
        AwardModel award = new AwardModel();
        for (int i = 0; i < _roundsWin && i < _rewards.Count; i++)
        {
            award.AddDropModel(_rewards[i]);
        }
        return award;
    }
}
