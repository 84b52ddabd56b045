public class CoinActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        // AddCoins returns the new total, and that total is what the event carries, not the amount
        // added.
        var newCoinsAmount = GameManager.Instance.AddCoins(amount);

        EventsSystem.ProccessEvent(new CoinCollectedEvent(newCoinsAmount));
    }
}
