/*
 * Connects the shop settings to Unity IAP and turns validated purchases into in-game rewards. Init
 * registers each paid shop item as a consumable product under its per-store ids and starts
 * initialization; OnInitialized stores the controller that ProcessPurchase(string) needs to start
 * a purchase. When the store reports a purchase, the receipt is validated locally, each receipt's
 * product is matched to a shop item by BundleID, and the static ProcessPurchase grants coins,
 * gems, parcels or tickets through PlayerData and shows a result popup. That static dispatch is
 * public, so it can also grant an item without going through the store.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class StoreManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// value to track if player bought something
    /// </summary>
    public const string FIRST_PURCHASE_KEY = "!!firstPurchase";

    /// <summary>
    /// Set by the first instance to wake; later duplicates destroy their GameObject, and the kept
    /// one survives scene loads.
    /// </summary>
    public static StoreManager Instance;

    private IStoreController controller;
    private CrossPlatformValidator validator;



    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);
        Instance = this;
    }

    /// <summary>
    /// Emptied on each Init.
    /// </summary>
    public Dictionary<string, string> localizaedPrices = new Dictionary<string, string>();

    public void Init()
    {
        localizaedPrices.Clear();

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var shopItem in SettingsProvider.Instance.ShopCollection.ShopItems)
        {
            // Items priced at zero are not registered with the store, so it has no product for
            // them.
            if (shopItem.PriceInCents > 0)
            {
                builder.AddProduct(shopItem.BundleID, ProductType.Consumable, new IDs()
                {
                    { shopItem.AndroidBundleID, GooglePlay.Name },
                    { shopItem.IOSBundleID, AppleAppStore.Name },
                });
            }
        }

        // The validator must exist before any purchase callback arrives, which holds because it is
        // created before Initialize is called.
        validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), UnityChannelTangle.Data(), Application.identifier);
        UnityPurchasing.Initialize(this, builder);
    }

    public void ProcessPurchase(string productId)
    {
        // Before OnInitialized has run, the request is only logged and dropped.
        if (controller == null)
        {
            Debug.Log("store not inited");
        }
        else
        {
            Debug.Log("init purchase");
            controller.InitiatePurchase(productId);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {

    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        try
        {
            // Validate throws IAPSecurityException for a receipt that fails the check, which skips
            // the whole loop below so nothing is granted.
            IPurchaseReceipt[] result = validator.Validate(e.purchasedProduct.receipt);

            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
                // Matching uses the shared BundleID, not the store-specific ids; an unknown
                // product only shows a popup.
                var item = SettingsProvider.Instance.ShopCollection.ShopItems.FirstOrDefault(s => s.BundleID.Equals(productReceipt.productID));
                if (item != null)
                {
                    ProcessPurchase(item);
                }
                else
                {
                    MainController.ShowConfirmPopup(
                        LocalizationProvider.GetString(StringKey.BAD_PURCHASE_TITLE),
                        LocalizationProvider.GetString(StringKey.BAD_PURCHASE_DESCRIPTION, productReceipt.productID));
                }

                // Set after every validated receipt, whether or not a matching shop item was
                // found.
                PlayerPrefs.SetInt(FIRST_PURCHASE_KEY, 0);
                PlayerPrefs.Save();
            }
        }
        catch (IAPSecurityException e1)
        {
            // The failure is only logged; Complete is still returned below, so the store treats
            // this purchase as finished.
            Debug.Log("Invalid receipt, not unlocking content. " + e1);
        }

        // Return a flag indicating whether this product has completely been
        // received, or if the application needs to be reminded of this
        // purchase at next app launch.  Is useful when saving purchased
        // products to the cloud, and when that save is delayed.

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        // Shows the product's localized title together with the failure reason.
        MainController.ShowConfirmPopup(
            LocalizationProvider.GetString(StringKey.FAILED_PURCHASE_TITLE),
            LocalizationProvider.GetString(StringKey.FAILED_PURCHASE_DESCRIPTION, i.metadata.localizedTitle, p));
    }

    public static void ProcessPurchase(ShopItemModel shopItemModel)
    {
        // Every recognized award type ends with the success popup; an unknown type shows an error
        // popup and returns before it.
        switch (shopItemModel.AwardType)
        {
            case ShopAwardType.Coins:
                ProcessCoinsPurchase(shopItemModel);
                break;
            case ShopAwardType.Gems:
                ProcessGemsPurchase(shopItemModel);
                break;
            case ShopAwardType.Parcel:
                ProcessParcelsPurchase(shopItemModel);
                break;
            case ShopAwardType.Tickets:
                ProcessTicketsPurchase(shopItemModel);
                break;
            default:
                MainController.ShowConfirmPopup(
                    LocalizationProvider.GetString(StringKey.STORE_INCORRECT_AWARD_TYPE_TITLE),
                    LocalizationProvider.GetString(StringKey.STORE_INCORRECT_AWARD_TYPE_DESCRIPTION, shopItemModel.AwardType));
                return;
        }

        MainController.ShowConfirmPopup(StringKey.STORE_PURCHASE_OK_TITLE, StringKey.STORE_PURCHASE_OK_DESCRIPTION);
    }

    public static void ProcessIAPPurchase(ShopItemModel shopItemModel)
    {
        // Relies on Instance having been set in Awake.
        Instance.ProcessPurchase(shopItemModel.BundleID);
    }

    static void ProcessCoinsPurchase(ShopItemModel shopItemModel)
    {
        PlayerData.Instance.DataModel.AddCash(new Cash(shopItemModel.AwardAmount, 0));
    }

    static void ProcessGemsPurchase(ShopItemModel shopItemModel)
    {
        PlayerData.Instance.DataModel.AddCash(new Cash(0, shopItemModel.AwardAmount));
    }

    static void ProcessParcelsPurchase(ShopItemModel shopItemModel)
    {
        PlayerData.Instance.DataModel.Parcels.Add(shopItemModel.AwardValue, shopItemModel.AwardAmount, true);
    }

    static void ProcessTicketsPurchase(ShopItemModel shopItemModel)
    {
        var tikcetType = TicketModel.ParseTicketType(shopItemModel.AwardValue);
        // An award value that is not a ticket type is logged and grants no tickets.
        if (tikcetType == TicketType.FailedToParse)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup ", shopItemModel.AwardValue, " is not ticket type");
            return;
        }

        PlayerData.Instance.DataModel.Tickets.AddTickets(tikcetType, shopItemModel.AwardAmount);
    }
}
