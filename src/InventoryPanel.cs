/*
 * Inventory screen with a coin counter and three tabs for characters, items and chests. Show
 * refreshes the counter and presses the characters tab button. Each tab handler hides all tabs,
 * records the chosen one as currentTab and shows it. UpdateUI shows currentTab again, so the open
 * tab refreshes along with the coins.
 */
using TMPro;
using UnityEngine;

public class InventoryPanel : BasePanel
{
    [SerializeField]
    private TextMeshProUGUI coinsCountText;

    [SerializeField]
    private TabButton charactersTabButton;
    [SerializeField]
    private TabButton itemsTabButton;
    [SerializeField]
    private TabButton chestTabButton;

    [SerializeField]
    private BaseTabPanel charactersTab;
    [SerializeField]
    private BaseTabPanel itemsTab;
    [SerializeField]
    private BaseTabPanel chestsTab;
    [SerializeField]
    private BaseTabPanel currentTab;

    public InventoryPanel()
    {
    }
    public override void Show()
    {
        base.Show();
        this.UpdateUI();
        // The panel opens on the characters tab each time it is shown.
        this.charactersTabButton.OnTabClick();
    }

    public void OnClickShopButton()
    {
        ScreenController.Instance.Show<ShopPanel>(false).Init(ShopTabEnum.ParcelTab);
    }

    public void OnCharactersTabActivated()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, new object[]
        {
            "OnCharactersTabActivated"
        });
        this.HideAllTabs();
        this.currentTab = this.charactersTab;
        this.charactersTab.Show(this);
    }

    public void OnItemsTabActivated()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, new object[]
        {
            "OnItemsTabActivated"
        });
        this.HideAllTabs();
        this.currentTab = this.itemsTab;
        this.itemsTab.Show(this);
    }

    public void OnChestsTabActivated()
    {
        Logger.Log(LogMode.Normal, LoggerLogType.None, new object[]
        {
            "OnChestsTabActivated"
        });
        this.HideAllTabs();
        this.currentTab = this.chestsTab;
        this.chestsTab.Show(this);
    }

    private void HideAllTabs()
    {
        // Every activation handler reassigns currentTab right after this call, so the null lasts
        // only until the new tab is set.
        this.currentTab = null;
        this.charactersTab.Hide();
        this.itemsTab.Hide();
        this.chestsTab.Hide();
    }

    public void UpdateUI()
    {
        // Pads to six digits, so 42 coins shows as "000042 Coins"; values above 999999 print in
        // full.
        string coinsText = PlayerData.Instance.DataModel.Cash.Coins.ToString("000000");
        this.coinsCountText.text = string.Format("{0} Coins", coinsText);

        if (this.currentTab != null)
        {
            this.currentTab.Show(this);
        }
    }
}
