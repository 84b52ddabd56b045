using System;
using System.Collections.Generic;

using UnityEngine;

using PlayFab.ClientModels;
using PlayFab;

/// <summary>
/// Loads and displays bundle items sold in the shop.
/// </summary>
public class ShopBundlesTab : BaseShopTab
{
    /// <summary>
    /// Called when the bundles tab becomes visible.
    /// </summary>
    /// <param name="_owner">The parent panel controlling this tab.</param>
    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);

        // Base Show first lays out the empty list from GetItemsList; the store response then calls
        // InitUI again with the parsed items.
        this.LoadDelayed();
    }

    public override List<ShopItemModel> GetItemsList()
    {
        return new List<ShopItemModel>();
    }

    /// <summary>
    /// Fetches bundle items from PlayFab store.
    /// </summary>
    public void LoadDelayed()
    {
        PlayfabWrapper.GetStore("Test",
            (GetStoreItemsResult _responce) =>
            {
                List<ShopItemModel> shopItems = new List<ShopItemModel>();

                foreach (StoreItem item in _responce.Store)
                {
                    // Entries whose custom data fails to parse are skipped, so the tab can show
                    // fewer items than the store returns.
                    ShopItemModel shopItem = TryParseShopItemModel(item.CustomData.ToString());

                    if (shopItem != null)
                        shopItems.Add(shopItem);
                }
                this.InitUI(shopItems);
            },
            (PlayFabError _err) =>
            {
                // On failure the tab keeps the empty list laid out by Show.
                UnityEngine.Debug.LogError(_err);
            });
    }

    private ShopItemModel TryParseShopItemModel(string json)
    {
        ShopItemModel result = null;

        try
        {
            result = JsonUtility.FromJson<ShopItemModel>(json);
        }
        catch (Exception ex)
        {
            // Parse errors are logged and turned into null rather than thrown.
            Logger.LogError(ex.StackTrace);
        }

        return result;
    }
}
