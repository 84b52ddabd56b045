/*
 * Accumulates ticket counts per ticket type during a run, keyed by type in a dictionary, so
 * repeated additions to one type sum into a single ColectedTickets entry.
 */
using System.Collections.Generic;

public class ColectedLootInfo
{
    private Dictionary<TicketType, ColectedTickets> collectedTickets;

    public ColectedLootInfo()
    {
        collectedTickets = new Dictionary<TicketType, ColectedTickets>();
    }

    /// <summary>
    /// A type is stored on its first call even when _count is zero, which makes HasTickets return
    /// true; adding 2 and then 3 of one type gives 5.
    /// </summary>
    public void AddTickets(TicketType _ticketType, int _count)
    {
        if (collectedTickets.ContainsKey(_ticketType))
        {
            collectedTickets[_ticketType].count += _count;
        }
        else
        {
            collectedTickets[_ticketType] = new ColectedTickets { ticket = _ticketType, count = _count };
        }
    }

    public bool HasTickets()
    {
        return collectedTickets.Count > 0;
    }

    public int GetTicketCount(TicketType _ticketType)
    {
        if (collectedTickets.ContainsKey(_ticketType))
        {
            return collectedTickets[_ticketType].count;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Sums the four ESport types, and any type never added counts as 0.
    /// </summary>
    public int ESportTicketsCount()
    {
        int count = 0;
        count += GetTicketCount(TicketType.ESport_1);
        count += GetTicketCount(TicketType.ESport_2);
        count += GetTicketCount(TicketType.ESport_3);
        count += GetTicketCount(TicketType.ESport_4);

        return count;
    }
}

public class ColectedTickets
{
    public TicketType ticket;
    public int count;
}
