/*
 * On Awake, adds each sprite assigned in the inspector to ResourcesManager's sprite cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class CachedSprites : MonoBehaviour
{
    [SerializeField]
    private List<Sprite> sprites;

    public void Awake()
    {
        for (int i = 0; i < sprites.Count; ++i)
        {
            ResourcesManager.AddSpriteToCache(sprites[i]);
        }
    }
}
