public class CoinActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        // AddCoins returns the coins this pickup adds once the multiplier is applied, and that is
        // what the event carries, not the coin's own amount.
        var addedCoins = GameManager.Instance.AddCoins(amount);

        EventsSystem.ProccessEvent(new CoinCollectedEvent(addedCoins));
    }
}
