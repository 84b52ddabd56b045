/*
 * Inventory strip that shows parcel, e-sport ticket, coin and gem counts in a fixed list of
 * pre-placed element views. UpdateUI fills the slots in order with sprite, count and click
 * callback, and stores the views for later count-only refreshes. While enabled, the strip listens
 * to wallet and parcel-count events. Wallet changes refresh just the counts, and parcel changes
 * rebuild all slots. A parcel click opens the first parcel, or offers the shop when there are
 * none. The other slots open the shop panel.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using static Callbacks;

/// <summary>
/// Small inventory strip showing parcels, tickets, coins and gems.
/// </summary>
public class SubInventoryPanel : MonoBehaviour
{
    [SerializeField]
    private Sprite[] ticketsSprite = null;

    [SerializeField]
    private Sprite dollarsSprite = null;

    [SerializeField]
    private Sprite gemSprite = null;

    [SerializeField]
    private Sprite parcelSprite = null;

    [SerializeField]
    private int visibleElements = 1;

    [SerializeField]
    private List<SubInventoryElementView> uiElementList = null;

    private bool isOpen = false;

    /// <summary>
    /// Index of the next free slot in uiElementList. UpdateUI resets it before filling the slots.
    /// </summary>
    private int counter = 0;

    /// <summary>
    /// View showing the current parcel count.
    /// </summary>
    public SubInventoryElementView parcelsModelView = null;

    private SubInventoryElementView ticketsModelView = null;
    private SubInventoryElementView coinsModelView = null;
    private SubInventoryElementView gemsModelView = null;

    private void Awake()
    {
        isOpen = false;

        UpdateUI();
    }

    /// <summary>
    /// Subscribes to events and updates UI on enable.
    /// </summary>
    public void OnEnable()
    {
        this.UpdateUI();
        PlayerDataModel.onWalletChangeCallback += this.OnWalletChanged;
        // Parcel changes run the full UpdateUI, which also refreshes the parcel count.
        PlayerParcelsKeeper.OnParcelCountChanged += this.UpdateUI;
    }

    /// <summary>
    /// Unsubscribes from events on disable.
    /// </summary>
    public void OnDisable()
    {
        PlayerDataModel.onWalletChangeCallback -= this.OnWalletChanged;
        // Matches the subscriptions in OnEnable, so the static events stop calling this component
        // while it is disabled.
        PlayerParcelsKeeper.OnParcelCountChanged -= this.UpdateUI;
    }

    /// <summary>
    /// Immediately hides the panel ignoring animation.
    /// </summary>
    public void ForceHidePanel()
    {
        // Does nothing when the strip is already closed.
        if (!this.isOpen)
        {
            return;
        }

        this.isOpen = false;

        UpdateUI();
    }

    public void OnUpDownButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        this.isOpen = !this.isOpen;

        UpdateUI();
    }

    /// <summary>
    /// Force update counters for parcel, tickets, dollars and gems without changing position.
    /// </summary>
    public void UpdateCounters()
    {
        // Updates the counts only, through the views stored by the last UpdateUI, without touching
        // sprites or callbacks.
        this.parcelsModelView.UpdateCount(PlayerData.Instance.DataModel.Parcels.Count);
        this.ticketsModelView.UpdateCount(PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1));
        this.coinsModelView.UpdateCount(PlayerData.Instance.DataModel.Cash.Coins);
        this.gemsModelView.UpdateCount(PlayerData.Instance.DataModel.Cash.Gems);
    }

    /// <summary>
    /// The event arguments are ignored. All four counts are re-read from PlayerData.
    /// </summary>
    private void OnWalletChanged(Cash _cashResponse, PlayerTicketsKeeper ticketsKeeper)
    {
        UpdateCounters();
    }

    private void UpdateUI()
    {
        counter = 0;

        // Slots are filled in call order: parcels go to slot 0, tickets to 1, coins to 2 and gems
        // to 3. Reordering these calls changes which view holds which counter.
        this.parcelsModelView = AddSubElement(parcelSprite, PlayerData.Instance.DataModel.Parcels.Count.ToString(), OnParcelElementClick);

        // The ticket sprite array is indexed by the integer value of TicketType.ESport_1.
        this.ticketsModelView = AddSubElement(ticketsSprite[(int)TicketType.ESport_1], PlayerData.Instance.DataModel.Tickets.GetTicketsCount(TicketType.ESport_1).ToString(), OnPlusElementClick);

        this.coinsModelView = AddSubElement(dollarsSprite, PlayerData.Instance.DataModel.Cash.Coins.ToString(), OnPlusElementClick);

        this.gemsModelView = AddSubElement(gemSprite, PlayerData.Instance.DataModel.Cash.Gems.ToString(), OnPlusElementClick);
    }

    private SubInventoryElementView AddSubElement(Sprite _sprite, string _text, EmptyCallback _onElementClick = null)
    {
        SubElementModel subelement = new SubElementModel
        {
            ElementSrite = _sprite,
            ElementCountText = _text,
            OnElementClickCallback = _onElementClick,
            Odd = false
        };

        SubInventoryElementView result = null;

        // When the list has fewer slots than counters, the extra counters get no view and null is
        // returned. The counter still advances.
        if (counter < this.uiElementList.Count)
        {
            uiElementList[counter].Init(subelement);
            result = uiElementList[counter];
        }

        counter++;

        return result;
    }

    public void OnParcelElementClick()
    {
        // With no parcels, a popup offers to open the shop. Its cancel action does nothing.
        if (PlayerData.Instance.DataModel.Parcels.Count == 0)
        {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.INVENTORY_NO_PARCELS_TO_OPEN_TITLE),
                    LocalizationProvider.GetString(StringKey.INVENTORY_NO_PARCELS_TO_OPEN_DESCRIPTION),
                    () => { ScreenController.Instance.Show<ShopPanel>(true); }, LocalizationProvider.GetString(StringKey.GO_TO_SHOP),
                    () => { }, LocalizationProvider.GetString(StringKey.CANCEL));
            return;
        }

        // Opens the first parcel from the player's collection in the parcel-open panel.
        ParcelModel parcel = PlayerData.Instance.DataModel.Parcels.GetFirst();

        ParcelOpenPanel panel = ScreenController.Instance.Show<ParcelOpenPanel>(true);
        panel.Init(parcel, null, null);
    }

    private void OnPlusElementClick()
    {
        // ShopPanel.Init only plays the click sound, so the requested goodies tab does not change
        // what the panel shows.
        ScreenController.Instance.Show<ShopPanel>(true).Init(ShopTabEnum.GoodiesTab);
    }
}
