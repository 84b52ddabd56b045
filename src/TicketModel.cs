/*
 * Serializable ticket stack holding a type and a count, with add, check and spend operations plus
 * static helpers for a random type, a localized name and parsing.
 */
using UnityEngine;
using System;

[Serializable]
public class TicketModel
{
    public TicketType Type;
    public int Count;

    public string Name
    {
        get
        {
            return GetName(Type);
        }
    }

    public void AddTicket(int _count)
    {
        Count += _count;
    }

    /// <summary>
    /// True when the count covers the request, so a request of 0 succeeds for any non-negative
    /// count.
    /// </summary>
    public bool HasTickets(int _count)
    {
        if (this.Count >= _count)
        {
            return true;
        }   

        return false;
    }

    public bool UseTickets(int _count)
    {
        if (HasTickets(_count))
        {
            Count -= _count;
            return true;
        }
        return false;
    }

    public static TicketType GetRandomTicketType()
    {
        // The integer overload excludes the upper bound, so this yields the types whose underlying
        // values are 0 through 10.
        return (TicketType)UnityEngine.Random.Range(0, 11);
    }

    public static string GetName(TicketType _type)
    {
        return LocalizationProvider.GetString(StringKey.TICKET_ + _type.ToString());
    }

    public static TicketType ParseTicketType(string name)
    {
        TicketType ticketType = TicketType.FailedToParse;
        
        try
        {
            // Parsing ignores case; a null or unknown name is caught, logged and gives
            // FailedToParse.
            ticketType = (TicketType)Enum.Parse(typeof(TicketType), name, true);
        }
        catch (ArgumentException ex)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup ", name, " is not ticket type : " ,ex.Message);
        }

        return ticketType;
    }
}
