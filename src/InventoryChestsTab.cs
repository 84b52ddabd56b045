/*
 * Inventory tab whose button opens the player's first parcel, or shows a popup when there are
 * none.
 */
using UnityEngine;


using PlayFab;
using PlayFab.ClientModels;


public class InventoryChestsTab : BaseTabPanel
{
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show( BasePanel _owner )
    {
        base.Show( _owner );
    }

    public void OnOpenChestClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        // With zero parcels only the popup appears; otherwise the first parcel opens, and closing
        // that panel calls owner.Show.
        if ( PlayerData.Instance.DataModel.Parcels.Count == 0 )
        {
            MainController.ShowConfirmPopup( StringKey.INVENTORY_NO_PARCELS_TO_OPEN_TITLE, StringKey.INVENTORY_NO_PARCELS_TO_OPEN_DESCRIPTION );
            return;
        }
        ParcelModel parcel = PlayerData.Instance.DataModel.Parcels.GetFirst();
        ScreenController.Instance.Show<ParcelOpenPanel>(false).Init(parcel, null, null).AddCloseActions(new System.Action[] { new System.Action(owner.Show)});
    }
}
