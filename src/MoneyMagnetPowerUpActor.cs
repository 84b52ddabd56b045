/*
 * Picking this up turns on the game mode's loot magnet for timeEnabled seconds, under the given
 * effect type name.
 */
using UnityEngine;

public class MoneyMagnetPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private EffectType effectType;
    [SerializeField]
    private float timeEnabled = 10f;

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        // Loot Update methods pull items toward the head while GameMode.LootMagnetTimeLeft is
        // above zero.
        GameManager.Instance.GameMode.TurnOnLootMagnet(effectType.ToString(), timeEnabled);
    }
}
