/*
 * Marks a spawn zone of a given type and tile size. It takes its tileset index from its
 * grandparent's name and registers with the spawn zone holder a few frames after starting.
 */
using System.Collections;
using UnityEngine;

public class SpawnPointZone : MonoBehaviour
{
    public SpawnPointType PointType;
    public string TilesetIndex;
    [Range(1, 100)]
    public int TilesRight = 1;
    [Range(1, 100)]
    public int TilesDown = 1;

    protected virtual void Start()
    {
        // This overwrites any value set in the inspector and needs both a parent and a
        // grandparent.
        TilesetIndex = this.transform.parent.parent.name;
        StartCoroutine(WaitFramesAndAddToFiled());
    }

    private IEnumerator WaitFramesAndAddToFiled()
    {
        // Registration waits three frames after Start, not for any condition.
        yield return null;
        yield return null;
        yield return null;

        GameManager.Instance.SpawnZonesHolder.AddSpawnZome(this);
    }
}
