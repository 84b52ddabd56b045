/*
 * Picking this up reports the parcel named by containerNameToAdd to the GameManager.
 */
using UnityEngine;

public class ContainerPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private string containerNameToAdd;

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.ParcelCollected(containerNameToAdd);
    }
}
