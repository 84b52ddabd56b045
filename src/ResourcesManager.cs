using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's only asset loader: prefabs, sprites and atlases from the Resources folders, plus the
/// fixed rarity colours.
/// </summary>
public static class ResourcesManager
{
    private const string PREFABS = "Prefabs/";
    private const string SPRITES = "Sprites/";
    private const string ATLASES = "Atlases/";

    /// <summary>
    /// Sprites handed in by CachedSprites, by name; GetSprite looks here first.
    /// </summary>
    private static readonly Dictionary<string, Sprite> cachedSprites = new Dictionary<string, Sprite>();

    #region Prefabs

    public static GameObject GetActor()
    {
        return Resources.Load<GameObject>(PREFABS + "Actor");
    }

    public static GameObject GetBoss(string _bossName)
    {
        return Resources.Load<GameObject>(PREFABS + "Bosses/" + _bossName);
    }

    public static GameObject GetMissle(string _name)
    {
        return Resources.Load<GameObject>(PREFABS + "Missiles/" + _name);
    }

    /// <summary>
    /// Named like its pool key, e.g. "Prefabs/Attacks/Attack-3".
    /// </summary>
    public static GameObject GetAttackById(int _id)
    {
        return Resources.Load<GameObject>(PREFABS + "Attacks/" + string.Format(PublicVariables.ATTACK_NAME_PREFIX, _id));
    }

    public static GameObject GetAbilityById(string _prefabId)
    {
        return Resources.Load<GameObject>(PREFABS + "Abilities/" + string.Format(PublicVariables.ABILITY_NAME_PREFIX, _prefabId));
    }

    public static GameObject GetCollectebleByName(string _name)
    {
        return Resources.Load<GameObject>(PREFABS + "Collectables/" + _name);
    }

    /// <summary>
    /// _variant runs from 1 to the level's MapSetupsCount, e.g. "Prefabs/Levels/Office/2".
    /// </summary>
    public static GameObject GetSetLevelQuadrant(string _levelName, int _variant)
    {
        return Resources.Load<GameObject>(string.Format("{0}Levels/{1}/{2}", PREFABS, _levelName, _variant));
    }

    public static GameObject GetDeadActor()
    {
        return Resources.Load<GameObject>(PREFABS + "DeadActor");
    }

    public static GameObject GetSaveSpaceVFX()
    {
        return Resources.Load<GameObject>(PREFABS + "SaveSpaceVFX");
    }

    public static GameObject GetEffectCart()
    {
        return Resources.Load<GameObject>(PREFABS + "AbilityEffectCard");
    }

    /// <summary>
    /// Panel prefab named after its class, e.g. "Panels/CityMapPanel".
    /// </summary>
    public static GameObject GetPanel(string _name)
    {
        return Resources.Load<GameObject>("Panels/" + _name);
    }

    #endregion

    #region Sprites

    public static Sprite GetSprite(string _name)
    {
        Sprite sprite;
        if (cachedSprites.TryGetValue(_name, out sprite) && sprite != null)
        {
            return sprite;
        }
        return Resources.Load<Sprite>(SPRITES + _name);
    }

    public static void AddSpriteToCache(Sprite _sprite)
    {
        if (_sprite != null)
        {
            cachedSprites[_sprite.name] = _sprite;
        }
    }

    /// <summary>
    /// One sprite per prefix and rarity, e.g. "shadow_GOAT".
    /// </summary>
    public static Sprite GetRaritySprite(string _prefix, ActorRarity _rarity)
    {
        return GetSprite(_prefix + "_" + _rarity);
    }

    public static Sprite GetEffectSprite(string _effectType)
    {
        return Resources.Load<Sprite>(SPRITES + "Effects/" + _effectType);
    }

    public static Sprite GetActorsAtlas(string _atlasId)
    {
        return Resources.Load<Sprite>(ATLASES + "Actors/" + _atlasId);
    }

    /// <summary>
    /// Null when there is no such palette; callers then fall back to "{atlasId}_palette000".
    /// </summary>
    public static Sprite GetActorPaletsSwaps(string _name)
    {
        return Resources.Load<Sprite>(ATLASES + "Palettes/" + _name);
    }

    public static Sprite GetParcelsAtlas(string _atlasId)
    {
        return Resources.Load<Sprite>(ATLASES + "Parcels/" + _atlasId);
    }

    #endregion

    #region Rarity colours

    public static Color GetRarityColor(ActorRarity _rarity)
    {
        int rgb = Convert.ToInt32(GetRarityColorText(_rarity).Substring(1), 16);
        return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f, 1f);
    }

    /// <summary>
    /// Hex colour for rich text, e.g. "&lt;color=#B15CFF&gt;".
    /// </summary>
    public static string GetRarityColorText(ActorRarity _rarity)
    {
        switch (_rarity)
        {
            case ActorRarity.Basic:
                return "#C8C8C8";
            case ActorRarity.LowKey:
                return "#4FB3FF";
            case ActorRarity.Boujee:
                return "#B15CFF";
            case ActorRarity.GOAT:
                return "#FFB400";
            default:
                return "#FFFFFF";
        }
    }

    #endregion
}
