/*
 * Reports the parcel named by containerNameToAdd, like the regular container, then invokes the
 * tutorial game mode's containerCollected callback if one is set.
 */
using UnityEngine;

public class TutorialContainerPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private string containerNameToAdd;

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.ParcelCollected(containerNameToAdd);
        
        // The cast gives null unless the current game mode is a TutorialGameMode.
        var gameMode = GameManager.Instance.GameMode as TutorialGameMode;
        if (gameMode.containerCollected != null)   
        {
            gameMode.containerCollected();
        }
    }
}
