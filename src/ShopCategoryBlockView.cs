/*
 * Builds one category section of the shop as a grid of item cards and handles purchases made from
 * those cards. The first Show reads the category's items from the shared shop collection. It
 * instantiates one card per item, hides the whole block if the category is empty, and applies the
 * grid layout for the current orientation. Later Show calls do nothing, while OnChangeOrientation
 * and UpdateHeaderVisibility can still be called from outside at any time. The buy path matches
 * the tab version, except that a cash shortfall shows the missing amount in a warning popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab.ClientModels;
using System.Collections.Generic;
using PlayFab;

/// <summary>
/// Displays a grid of shop items for a single category.
/// </summary>
public class ShopCategoryBlockView : MonoBehaviour
{
    [SerializeField]
    private GameObject shopItemPrefab = null;

    [SerializeField]
    private TextMeshProUGUI categoryName = null;

    [SerializeField]
    private ShopType shopType = new ShopType();

    [SerializeField]
    private GridLayoutGroup gridLayoutGroup = null;

    [SerializeField]
    private Image headerBackground = null;

    [SerializeField]
    private bool showHeaderBackground = false;

    [SerializeField]
    private RectTransform rootRectTransform = null;

    private List<ShopItemModel> categoryShopItems;
    /// <summary>
    /// Set on the first Show so the cards are instantiated only once. ShopPanel calls Show each
    /// time it opens, and those repeat calls then return at once.
    /// </summary>
    private bool generateBlolck = false;

    /// <summary>
    /// Instantiates shop item UI elements for this category.
    /// </summary>
    public void Show()
    {
        if (!generateBlolck)
        {
            this.generateBlolck = true;
            // The item list and the header text both come from the serialized shopType.
            this.categoryShopItems = SettingsProvider.Instance.ShopCollection.GetShopCategory(shopType);
            this.categoryName.text = ShopItemModel.GetShopCategoryByShopType(shopType);
            // Uses the stored flag, so a value set earlier through UpdateHeaderVisibility still
            // applies when the block is first built.
            this.headerBackground.enabled = showHeaderBackground;

            for (int i = 0; i < categoryShopItems.Count; i++)
            {
                ShopItemModel item = categoryShopItems[i];

                // Cards are parented under rootRectTransform, where the grid layout positions
                // them.
                GameObject goShop = Instantiate(shopItemPrefab, rootRectTransform);
                ShopItemCard card = goShop.GetComponent<ShopItemCard>();

                if (card != null)
                {
                    // Position 0,0 is passed because the grid places the card anyway.
                    // InvalidateModel also activates the card and fills its texts and image.
                    card.InvalidateModel(item, 0f, 0f);
                    card.InitElement(OnBuyClicked);
                }
            }

            // An empty category deactivates the whole block. Any later layout calls still change
            // its grid, but nothing is shown.
            if (categoryShopItems.Count == 0)
            {
                gameObject.SetActive(false);
            }

            OnChangeOrientation(UIRoot.Instance.CurrentOrientation);
        }
    }

    /// <summary>
    /// Stores the flag as well as applying it, so the next first-time Show keeps the same header
    /// state.
    /// </summary>
    public void UpdateHeaderVisibility(bool visibility)
    {
        showHeaderBackground = visibility;
        headerBackground.enabled = showHeaderBackground;
    }

    public void OnChangeOrientation(Orientation _newOrientation)
    {
        // Landscape uses 3 columns with 60 px side padding. Portrait uses 2 columns with 22 px
        // side padding. Top and bottom padding stay 12 and 50 in both.
        gridLayoutGroup.constraintCount = _newOrientation == Orientation.Horizontal ? 3 : 2;
        gridLayoutGroup.padding = _newOrientation == Orientation.Horizontal
            ? new RectOffset(60, 60, 12, 50) : new RectOffset(22, 22, 12, 50);
    }

    /// <summary>
    /// Handles purchase of a shop item.
    /// </summary>
    /// <param name="shopItemModel">The shop item being bought.</param>
    public void OnBuyClicked(ShopItemModel shopItemModel)
    {
        Debug.LogFormat("item = {0}", shopItemModel.Name);

        // Real-money items are handed to the in-app purchase flow and return before any cash check
        // or analytics.
        if (shopItemModel.PriceInCents > 0)
        {
            StoreManager.ProcessIAPPurchase(shopItemModel);
            return;
        }

        if (!InventoryManager.HasCash(shopItemModel.PriceInCash))
        {
            // ExtraCashNeed compares the price with the player's current cash to get the
            // shortfall. That amount is formatted into the localized message after a line break.
            Cash extraCashNeed = shopItemModel.PriceInCash.ExtraCashNeed(PlayerData.Instance.DataModel.Cash);

            ConfirmPopupPanel popup = MainController.ShowConfirmPopup(string.Empty, LocalizationProvider.GetString(StringKey.NEED_MONEY,
                new object[] {
                    System.Environment.NewLine,
                    extraCashNeed.ToString()
                }
                ));

            // The popup returned by ShowConfirmPopup gets a warning icon next to its description.
            popup.AddDescriptionIcon("icon_desc_warning");

            return;
        }

        StoreManager.ProcessPurchase(shopItemModel);
        PlayerData.Instance.DataModel.RemoveCash(shopItemModel.PriceInCash);

        int ticketsBought = 0;
        int parcelsBought = 0;

        if (shopItemModel.AwardType == ShopAwardType.Tickets)
        {
            TicketType tickeType = TicketModel.ParseTicketType(shopItemModel.AwardValue);
            // Only e-sport tickets count toward eSportsTicketsBought.
            ticketsBought = SquadCalc.IsESportTicket(tickeType) ? shopItemModel.AwardAmount : 0;
        }

        if (shopItemModel.AwardType == ShopAwardType.Parcel)
        {
            parcelsBought = shopItemModel.AwardAmount;
        }

        string eventName = "purchase_made";
        Dictionary<string, object> parameters = new Dictionary<string, object>
        {
            { "ItemID", shopItemModel.ID },
            { "CoinsSpent", shopItemModel.PriceInCash.Coins },
            { "GemsSpent", shopItemModel.PriceInCash.Gems },
            { "IRLSpent", shopItemModel.PriceInCents },
            { "CoinsPurchased", shopItemModel.AwardType == ShopAwardType.Coins ? shopItemModel.AwardAmount : 0 },
            { "GemsPurchased", shopItemModel.AwardType == ShopAwardType.Gems ? shopItemModel.AwardAmount : 0 },
            { "eSportsTicketsBought", ticketsBought },
            { "ParcelsBought", parcelsBought },
            { "FirstIRLPurchaseFlag", PlayerPrefs.GetInt("!!firstPurchase", 1) }
        };

        // The event is posted asynchronously and the callbacks only log. The save below does not
        // wait for them.
        PlayfabWrapper.PostCustomEvent(
                eventName,
                parameters,
                (PlayFab.ClientModels.WriteEventResponse data) =>
                {
                    Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                },
                (PlayFabError error) =>
                {
                    Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                }
        );

        PlayerData.Instance.SaveLocalData();
    }
}
