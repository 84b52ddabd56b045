/*
 * Base behaviour for a paged, horizontally snapping shop tab that buys items with soft currency or
 * through in-app purchase. Show wires the arrow buttons and passes the subclass's GetItemsList to
 * InitUI. InitUI fills the scroll list, gives every card OnBuyClicked as its buy callback, and
 * sizes the snap pages for the current orientation. Hide unwires the arrows and clears the active
 * flag, and orientation changes re-lay out the tab only while that flag is set. A soft-currency
 * purchase deducts cash, posts a "purchase_made" analytics event and saves local data.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;


/// <summary>
/// Controls scrolling and purchase logic for shop items.
/// </summary>
public abstract class BaseShopTab : BaseTabPanel
{
    /// <summary>
    /// Items per page in horizontal orientation.
    /// </summary>
    protected const int ITEM_PER_PAGE_HORIZONTAL = 3;

    /// <summary>
    /// Items per page in vertical orientation.
    /// </summary>
    protected const int ITEM_PER_PAGE_VERICAL = 4;

    /// <summary>
    /// Button to scroll to the previous item set.
    /// </summary>
    [SerializeField]
    protected Button leftScrollArrow;

    /// <summary>
    /// Button to scroll to the next item set.
    /// </summary>
    [SerializeField]
    protected Button rightScrollArrow;

    /// <summary>
    /// Snap helper for horizontal shop scrolling.
    /// </summary>
    [SerializeField]
    protected HorizontalScrollSnap horizontalScrollSnap;

    /// <summary>
    /// Scroll view visualizing shop items.
    /// </summary>
    [SerializeField]
    protected ScrollRectExtentionShopModel shopItemScroll;

    /// <summary>
    /// Models last passed to InitUI. The field is null until the first call, and
    /// SetupHorizontalSnap checks for that before counting pages.
    /// </summary>
    private List<ShopItemModel> items;
    /// <summary>
    /// True between Show and Hide. OnOrientationChange re-lays out the tab only while it is set.
    /// </summary>
    private bool tabActive;

    /// <summary>
    /// Returns the list of shop items available for this tab.
    /// </summary>
    public abstract List<ShopItemModel> GetItemsList();

    /// <summary>
    /// Hides this shop tab.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        tabActive = false;

        // Removing the listeners that Show adds keeps repeated Show/Hide cycles from stacking
        // duplicate click handlers on the arrows.
        leftScrollArrow.onClick.RemoveListener(OnPrevElementClicked);
        rightScrollArrow.onClick.RemoveListener(OnNextElementClicked);
    }

    /// <summary>
    /// Shows the shop tab and initializes the item list.
    /// </summary>
    /// <param name="_owner">Parent panel instance.</param>
    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);

        tabActive = true;

        leftScrollArrow.onClick.AddListener(OnPrevElementClicked);
        rightScrollArrow.onClick.AddListener(OnNextElementClicked);

        // GetItemsList supplies the first models. A subclass may call InitUI again later with
        // other items, which replaces the list and recomputes the pages.
        InitUI(GetItemsList());
    }

    /// <summary>
    /// Sets up UI elements with the given item models.
    /// </summary>
    protected void InitUI(List<ShopItemModel> _items)
    {
        items = _items;

        // Page size and grid mode are set before the models are handed over, so the list is built
        // with the layout of the current orientation.
        SetupScrollRect(UIRoot.Instance.CurrentOrientation);

        shopItemScroll.SetupListOfModels(items);

        List<ShopItemCard> elements = shopItemScroll.UIElementList;
        // Only the cards the scroll view created are wired. Each one calls back into OnBuyClicked
        // with its own model.
        for (int i = 0; i < elements.Count; i++)
        {
            ShopItemCard itemCard = elements[i];
            itemCard.InitElement(OnBuyClicked);
        }

        // Runs after items is stored, because the page count is derived from items.Count.
        SetupHorizontalSnap(UIRoot.Instance.CurrentOrientation);
    }

    private void OnPrevElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();

        horizontalScrollSnap.PreviousScreen();
    }

    private void OnNextElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();

        horizontalScrollSnap.NextScreen();
    }

    /// <summary>
    /// Handles purchase of a shop item.
    /// </summary>
    public void OnBuyClicked(ShopItemModel shopItemModel)
    {
        Debug.LogFormat("item = {0}", shopItemModel.Name);

        // Real-money items go straight to the in-app purchase flow and return early, so they skip
        // the cash check, the deduction, the analytics event and the save below.
        if (shopItemModel.PriceInCents > 0)
        {
            StoreManager.ProcessIAPPurchase(shopItemModel);
            return;
        }

        // Soft-currency items need enough coins and gems. If the player is short, only a confirm
        // popup is shown and nothing is bought or deducted.
        if (!InventoryManager.HasCash(shopItemModel.PriceInCash))
        {
            MainController.ShowConfirmPopup(StringKey.NOT_ENOUGH_COINS_TITLE, StringKey.NOT_ENOUGH_COINS_DESCRIPTION);
            return;
        }

        StoreManager.ProcessPurchase(shopItemModel);
        // The price is deducted after StoreManager processes the purchase, and on the same call
        // path.
        PlayerData.Instance.DataModel.RemoveCash(shopItemModel.PriceInCash);

        int ticketsBought = 0;
        int parcelsBought = 0;

        if (shopItemModel.AwardType == ShopAwardType.Tickets)
        {
            TicketType tickeType = TicketModel.ParseTicketType(shopItemModel.AwardValue);
            // Tickets are counted only when their parsed type is an e-sport ticket. Any other
            // ticket award reports 0.
            ticketsBought = SquadCalc.IsESportTicket(tickeType) ? shopItemModel.AwardAmount : 0;
        }

        if (shopItemModel.AwardType == ShopAwardType.Parcel)
        {
            parcelsBought = shopItemModel.AwardAmount;
        }

        string eventName = "purchase_made";
        // Spent and purchased amounts are 0 for award types that do not apply.
        // FirstIRLPurchaseFlag reads the stored preference and defaults to 1 when it was never
        // written.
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

        // The event is posted asynchronously and both callbacks only log. Local data is saved
        // right after the post, without waiting for the result.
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

    /// <summary>
    /// Updates layout when orientation changes.
    /// </summary>
    public override void OnOrientationChange(Orientation _newOrientation)
    {
        // A hidden tab ignores orientation changes. The next Show lays it out again through
        // InitUI.
        if (tabActive == true)
        {
            SetupScrollRect(_newOrientation);
            SetupHorizontalSnap(_newOrientation);
        }
    }

    private void SetupScrollRect(Orientation _orientation)
    {
        // Landscape shows 3 items per page in a single row. Portrait shows 4 per page and turns on
        // the page grid.
        if (_orientation == Orientation.Horizontal)
        {
            shopItemScroll.PageElements = ITEM_PER_PAGE_HORIZONTAL;
            shopItemScroll.UsePageGrid = false;
        }
        else
        {
            shopItemScroll.PageElements = ITEM_PER_PAGE_VERICAL;
            shopItemScroll.UsePageGrid = true;
        }
    }

    private void SetupHorizontalSnap(Orientation _orientation)
    {
        if (items != null)
        {
            int pages = 0;
            if (_orientation == Orientation.Horizontal)
            {
                // The last partial page counts as a full page. For example, 7 items give
                // ceil(7/3)=3 pages in landscape and ceil(7/4)=2 in portrait, and 0 items give 0
                // pages.
                pages = Mathf.CeilToInt(items.Count / (float)ITEM_PER_PAGE_HORIZONTAL);
            }
            else
            {
                pages = Mathf.CeilToInt(items.Count / (float)ITEM_PER_PAGE_VERICAL);
            }

            horizontalScrollSnap.Init(pages, 0);
        }
    }
}
