using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One page of the character collection: its actors, one per arena slot. The counters are taken
/// from the player's roster on each read.
/// </summary>
[Serializable]
public class CharacterCollectionModel
{
    public int SortOrder;
    /// <summary>
    /// Localization key of the collection name.
    /// </summary>
    public string Name;
    public string CharacterCollectionTypeName;
    public CharacterCollectionType Type;
    public List<string> CharacterList;
    public string YoutubeChanelUrl;
    /// <summary>
    /// Photo of a Tubers collection; not in the settings, so it stays null until set at runtime.
    /// </summary>
    [NonSerialized]
    public Texture2D LocalTexture;

    public int UnlockedCounter
    {
        get
        {
            int count = 0;
            foreach (string id in CharacterList)
            {
                if (PlayerData.Instance.DataModel.Characters.HasCharacterById(id))
                {
                    count++;
                }
            }
            return count;
        }
    }

    public int AllCharacterInCollectionCounter
    {
        get
        {
            return CharacterList.Count;
        }
    }
}
