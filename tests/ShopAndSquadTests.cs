/*
 * Plays the shop, parcel, redeem code, level roll and squad screens through their click handlers,
 * as a player past the tutorial. It checks the player model, the server, analytics and the popup
 * left on top. Private UI fields are read by reflection with Field, and open panels are found with
 * Panel. PopupTitle is the common way to read an outcome or to wait for one with RunUntil.
 * SetOffline toggles the variable that makes the server unreachable, and OpenSquad opens and rolls
 * the Office level before going on to squad selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Parcels, the shop, redeem codes, the level roll and the squad with its bonus, as a player past the tutorial meets them.</summary>
public class ShopAndSquadTests : GameTest
{
    /// <summary>
    /// Reads PlayerData.Instance on every access instead of keeping the model, so after NewProcess
    /// it returns the new instance's data.
    /// </summary>
    private static PlayerDataModel Player
    {
        get { return PlayerData.Instance.DataModel; }
    }

    /// <summary>Title of the popup on top, or null when none is open.</summary>
    private static string PopupTitle()
    {
        ConfirmPopupPanel popup = Panel<ConfirmPopupPanel>();
        // titleField is a private field of the popup.
        return popup == null ? null : Field<TMPro.TextMeshProUGUI>(popup, "titleField").text;
    }

    private static void ClosePopup()
    {
        // Expects a popup to be open; if none is, Panel gives null and this line throws.
        Panel<ConfirmPopupPanel>().Close();
    }

    private static void SetOffline(bool offline)
    {
        // Setting the variable to null removes it, which makes the server reachable again.
        Environment.SetEnvironmentVariable("PLAYFAB_STUB_OFFLINE", offline ? "1" : null);
    }

    // ---- Open a parcel

    private static ParcelOpenPanel TapFirstParcelOpen(CityMapPanel map)
    {
        // Opens the parcel from the inventory bar and taps it six times; after that the parcel has
        // already left the local list.
        map.subInventoryPanel.OnParcelElementClick();
        ParcelOpenPanel panel = Panel<ParcelOpenPanel>();
        for (int i = 0; i < 6; i++)
            panel.OnParcelClick();
        return panel;
    }

    [Fact]
    public void TappedParcelIsUnlockedOnTheServerAndItsRewardsAreGrantedAndShown()
    {
        CityMapPanel map = StartToCityMap(true);
        // Tickets are noted first because the parcel adds one to whatever the player already had.
        int tickets = Player.Tickets.GetTicketsCount(TicketType.ESport_1);
        Assert.False(Player.Characters.HasCharacterById("SCIENTIST"));

        ParcelOpenPanel panel = TapFirstParcelOpen(map);
        // The parcel leaves the local list as soon as it is opened, before the server answers.
        Assert.Equal(0, Player.Parcels.Count);
        // Waits until the server's rewards are granted and no parcel is waiting any more.
        RunUntil(() => Player.Characters.HasCharacterById("SCIENTIST") && !PlayerParcelsKeeper.IsWaitingParcel);

        Assert.Equal(tickets + 1, Player.Tickets.GetTicketsCount(TicketType.ESport_1));
        // The analytics event names the container that was opened.
        Assert.Equal("CONTAINER_TUTORIAL", UnityEngine.Analytics.Analytics.Events.Last(e => e.Key == "parcel_opened").Value["ParcelType"]);
        List<GachaRewardItem> shown = Field<List<GachaRewardItem>>(panel, "gachaRewardItem");
        // The second reward card is marked NEW.
        Assert.Contains(LocalizationProvider.GetString(StringKey.NEW), Field<TMPro.TextMeshProUGUI>(shown[1], "rewardText").text);
        // The barista was owned already: after the reveal its duplicate is announced.
        RunUntil(() => Panel<ActorDublicatePanel>() != null);
        // Asks the server for the inventory. An empty one shows the container was used up there,
        // not only locally.
        List<PlayFab.ClientModels.ItemInstance> left = null;
        AccountManager.GetUserInventory(result => left = result.Inventory, error => Assert.Fail(error.ErrorMessage));
        RunUntil(() => left != null);
        Assert.Empty(left);
    }

    [Fact]
    public void ContainerLeftOnTheServerByAnInterruptedOpenIsGrantedAtTheNextStart()
    {
        // NewProcess follows the taps with no RunUntil, so this process never handles the server's
        // answer.
        TapFirstParcelOpen(StartToCityMap(true));
        // The app is killed before the server's answer arrives.
        NewProcess();

        // The next start finds the container still on the server, grants its rewards and reports
        // them in a popup.
        StartToCityMap(true);
        Assert.True(Player.Characters.HasCharacterById("SCIENTIST"));
        Assert.Equal(0, Player.Parcels.Count);
        Assert.Equal(LocalizationProvider.GetString(StringKey.PARCEL_REWARD_FROM_INVENTORY_TITLE), PopupTitle());
    }

    [Fact]
    public void RewardsOfAParcelWhosePanelWasClosedMeanwhileAreListedInAPopup()
    {
        ParcelOpenPanel panel = TapFirstParcelOpen(StartToCityMap(true));
        // Closing the panel before the answer arrives moves the rewards into a popup instead.
        panel.Close();
        RunUntil(() => PopupTitle() != null);

        Assert.Equal(LocalizationProvider.GetString(StringKey.PARCEL_REWARD_FROM_INVENTORY_TITLE), PopupTitle());
        Assert.True(Player.Characters.HasCharacterById("SCIENTIST"));
    }

    [Fact]
    public void ParcelIsGivenBackWhenTheServerCannotBeReached()
    {
        CityMapPanel map = StartToCityMap(true);
        // The server goes offline before the taps, so the open cannot reach it.
        SetOffline(true);
        TapFirstParcelOpen(map);
        RunUntil(() => PopupTitle() != null);

        Assert.Equal(LocalizationProvider.GetString(StringKey.FAILED_TO_OPEN_PARCEL_TITLE), PopupTitle());
        // The parcel is back in the list, nothing is waiting and no reward was granted.
        Assert.Equal(1, Player.Parcels.Count);
        Assert.False(PlayerParcelsKeeper.IsWaitingParcel);
        Assert.False(Player.Characters.HasCharacterById("SCIENTIST"));
    }

    // ---- Shop

    private static ShopItemCard Card(string id)
    {
        // Searches every card, inactive ones included, for the given id; First throws if the shop
        // has none.
        return Panel<ShopPanel>().GetComponentsInChildren<ShopItemCard>(true).First(card => card.GetModel.ID == id);
    }

    [Fact]
    public void ShopSellsCoinsForGemsAndParcelsAndTicketsForTheirPrice()
    {
        StartToCityMap(true).OnShopButtonClicked();
        // Thirty extra gems make sure the gem prices below can be paid.
        Player.AddCash(new Cash(0, 30));
        Cash before = new Cash(Player.Cash);

        Card("COINS_1").OnBuyItemClick();
        Card("TICKETS_1").OnBuyItemClick();
        Card("PARCEL_1").OnBuyItemClick();

        // Across the three buys, coins rise by 500 and fall by 300, and gems fall by 10 and then
        // 25.
        Assert.Equal(before.Coins + 500 - 300, Player.Cash.Coins);
        Assert.Equal(before.Gems - 10 - 25, Player.Cash.Gems);
        // Three tickets are bought on top of the starting count from the initial settings.
        Assert.Equal(3 + SettingsProvider.Instance.InitialSetting.Tickets, Player.Tickets.GetTicketsCount(TicketType.ESport_1));
        // One parcel at start plus the one just bought.
        Assert.Equal(2, Player.Parcels.Count);
        Assert.Equal(LocalizationProvider.GetString(StringKey.STORE_PURCHASE_OK_TITLE), PopupTitle());
    }

    [Fact]
    public void ShopItemBeyondThePlayersMeansIsRefusedAndNothingIsTaken()
    {
        StartToCityMap(true).OnShopButtonClicked();
        Cash before = new Cash(Player.Cash);

        // This item costs 60 gems, more than the player holds.
        Card("FEATURED_1").OnBuyItemClick();

        Assert.Equal(before.Coins, Player.Cash.Coins);
        Assert.Equal(before.Gems, Player.Cash.Gems);
        Assert.Equal(1, Player.Parcels.Count);
        string description = Field<TMPro.TextMeshProUGUI>(Panel<ConfirmPopupPanel>(), "descriptionField").text;
        // The popup names the shortfall: a player holding 20 gems would see the text for 40.
        Assert.Contains(new Cash(0, 60 - before.Gems).ToString(), description);
    }

    [Fact]
    public void RealMoneyItemGrantsOnlyAPaidPurchase()
    {
        StartToCityMap(true).OnShopButtonClicked();
        int gems = Player.Cash.Gems;

        // With no paid purchase queued, the store fails the buy: gems stay the same and the
        // failure popup shows.
        Card("GEMS_1").OnBuyItemClick();
        EngineLoop.Run(3);
        Assert.Equal(gems, Player.Cash.Gems);
        Assert.Equal(LocalizationProvider.GetString(StringKey.FAILED_PURCHASE_TITLE), PopupTitle());
        ClosePopup();

        // Marks the next purchase as paid, so this buy grants its 50 gems.
        StandardPurchasingModule.NextPurchasePaidForTest();
        Card("GEMS_1").OnBuyItemClick();
        EngineLoop.Run(3);
        Assert.Equal(gems + 50, Player.Cash.Gems);
        // A default of 1 makes a missing key fail the check; the key must have been set to 0 by
        // the first paid purchase.
        Assert.Equal(0, PlayerPrefs.GetInt(StoreManager.FIRST_PURCHASE_KEY, 1));
    }

    // ---- Shop tabs

    /// <summary>A tab of the shop's prefab, under the open shop panel, shown as its tab bar shows it.</summary>
    private static T ShowTab<T>() where T : BaseShopTab
    {
        // Builds the tab on a new GameObject under the open shop, then shows it for that shop.
        ShopPanel shop = Panel<ShopPanel>();
        var tab = new GameObject(typeof(T).Name).AddComponent<T>();
        tab.transform.SetParent(shop.transform, false);
        tab.Show(shop);
        return tab;
    }

    private static List<ShopItemCard> Cards(BaseShopTab tab)
    {
        // Reads the tab's private scroll and keeps only the elements that have a model.
        return Field<ScrollRectExtentionShopModel>(tab, "shopItemScroll").UIElementList.Where(card => card.GetModel != null).ToList();
    }

    [Fact]
    public void ShopTabsListTheirItemsAndBuyThroughTheirCards()
    {
        StartToCityMap(true).OnShopButtonClicked();
        // With the default data, the goodies and parcels tabs list nothing.
        Assert.Empty(Cards(ShowTab<ShopGoodiesTab>()));
        Assert.Empty(Cards(ShowTab<ShopParcelsTab>()));
        ShopBundlesTab bundles = ShowTab<ShopBundlesTab>();
        // The bundles appear over later frames, so the test waits until both are there.
        RunUntil(() => Cards(bundles).Count == 2);
        Player.AddCash(new Cash(0, 30));
        Cash before = new Cash(Player.Cash);

        // BUNDLE_PARCELS costs 30 gems and adds three parcels to the one the player had, making 4.
        Cards(bundles).First(card => card.GetModel.ID == "BUNDLE_PARCELS").OnBuyItemClick();

        Assert.Equal(before.Gems - 30, Player.Cash.Gems);
        Assert.Equal(4, Player.Parcels.Count);
        Assert.Empty(errors);
    }

    // ---- Redeem a code

    private static void EnterCode(string code)
    {
        // Opens the code popup from the inventory, types into its private inputFiled, confirms,
        // and runs three frames for the answer.
        Panel<CharacterInventoryPanel>().OnEnterCodeButtonClick();
        InputPopupPanel input = Panel<InputPopupPanel>();
        Field<TMPro.TMP_InputField>(input, "inputFiled").text = code;
        input.OnOk();
        EngineLoop.Run(3);
    }

    [Fact]
    public void RedeemCodeGrantsItsParcelOnceWhateverTheCase()
    {
        StartToCityMap(true).OnInventoryButtonClicked();

        // Spaces and mixed case are accepted: the code is redeemed and CONTAINER_1 is added once.
        EnterCode(" Welcome ");
        Assert.Equal(LocalizationProvider.GetString(StringKey.INPUT_REDEEM_USED_TITLE), PopupTitle());
        Assert.Equal(1, Player.Parcels.Parcels.Single(parcel => parcel.ContainerName == "CONTAINER_1").count);
        ClosePopup();

        // The same code in upper case counts as already used, and the parcel count stays at 2.
        EnterCode("WELCOME");
        Assert.Equal(LocalizationProvider.GetString(StringKey.INPUT_REDEEM_ALREADY_USED_TITLE), PopupTitle());
        Assert.Equal(2, Player.Parcels.Count);

        NewProcess();
        StartToCityMap(true);
        // After a restart the code is still marked as used, under its lower-case form.
        Assert.True(Player.UsedRedemCodes.AlreadyUsedCode("welcome"));
    }

    [Fact]
    public void EmptyUnknownOrUnsentCodesGrantNothing()
    {
        StartToCityMap(true).OnInventoryButtonClicked();

        // A code of spaces only counts as empty.
        EnterCode("   ");
        Assert.Equal(LocalizationProvider.GetString(StringKey.INPUT_REDEEM_EMPTY_TITLE), PopupTitle());
        ClosePopup();
        EnterCode("NOPE");
        Assert.Equal(LocalizationProvider.GetString(StringKey.INPUT_BAD_REDEEM_USED_TITLE), PopupTitle());
        ClosePopup();
        // While offline, a real code fails with the no-internet popup.
        SetOffline(true);
        EnterCode("STREAMER");
        RunUntil(() => PopupTitle() != null);
        Assert.Equal(LocalizationProvider.GetString(StringKey.REDEEM_NO_INTERNET_TITLE), PopupTitle());

        // None of the three added a parcel. The unsent code is not marked used, so it can still be
        // redeemed later.
        Assert.Equal(1, Player.Parcels.Count);
        Assert.False(Player.UsedRedemCodes.AlreadyUsedCode("streamer"));
    }

    // ---- Level roll

    private static RollPanel OpenRoll(CityMapPanel map)
    {
        // Opens the roll for the Office level and gives it two frames to show.
        map.OnSelectSquadButtonClicked("Office");
        EngineLoop.Run(2);
        return Panel<RollPanel>();
    }

    private static void Roll(RollPanel roll)
    {
        roll.OnRollButtonClick();
        // Runs 200 frames so the roll has finished before anything is checked.
        EngineLoop.Run(200);
    }

    [Fact]
    public void FirstRollIsFreeThenEachRerollCostsTheNextPriceAndTheRollIsKept()
    {
        RollPanel roll = OpenRoll(StartToCityMap(true));
        // The reroll button stays hidden until the first roll.
        Assert.False(roll.RerollButton.activeSelf);
        Cash start = new Cash(Player.Cash);

        Roll(roll);
        // The first roll is free. The second costs 50 coins, and the next price shown is 100
        // coins.
        Assert.Equal(start.Coins, Player.Cash.Coins);
        Assert.True(roll.RerollButton.activeSelf);
        Roll(roll);
        Assert.Equal(start.Coins - 50, Player.Cash.Coins);
        Assert.Equal(new Cash(100, 0).ToString(), Field<TMPro.TextMeshProUGUI>(roll, "reRollPriceText").text);

        // The saved roll data for the level: reopening the panel must show the same difficulty and
        // loot, and two rolls are counted.
        PlayerDataRollLevelModel saved = InventoryManager.GetCurrentRollDataForLevel("Office");
        roll.OnCloseButton();
        RollPanel reopened = OpenRoll(Panel<CityMapPanel>());
        LevelRollModel shown = Field<LevelRollModel>(reopened, "levelRollModel");
        Assert.Equal(saved.Difficulty, (int)shown.GameDifficult);
        Assert.Equal(saved.Loot, shown.GameLoot.id);
        Assert.Equal(2, saved.Count);
    }

    [Fact]
    public void RerollPastThePriceTableKeepsTheLastPriceAndIsRefusedWithoutTheMeans()
    {
        RollPanel roll = OpenRoll(StartToCityMap(true));
        Roll(roll);
        PlayerDataRollLevelModel saved = InventoryManager.GetCurrentRollDataForLevel("Office");
        // Sets the roll count to 6 so the next reroll is priced past the end of the price table.
        saved.Count = 6;
        int gems = Player.Cash.Gems;

        Roll(roll);
        // That reroll costs 5 gems, the table's last price, and the count becomes 7.
        Assert.Equal(gems - 5, Player.Cash.Gems);
        Assert.Equal(7, saved.Count);

        // With every gem taken away, the reroll is refused with the not-enough popup and the count
        // stays at 7.
        Player.RemoveCash(new Cash(0, Player.Cash.Gems));
        Roll(roll);
        Assert.Equal(LocalizationProvider.GetString(StringKey.NOT_ENOUGH_COINS_TITLE), PopupTitle());
        Assert.Equal(7, saved.Count);
    }

    // ---- Squad and squad bonus

    private static SelectSquadPanel OpenSquad()
    {
        RollPanel roll = OpenRoll(StartToCityMap(true));
        Roll(roll);
        roll.OnSelectSquadButtonClick();
        return Panel<SelectSquadPanel>();
    }

    private static CharacterCardItemModel CardModel(SelectCharacterCardItem card)
    {
        return Field<CharacterCardItemModel>(card, "characterCardItemModel");
    }

    /// <summary>Taps each squad slot from the first given on and picks its character from the picker.</summary>
    private static void Pick(SelectSquadPanel squad, int firstSlot, params string[] ids)
    {
        // For each id, taps the next slot and picks the matching card from the picker; First
        // throws if that character is not offered.
        for (int i = 0; i < ids.Length; i++)
        {
            Field<SelectCharacterCardItem[]>(squad, "selectCharacterCardItem")[firstSlot + i].OnClickSlotButton();
            Field<ScrollRectExtentionActorModel>(Panel<ActorSelectPanel>(), "scrollRectExtentionActorModel").UIElementList
                .First(card => CardModel(card) != null && CardModel(card).characterModel.ID == ids[i])
                .OnSelectCardClick();
        }
    }

    private static void Own(params string[] ids)
    {
        foreach (string id in ids)
            Player.Characters.OpenCharacter(id, false);
    }

    [Fact]
    public void SquadGetsItsBestMatchingBonusAndThePickedBonusGoesIntoTheBattle()
    {
        SelectSquadPanel squad = OpenSquad();
        // Both MasterOV characters are made owned so that all four picks can be made.
        Own("MasterOV_chef", "MasterOV_fireman");
        Pick(squad, 0, "INTERN", "AARAV_BARISTA", "MasterOV_chef", "MasterOV_fireman");
        // The best match for these four is bonus 2 on its own.
        Assert.Equal("2", InventoryManager.GetLastSelectedSquadBonusMatchId());

        // Opens the bonus picker and takes the offer built from two bonuses; its id joins them as
        // 1_2, and choosing it closes the picker.
        squad.SelectSquadBonus.OnSelectNewSquadBonusClick();
        List<SquadBonusMatcElement> offered = Field<ScrollRectExtentionSquadBonusMatchModel>(Panel<SelectSquadBonusPanel>(), "scrollRectExtention").UIElementList;
        SquadBonusMatcElement pair = offered.Single(element => element.GetModel != null && element.GetModel.ModelsAdded == 2);
        pair.OnSquadBonusMatchClicked();
        Assert.Null(Panel<SelectSquadBonusPanel>());
        Assert.Equal("1_2", InventoryManager.GetLastSelectedSquadBonusMatchId());

        squad.OnGoToBattle();
        // The battle settings carry the chosen pairing.
        Assert.Equal("1_2", ((SimpleGameModeSetting)MainController.Instance.gameModeSettings).squadBonusMatchModel.ID);
        // After a restart and a login, the first four saved characters are the ones picked, in
        // slot order.
        NewProcess();
        PlayerData.Instance.LoginToPlayfab(null, null);
        Assert.Equal(new[] { "INTERN", "AARAV_BARISTA", "MasterOV_chef", "MasterOV_fireman" }, InventoryManager.GetLastSelectedCharacters().Take(4).Select(c => c.ID));
    }

    [Fact]
    public void SquadCannotStartWithFewerThanThreeOrWithAKnockedOutMember()
    {
        SelectSquadPanel squad = OpenSquad();
        // Two members are not enough: the failure popup's text mentions 3.
        Pick(squad, 0, "AARAV_BARISTA", "INTERN");
        squad.OnGoToBattle();
        Assert.Equal(LocalizationProvider.GetString(StringKey.SQUAD_FAIL_CONFIRM_TITLE), PopupTitle());
        Assert.Contains("3", Field<TMPro.TextMeshProUGUI>(Panel<ConfirmPopupPanel>(), "descriptionField").text);
        ClosePopup();

        // A third member who is then knocked out gets the dead-squaddies text, and no battle panel
        // opens.
        Pick(squad, 2, "NURSE");
        Player.Characters.GetCharacterById("NURSE").DieInBattle();
        squad.OnGoToBattle();
        Assert.Equal(LocalizationProvider.GetString(StringKey.SQUADIES_DEAD), Field<TMPro.TextMeshProUGUI>(Panel<ConfirmPopupPanel>(), "descriptionField").text);
        Assert.Null(Panel<BattlePanel>());
    }

    [Fact]
    public void PickerPutsForwardTheCharactersThatRaiseTheBestBonus()
    {
        SelectSquadPanel squad = OpenSquad();
        Own("SCIENTIST", "MasterOV_fireman");
        Pick(squad, 0, "AARAV_BARISTA", "INTERN");

        Field<SelectCharacterCardItem[]>(squad, "selectCharacterCardItem")[2].OnClickSlotButton();
        List<CharacterCardItemModel> offered = Field<ScrollRectExtentionActorModel>(Panel<ActorSelectPanel>(), "scrollRectExtentionActorModel").UIElementList
            .Select(CardModel).Where(model => model != null).ToList();

        // Only the fireman and the nurse are highlighted, not SCIENTIST, and INTERN is not offered
        // because it is already in the squad.
        Assert.Equal(new[] { "MasterOV_fireman", "NURSE" }, offered.Where(model => model.isHighlighted).Select(model => model.characterModel.ID).OrderBy(id => id));
        Assert.DoesNotContain(offered, model => model.characterModel.ID == "INTERN");
    }

    private static SquadBonusModel Bonus(int id, params string[] slotTags)
    {
        // Builds a bonus with one single-tag list per slot, no effects and three match
        // multipliers.
        return new SquadBonusModel
        {
            ID = id,
            tagsList = slotTags.Select(tag => new SquadBonusTagList { tags = new List<string> { tag } }).ToList(),
            effects = new List<AbilityEffectModel>(),
            matchMultiplayertList = new List<float> { 1f, 1.5f, 2f }
        };
    }

    [Fact]
    public void BonusRarityFollowsTheMatchesAndTwoHalfSquadBonusesPair()
    {
        // Loads the settings and logs in without going through any screen.
        SettingsProvider.Instance.LoadLocalSettings(null);
        PlayerData.Instance.LoginToPlayfab(null, null);
        Own("MasterOV_chef", "MasterOV_fireman", "MasterOV_squadTest");
        // Maps ids to owned characters and a null id to an empty slot.
        Func<string[], List<CharacterModel>> squad = ids => ids.Select(id => id == null ? null : Player.Characters.GetCharacterById(id)).ToList();
        var collection = new SquadBonusCollection();
        collection.ListOfSquadBonus.AddRange(new[] { Bonus(7, "Melee", "Ranged"), Bonus(8, "Buff", "MasterOV") });

        // These four fit both two-slot bonuses, which come back as a single paired match, 7_8, of
        // LowKey rarity.
        List<SquadBonusMatchModel> found = collection.FindAllCompatibleBonusForSquad(squad(new[] { "AARAV_BARISTA", "INTERN", "NURSE", "MasterOV_chef" }));
        Assert.Equal("7_8", found.Single().ID);
        Assert.Equal(ActorRarity.LowKey, found.Single().Rarity);

        // Adds a four-slot bonus. For the second squad it ranks first with GOAT rarity, the
        // remaining matches are LowKey, and it is never paired with itself.
        collection.ListOfSquadBonus.Add(Bonus(9, "MasterOV", "MasterOV", "Influencer", "Ranged"));
        found = collection.FindAllCompatibleBonusForSquad(squad(new[] { "INTERN", "MasterOV_chef", "MasterOV_fireman", "MasterOV_squadTest" }));
        Assert.Equal("9", found[0].ID);
        Assert.Equal(ActorRarity.GOAT, found[0].Rarity);
        Assert.All(found.Skip(1), match => Assert.Equal(ActorRarity.LowKey, match.Rarity));
        Assert.DoesNotContain(found, match => match.ID == "9_9");
    }
}
