/*
 * Turns a pickup into a chest that scatters a random number of granted loot items within a radius
 * around its position. Entries in ignoreList are passed to SpawnGrantedLootInRadius.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestPowerUpActor : ImageLootFieldComponent
{
    [SerializeField]
    private Vector2 amountOfLootSpawned = new Vector2(2f, 5f);
    [SerializeField]
    private float radius = 150f;
    [SerializeField]
    private List<string> ignoreList = new List<string> { "CHEST" };

    protected override void OnPickUpBy(BaseActor _head)
    {
        GameManager.Instance.RoundStats.PowerupsUsed++;
        // The float roll is truncated, so a range of 2 to 5 gives 2, 3 or 4, and 5 only on the
        // exact maximum.
        GameManager.Instance.GameMode.SpawnGrantedLootInRadius(cachedTr.position.x, cachedTr.position.y, radius, (int)Random.Range(amountOfLootSpawned.x, amountOfLootSpawned.y), ignoreList);
    }
}
