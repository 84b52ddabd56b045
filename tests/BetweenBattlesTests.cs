/*
 * Tests the city-side features, each starting from the city map via StartToCityMap and acting
 * through the panels a player would tap. State is read and changed through
 * PlayerData.Instance.DataModel, shown here as Player. AddCopies creates duplicates by opening an
 * owned character again, and TapInCollection opens the collection on demand and taps one
 * character's view. The asserts check coins, gems, levels, copy counts, reward days and which
 * panel is open after each action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using OrderBy = ActorOrderBySettings.ActorOrderBy;

/// <summary>
/// Between battles: the daily reward, the character collection, upgrades, sale of duplicates and
/// revival of the dead, as the player reaches them from the city map.
/// </summary>
public class BetweenBattlesTests : GameTest
{
    /// <summary>
    /// Re-read on each access, so it follows the new instance after NewProcess.
    /// </summary>
    private static PlayerDataModel Player
    {
        get { return PlayerData.Instance.DataModel; }
    }

    private static void AddCopies(string id, int copies)
    {
        // Each call adds one copy of an owned character. The sale test adds 3 and then sees Count
        // back at 1 after selling 3.
        for (int i = 0; i < copies; i++)
        {
            Player.Characters.OpenCharacter(id, false);
        }
    }

    /// <summary>Opens the collection from the city map if it is not open, and taps the character.</summary>
    private static SelectCharacterPanel TapInCollection(string id)
    {
        // The first call opens the collection, and later calls reuse the one already open.
        if (Panel<CharacterInventoryPanel>() == null)
        {
            Panel<CityMapPanel>().OnInventoryButtonClicked();
        }
        // First throws if no view shows the character.
        Panel<CharacterInventoryPanel>().GetComponentsInChildren<ArenaCharacterView>()
            .First(view => view.CurrentCharacterModel != null && view.CurrentCharacterModel.ID == id).OnCharacterClick();
        // May be null, because a second tap on the same character closes this panel and opens the
        // details instead.
        return Panel<SelectCharacterPanel>();
    }

    [Fact]
    public void DailyRewardIsOfferedOnTheCityMapTheNextDayAndCollected()
    {
        StartToCityMap(true);
        // The reward for today was already given, so none is offered.
        Assert.Null(Panel<DailyRewardPanel>());
        Player.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-1);
        // Saved so that the date backdated to yesterday survives the restart.
        PlayerData.Instance.SaveAll();
        EngineLoop.Run(5);

        // Restarting runs the launch-time reward check against yesterday's date.
        NewProcess();
        StartToCityMap(true);
        int coins = Player.Cash.Coins;
        Panel<DailyRewardPanel>().OnCollectRewardClicked();

        Assert.Null(Panel<DailyRewardPanel>());
        // The first reward of a streak is day 1, and it pays that day's configured coins.
        Assert.Equal(1, Player.DailyRewardModel.RewardDayCounter);
        Assert.Equal(coins + SettingsProvider.Instance.DailyRewardCollection.GetDayAward(1).coinsAward, Player.Cash.Coins);
        Assert.Equal(DateTime.UtcNow.Date, Player.DailyRewardModel.LastRewardDate.Date);
    }

    [Fact]
    public void RewardDayFollowsTheStreakAndStartsAgainAfterAGapTheLastDayOrYearsAway()
    {
        StartToCityMap(true);
        DateTime now = DateTime.UtcNow;
        // Each case gives the current day, the last reward date and the day expected next. Day 2
        // from yesterday continues to day 3. A two-day gap restarts at 1, and so does day 7. The
        // last case is the same day of the year four years earlier, which also restarts at 1.
        var cases = new (int day, DateTime last, int next)[]
        {
            (2, now.AddDays(-1), 3),
            (3, now.AddDays(-2), 1),
            (7, now.AddDays(-1), 1),
            (3, new DateTime(now.Year - 4, 1, 1).AddDays(now.DayOfYear - 1), 1),
        };
        foreach (var c in cases)
        {
            Player.DailyRewardModel.RewardDayCounter = c.day;
            Player.DailyRewardModel.LastRewardDate = c.last;
            DailyReward.CheckDailyReward(null);
            RunUntil(() => Panel<DailyRewardPanel>() != null);
            Panel<DailyRewardPanel>().OnCollectRewardClicked();
            Assert.Equal(c.next, Player.DailyRewardModel.RewardDayCounter);
        }
    }

    [Fact]
    public void NoDailyRewardTheSameDayNorBeforeTheTutorialEnds()
    {
        StartToCityMap(true);
        bool noReward = false;
        // When no reward is due, the callback runs instead of a panel being shown.
        DailyReward.CheckDailyReward(() => noReward = true);
        EngineLoop.Run(5);
        Assert.True(noReward);

        // Tutorial progress is lowered and re-read, so even a reward date from yesterday must not
        // bring up the panel.
        PlayerPrefs.SetInt("@@tutorial", 5);
        TutorialManager.ReadComplitedTutorial();
        Player.DailyRewardModel.LastRewardDate = DateTime.UtcNow.AddDays(-1);
        DailyReward.CheckDailyReward(null);
        EngineLoop.Run(5);
        Assert.Null(Panel<DailyRewardPanel>());
    }

    [Fact]
    public void CollectionShowsTheOwnedCharactersAndASecondTapOpensTheirDetails()
    {
        StartToCityMap(true);
        Assert.NotNull(TapInCollection("NURSE"));
        IEnumerable<string> shown = Panel<CharacterInventoryPanel>().GetComponentsInChildren<ArenaCharacterView>()
            .Where(view => view.CurrentCharacterModel != null).Select(view => view.CurrentCharacterModel.ID);
        // The starting roster, sorted for comparison.
        Assert.Equal(new[] { "AARAV_BARISTA", "GAMER", "INTERN", "NURSE" }, shown.OrderBy(id => id));

        TapInCollection("NURSE");

        Assert.Null(Panel<SelectCharacterPanel>());
        BaseParamsView stats = Field<BaseParamsView>(Panel<CharacterDetailInfoPanel>(), "baseParamsView");
        // Row 1 holds the HP label and its value.
        TextMeshProUGUI[] hp = stats.GetInfoBaseGOById(1).GetComponentsInChildren<TextMeshProUGUI>();
        Assert.Equal(new[] { "HP:", "100" }, hp.Select(text => text.text));
    }

    [Fact]
    public void DetailStatsAreGreenAboveTheFirstLevelWhiteWhenEqualAndRedBelow()
    {
        StartToCityMap(true);
        // Changes the shared level-1 settings entry for INTERN, so that Speed compares differently
        // from HP and Attack delay.
        SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel("INTERN", 1).Speed -= 0.5f;
        CharacterDetailInfoPanel details = ScreenController.Instance.Show<CharacterDetailInfoPanel>().Init(new CharacterModel("INTERN", 1, 1));
        BaseParamsView stats = Field<BaseParamsView>(details, "baseParamsView");
        // Scans rows 0 to 8 for the label followed by a colon and returns the colour of its value
        // text. First throws if no row matches.
        Func<string, Color> colour = label => Enumerable.Range(0, 9)
            .Select(row => stats.GetInfoBaseGOById(row).GetComponentsInChildren<TextMeshProUGUI>())
            .First(texts => texts[0].text == label + ":")[1].color;

        Assert.Equal(Color.green, colour("HP"));
        Assert.Equal(Color.white, colour("Attack delay"));
        Assert.Equal(Color.red, colour("Speed"));
    }

    [Fact]
    public void SorterPutsSquadBonusCharactersFirstThenOrdersOrFiltersByTheChoice()
    {
        StartToCityMap(true);
        List<CharacterModel> characters = new[] { "NURSE", "MasterOV_fireman", "INTERN", "MasterOV_chef", "SCIENTIST" }
            .Select(id => new CharacterModel(id)).ToList();
        // INTERN is the squad-bonus character and comes first in every ordering below.
        var bonus = new HashSet<CharacterModel> { characters[2] };
        Func<ActorOrderBySettings, IEnumerable<string>> sort = options =>
            ActorsSelectionSorter.SortList(characters, bonus, options).Select(character => character.ID);

        Assert.Equal(new[] { "INTERN", "MasterOV_fireman", "SCIENTIST", "MasterOV_chef", "NURSE" },
            sort(new ActorOrderBySettings { OrderBy = OrderBy.Rarity, Descending = true }));
        Assert.Equal(new[] { "INTERN", "MasterOV_chef", "MasterOV_fireman", "NURSE", "SCIENTIST" },
            sort(new ActorOrderBySettings { OrderBy = OrderBy.Type }));
        Assert.Equal(new[] { "INTERN", "NURSE", "SCIENTIST", "MasterOV_chef", "MasterOV_fireman" },
            sort(new ActorOrderBySettings { OrderBy = OrderBy.Type, Descending = true }));
        // With Class and "Support" chosen, all five characters are still listed, in the order
        // shown.
        Assert.Equal(new[] { "INTERN", "MasterOV_fireman", "NURSE", "MasterOV_chef", "SCIENTIST" },
            sort(new ActorOrderBySettings { OrderBy = OrderBy.Class, ClassSelected = "Support" }));
    }

    [Fact]
    public void UpgradingToTheLastLevelSellsTheDuplicatesLeftAndThePanelClosesAfterShowingThem()
    {
        StartToCityMap(true);
        AddCopies("AARAV_BARISTA", 8);
        // 850 coins are added, which the asserts treat as the cost of the three upgrades.
        Player.AddCash(new Cash(850, 0));
        int coins = Player.Cash.Coins;
        SelectCharacterPanel actions = TapInCollection("AARAV_BARISTA");

        for (int level = 1; level <= 3; level++)
        {
            actions.OnUpgadeButtonClick();
            Panel<UpgradeActorPopup>().OnOk();
            Assert.Equal(level, Player.Characters.GetCharacterById("AARAV_BARISTA").Level);
        }

        Assert.Equal(1, Player.Characters.GetCharacterById("AARAV_BARISTA").Count);
        // The 2 * 80 is the two duplicates left over at the last level, sold at 80 coins each.
        Assert.Equal(coins - 850 + 2 * 80, Player.Cash.Coins);
        Animator animator = Field<Animator>(Panel<ActorDublicatePanel>(), "animator");
        // Calls the animator state's callback directly, as the animation would when it reaches
        // that state. The panel then closes.
        animator.GetBehaviour<StateCallbackAddCash>().OnStateEnter(animator, default(AnimatorStateInfo), 0);
        RunUntil(() => Panel<ActorDublicatePanel>() == null);
    }

    [Fact]
    public void UpgradeShortOfCoinsPaysTheRestInGemsOrOffersTheShopWhenGemsFallShortToo()
    {
        StartToCityMap(true);
        CharacterModel intern = Player.Characters.GetCharacterById("INTERN");
        AddCopies("INTERN", 1);
        // Leaves exactly 30 coins, so the upgrade falls short of coins.
        Player.RemoveCash(new Cash(Player.Cash.Coins - 30, 0));
        int gems = Player.Cash.Gems;

        InventoryManager.CharacterUpgadeFlow("INTERN", null);
        // Confirms paying the shortfall in gems, which costs 7 gems in this case.
        Panel<ConfirmPopupPanel>().OnOk();
        Panel<UpgradeActorPopup>().OnOk();

        Assert.Equal(1, intern.Level);
        Assert.Equal(0, Player.Cash.Coins);
        Assert.Equal(gems - 7, Player.Cash.Gems);

        AddCopies("INTERN", 2);
        InventoryManager.CharacterUpgadeFlow("INTERN", null);
        // With no coins left and gems short too, no upgrade popup opens. The offer is cancelled,
        // and the level stays 1.
        Assert.Null(Panel<UpgradeActorPopup>());
        Panel<ConfirmPopupPanel>().OnCancel();
        Assert.Equal(1, intern.Level);
    }

    [Fact]
    public void SellingDuplicatesPaysTheirPriceAndKeepsOneCopy()
    {
        StartToCityMap(true);
        AddCopies("INTERN", 3);
        int coins = Player.Cash.Coins;

        TapInCollection("INTERN").OnSellDublicatesButtonClick();
        Panel<ConfirmPopupPanel>().OnOk();

        Assert.Equal(1, Player.Characters.GetCharacterById("INTERN").Count);
        // Three duplicates sold at 10 coins each.
        Assert.Equal(coins + 3 * 10, Player.Cash.Coins);
    }

    [Fact]
    public void EverySaleIsPaidAtTheConfiguredPriceAndNothingIsOfferedWithoutDuplicates()
    {
        StartToCityMap(true);
        CharacterModel nurse = Player.Characters.GetCharacterById("NURSE");
        CharacterDetailInfoPanel details = ScreenController.Instance.Show<CharacterDetailInfoPanel>().Init(nurse);
        // Each pass adds a different number of copies and expects 10 coins per copy sold.
        foreach (int copies in new[] { 3, 2 })
        {
            AddCopies("NURSE", copies);
            int coins = Player.Cash.Coins;
            details.OnSellButtonClick();
            Panel<ConfirmPopupPanel>().OnOk();
            Assert.Equal(coins + copies * 10, Player.Cash.Coins);
        }

        // With no duplicates left, selling offers no confirmation at all.
        details.OnSellButtonClick();
        Assert.Null(Panel<ConfirmPopupPanel>());
    }

    [Fact]
    public void DeadCharactersAreRevivedForCoinsOrHaveTheirTimerCutOnceByAVideo()
    {
        StartToCityMap(true);
        Player.Characters.DieInBattle("NURSE");
        Player.Characters.DieInBattle("INTERN");
        CharacterModel nurse = Player.Characters.GetCharacterById("NURSE");
        CharacterModel intern = Player.Characters.GetCharacterById("INTERN");
        int coins = Player.Cash.Coins;
        // The coin price of revival, read before it is spent.
        int price = nurse.DeathTimerRestorePrice.Coins;

        TapInCollection("NURSE").OnUseDeathTicketButtonClick();
        Panel<SelectDeathTicketPanel>().TicketButton.OnTicketButtonClick();

        Assert.False(nurse.IsDead());
        Assert.Equal(coins - price, Player.Cash.Coins);

        TapInCollection("INTERN").OnUseDeathTicketButtonClick();
        int seconds = intern.SecondsToResurect();
        Field<VideoDeathTicketButton>(Panel<SelectDeathTicketPanel>(), "videoTicketButton").OnTicketButtonClick();
        RunUntil(() => intern.VideoReductionUsed);

        Assert.True(intern.IsDead());
        // The video cuts about 180 seconds. The range allows a couple of seconds to pass during
        // the run.
        Assert.InRange(seconds - intern.SecondsToResurect(), 180, 182);
        Panel<SelectCharacterPanel>().OnUseDeathTicketButtonClick();
        EngineLoop.Run(1);
        // The video cut can be used once, so its button is hidden when the panel reopens.
        Assert.False(Field<VideoDeathTicketButton>(Panel<SelectDeathTicketPanel>(), "videoTicketButton").gameObject.activeSelf);
    }

    [Fact]
    public void CoinRevivalNeedsNoGemsAndShortCoinsOfferTheShopInstead()
    {
        StartToCityMap(true);
        // Removing every gem shows that coin revival needs none.
        Player.RemoveCash(new Cash(0, Player.Cash.Gems));
        Player.Characters.DieInBattle("NURSE");
        CharacterModel nurse = Player.Characters.GetCharacterById("NURSE");
        CharacterDetailInfoPanel details = ScreenController.Instance.Show<CharacterDetailInfoPanel>().Init(nurse);

        details.OnResurectButtonClick();
        Panel<SelectDeathTicketPanel>().TicketButton.OnTicketButtonClick();
        Assert.False(nurse.IsDead());

        // Leaves 10 coins, too few to revive, so the revival fails. The shop is offered and the 10
        // coins are kept.
        Player.RemoveCash(new Cash(Player.Cash.Coins - 10, 0));
        Player.Characters.DieInBattle("NURSE");
        details.OnResurectButtonClick();
        Panel<SelectDeathTicketPanel>().TicketButton.OnTicketButtonClick();
        Assert.True(nurse.IsDead());
        Assert.NotNull(Panel<ConfirmPopupPanel>());
        Assert.Equal(10, Player.Cash.Coins);
    }
}
