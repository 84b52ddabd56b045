/*
 * Checks the shipped settings and the player's save. Each tournament round draws a drop that must
 * come from a round's table, and an unknown tournament id finds nothing. An award of coins, a
 * container and tickets is added to the player, saved, and read back after NewProcess and a second
 * login. Shop items carry their award value, and paid items carry a bundle id.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void TournamentRoundDrawsFromItsDropTableAndTheAwardIsSavedWithThePlayer()
    {
        SettingsProvider.Instance.LoadLocalSettings(null);
        ESportTournamentModel tournament = SettingsProvider.Instance.ESportCollection.FindESportTournamentModel("ESport_1");
        // One drop per round; the check below only requires each drop to appear in some round's
        // table, not in its own round's.
        List<DropTableModel> drops = tournament.RoundsInTournament.Select(round => round.GetRandomLootFromDroptable()).ToList();
        Assert.All(drops, drop => Assert.Contains(drop, tournament.RoundsInTournament.SelectMany(round => round.Droptable)));
        Assert.Null(SettingsProvider.Instance.ESportCollection.FindESportTournamentModel("ESport_9"));

        PlayerData.Instance.LoginToPlayfab(null, null);
        PlayerDataModel player = PlayerData.Instance.DataModel;
        // Parcel count before the award, so the container can be checked as exactly one new parcel
        // after the reload.
        int parcels = player.Parcels.Count;
        var award = AwardModel.Parse(new List<DropTableModel>
        {
            new DropTableModel { Type = PublicVariables.LOOT_TYPE_COINS, Value = "40" },
            new DropTableModel { Type = PublicVariables.LOOT_TYPE_CONTAINER, Value = "CONTAINER_1", MinAmount = 1, MaxAmount = 1 },
            new DropTableModel { Type = PublicVariables.LOOT_TYPE_TICKET, Value = "esport_2", MinAmount = 2, MaxAmount = 2 },
        }, 3);
        player.AddAwardModel(award);
        PlayerData.Instance.SaveLocal();

        // Everything below is read after NewProcess and a second login, so the asserts check the
        // award as saved by SaveLocal.
        NewProcess();
        PlayerData.Instance.LoginToPlayfab(null, null);
        PlayerDataModel loaded = PlayerData.Instance.DataModel;
        Assert.Equal(SettingsProvider.Instance.InitialSetting.Coins + 40, loaded.Cash.Coins);
        Assert.Equal(parcels + 1, loaded.Parcels.Count);
        Assert.Equal(2, loaded.Tickets.GetTicketsCount(TicketType.ESport_2));
        // A drop from 1 to 3, such as the level end's eSport tickets, can give 3.
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 200).Select(i => new DropTableModel { MinAmount = 1, MaxAmount = 3 }.Amount).Distinct().OrderBy(n => n));
    }

    [Fact]
    public void ShopItemsCarryTheirAwardAndRealMoneyItemsTheirProduct()
    {
        SettingsProvider.Instance.LoadLocalSettings(null);
        List<ShopItemModel> items = SettingsProvider.Instance.ShopCollection.ShopItems;

        ShopItemModel parcel = items.First(item => item.AwardType == ShopAwardType.Parcel);
        Assert.StartsWith("CONTAINER", parcel.AwardValue);
        // Every item with a real-money price (PriceInCents above zero) needs a bundle id; free
        // items are not checked.
        Assert.All(items.Where(item => item.PriceInCents > 0), item => Assert.False(string.IsNullOrEmpty(item.BundleID)));
    }
}
