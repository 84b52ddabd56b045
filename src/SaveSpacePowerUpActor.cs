/*
 * Starts save-space mode on the snake that picked this up, and sets the main snake's SaveSpace
 * effect entry to the time save-space mode reports.
 */
using UnityEngine;

public class SaveSpacePowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private float duration = 10f;

    protected override void OnPickUpBy(BaseActor _head)
    {
        if (!_head.Owner.IsMainSnake)
        {
            return;
        }

        GameManager.Instance.RoundStats.PowerupsUsed++;

        var effectController = GameManager.Instance.GameMode.EffectController;
        var snakeId = GameManager.Instance.GameMode.MainSnake.SnakeId;

        // HasEffect is read before AddEffect, so StartSaveSpace learns whether the mode was
        // already running.
        _head.Owner.StartSaveSpace(this.duration, effectController.HasEffect(snakeId, EffectType.SaveSpace.ToString()));
        // SaveSpaceTimeLeft is read after StartSaveSpace, so the entry shows whatever time that
        // call produced.
        effectController.AddEffect(snakeId, EffectType.SaveSpace.ToString(), _head.Owner.SaveSpaceTimeLeft);
    }
}
