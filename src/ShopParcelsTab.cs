/*
 * Shop tab that gives an empty item list to the shared tab logic.
 */
using System.Collections.Generic;

public class ShopParcelsTab : BaseShopTab
{
    public override List<ShopItemModel> GetItemsList()
    {
        return new List<ShopItemModel>();
    }
}
