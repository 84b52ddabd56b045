/*
 * Inventory tab that only passes showing and hiding to BaseTabPanel.
 */
using UnityEngine;


using PlayFab;
using PlayFab.ClientModels;


public class InventoryItemsTab : BaseTabPanel
{    
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show( BasePanel _owner )
    {
        base.Show( _owner );
    }
}
