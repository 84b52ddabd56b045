/// <summary>
/// Three shop tabs for parcels, goodies and bundles, numbered 0 to 2.
/// </summary>
public enum ShopTabEnum
{
    ParcelTab,
    GoodiesTab,
    BundleTab
}
