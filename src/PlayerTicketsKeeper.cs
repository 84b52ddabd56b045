/*
 * Tracks the player's tickets as a serialized list plus a by-type dictionary that points at the
 * same TicketModel objects, so count changes made through either are seen by both.
 * ConvertToDictionary must run after the list is loaded. Until then lookups miss, counts read 0,
 * and AddTickets appends a second entry for a type already in the list. Successful changes raise
 * the wallet update event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerTicketsKeeper
{
    public List<TicketModel> Tickets;

    [NonSerialized]
    private Dictionary<TicketType, TicketModel> ticketsDictionary;

    public PlayerTicketsKeeper()
    {
        this.Tickets = new List<TicketModel>();
        this.ticketsDictionary = new Dictionary<TicketType, TicketModel>();
    }

    public void AddTickets(List<TicketModel> _tickets)
    {
        foreach (var ticket in _tickets)
        {
            // Each item goes through the single-type overload, so the wallet event fires once per
            // item.
            this.AddTickets(ticket.Type, ticket.Count);
        }
    }

    public void AddTickets(TicketType _type, int _count)
    {
        if (ticketsDictionary.ContainsKey(_type))
        {
            TicketModel existingTicket = ticketsDictionary[_type];
            existingTicket.AddTicket(_count);
        }
        else
        {
            TicketModel newTicket = new TicketModel
            {
                Type = _type,
                Count = _count
            };
            Tickets.Add(newTicket);
            ticketsDictionary.Add(_type, newTicket);
        }

        PlayerDataModel.WalletUpdatedEvent(null, this);
    }


    public int GetTicketsCount(TicketType _ticketType)
    {
        if (ticketsDictionary.ContainsKey(_ticketType))
        {
            return ticketsDictionary[_ticketType].Count;
        }

        return 0;
    }

    public bool HasTickets(TicketType _type, int _count)
    {
        if (ticketsDictionary.ContainsKey(_type))
        {
            TicketModel exist = ticketsDictionary[_type];

            return exist.HasTickets(_count);
        }

        return false;
    }

    /// <summary>
    /// Deducts only when enough tickets are held: with 3 held, asking for 5 returns false and
    /// leaves 3, while asking for 3 leaves 0 and keeps the entry.
    /// </summary>
    public bool UseTickets(TicketType _type, int _count)
    {
        if (ticketsDictionary.ContainsKey(_type))
        {
            TicketModel exist = ticketsDictionary[_type];
            bool hasEnaught = exist.UseTickets(_count);
            if (hasEnaught)
            {
                PlayerDataModel.WalletUpdatedEvent(null, this);
            }
            return hasEnaught;
        }

        return false;
    }

    

    public void ConvertToDictionary()
    {
        ticketsDictionary.Clear();
        if (Tickets != null)
        {
            for (int i = 0; i < Tickets.Count; i++)
            {
                TicketModel curTicket = Tickets[i];
                TicketType type = curTicket.Type;
                // On a repeated type, the first entry is indexed; later ones are logged and left
                // out of lookups.
                if (!ticketsDictionary.ContainsKey(type))
                {
                    ticketsDictionary.Add(type, curTicket);
                }
                else
                {
                    Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerTicketsKeeper.ConvertToDictionary. Tickets list has dublication ticket");
                }
            }
        }
    }
}
