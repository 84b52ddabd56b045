/*
 * Groups serialized shop items by their ShopItemType for category lookups. The grouping is a
 * private dictionary that JsonUtility does not fill, so ConvertToDictionary must run after
 * loading. Until then, GetShopCategory returns empty lists.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ShopItemsCollection
{
    public List<ShopItemModel> ShopItems;
    private Dictionary<ShopType,List<ShopItemModel>> shopItemsByType;

    public void ConvertToDictionary()
    {
        shopItemsByType = new Dictionary<ShopType, List<ShopItemModel>>();

        if (ShopItems != null)
        {
            for (int i = 0; i < ShopItems.Count; i++)
            {
                AddShopItemToCategoryDictionary(ShopItems[i]);
            }
        }
    }

    /// <summary>
    /// Null items are skipped. Within each type, items keep their order from the list.
    /// </summary>
    private void AddShopItemToCategoryDictionary(ShopItemModel shopItemModel)
    {
        if (shopItemModel != null)
        {
            if (!shopItemsByType.ContainsKey(shopItemModel.ShopItemType))
            {
                shopItemsByType[shopItemModel.ShopItemType] = new List<ShopItemModel>();
            }

            shopItemsByType[shopItemModel.ShopItemType].Add(shopItemModel);
        }
    }

    /// <summary>
    /// Returns the stored list for a known type, so changes to it change the index. An unknown type
    /// or an index not yet built gives a new empty list, never null.
    /// </summary>
    public List<ShopItemModel> GetShopCategory(ShopType shopType)
    {
        if (shopItemsByType != null &&
            shopItemsByType.ContainsKey(shopType))
        {
            return shopItemsByType[shopType];
        }

        return new List<ShopItemModel>();
    }
}
