/*
 * Turns a pickup into a ticket. Collecting it adds amount tickets of ticketType to the inventory
 * and to the round's collected loot info.
 */
using UnityEngine;

public class TicketActor : MeshLootFieldComponent
{
    [SerializeField]
    private TicketType ticketType;
           
    protected override void OnPickUpBy(BaseActor _head)
    {
        InventoryManager.AddTickets(ticketType, amount);
        GameManager.Instance.GameMode.ColectedLootInfo.AddTickets(ticketType, amount);
    }
}
