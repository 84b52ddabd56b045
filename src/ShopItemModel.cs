using System;
using UnityEngine;

/// <summary>
/// One shop offer. PriceInCents above 0 makes it a real-money product sold under BundleID;
/// otherwise it costs PriceInCash.
/// </summary>
[Serializable]
public class ShopItemModel
{
    private const string SHOP_CATEGORY_PREFIX = "SHOP_CATEGORY_";

    public string ID;
    public string Name;
    /// <summary>
    /// Display text of the price.
    /// </summary>
    public string Price;
    public int PriceInCents;
    public Cash PriceInCash;
    public ShopAwardType AwardType;
    /// <summary>
    /// Container id for parcels, TicketType name for tickets.
    /// </summary>
    public string AwardValue;
    public int AwardAmount;
    public string BundleID;
    public string AndroidBundleID;
    public string IOSBundleID;
    /// <summary>
    /// Image URL; empty for none.
    /// </summary>
    public string ExternalSpriteName;
    public ShopType ShopItemType;
    [NonSerialized]
    public Sprite Sprite;

    /// <summary>
    /// Localized header of a shop category, key "SHOP_CATEGORY_" + type name.
    /// </summary>
    public static string GetShopCategoryByShopType(ShopType _shopType)
    {
        return LocalizationProvider.GetString(SHOP_CATEGORY_PREFIX + _shopType);
    }
}
