/*
 * Turns a pickup into a revive: it counts a power-up use and a revive, then asks the snake to
 * restore its last destroyed actor.
 */
using UnityEngine;

public class YOLOPowerUpActor : ImageLootFieldComponent
{
    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        GameManager.Instance.RoundStats.CharacterRevived++;

        _head.Owner.RestoreLastDestroyedActor();
    }
}
