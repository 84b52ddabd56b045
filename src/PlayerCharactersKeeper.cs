/*
 * Keeps the player's owned characters in two forms: a public list that holds their order and is
 * saved in chunks of 25, and a private dictionary keyed by ID that every lookup uses. The
 * dictionary is a private field that Unity's JsonUtility does not serialize, so after the list is
 * filled, ConvertToDictionary has to rebuild it. AddPartOfPlayfabNode and OpenCharacter update
 * both forms together. OpenCharacter grants a new character or handles a repeat of an owned one,
 * and can post an analytics event. Most other methods find a CharacterModel by ID and pass the
 * action to it, logging an error when the ID is not owned.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

public class ParcelItemModel
{
    public string ItemClass;
    public float Chance;
}

/// <summary>
/// FirstStartInitialization reads ContainerName and count from these entries to grant the starting
/// parcels.
/// </summary>
[Serializable]
public class ParcelModel
{
    public string ID;
    public ParcelType ParcelType;

    public string ContainerName;

    /// <summary>
    /// Stays "Characters" unless the serialized data sets another catalog.
    /// </summary>
    public string ContainerCatalog = "Characters";

    public string ParcelAtlasId;
    
    /// <summary>
    /// Not stored: the sprite is looked up through ResourcesManager from ParcelAtlasId on every
    /// access.
    /// </summary>
    public UnityEngine.Sprite ParcelAtlas
    {
        get
        {
            return ResourcesManager.GetParcelsAtlas(ParcelAtlasId);
        }
    }

    /// <summary>
    /// The quantity passed to Parcels.Add. It defaults to 1 when the data does not set it.
    /// </summary>
    public int count = 1;
}

/// <summary>
/// JsonUtility needs an object at the root, so each saved chunk of characters is wrapped in this
/// single-field class.
/// </summary>
[Serializable]
public class PlayerCharactersKeeperPart
{
    public List<CharacterModel>                     CharactersPart;
}

[Serializable]
public class PlayerCharactersKeeper
{
    /// <summary>
    /// Largest number of characters in one saved chunk. For example, 60 characters are saved as 25,
    /// 25 and 10 under keys ending in 0, 1 and 2.
    /// </summary>
    public const int CHARACTERS_IN_PLAYFAB_NODE = 25;
    public List<CharacterModel>                     Characters;
    /// <summary>
    /// Must stay in step with Characters. It is rebuilt from scratch by ConvertToDictionary after
    /// loading.
    /// </summary>
    private Dictionary<string, CharacterModel>      charactersDictionary;

    public PlayerCharactersKeeper()
    {
        Characters = new List<CharacterModel>();
        charactersDictionary = new Dictionary<string, CharacterModel>();
    }

    /// <summary>
    /// Merges one saved chunk into the keeper and ignores a null chunk. An ID already known is
    /// replaced at its current list position, so order is kept. A new ID is appended to both the
    /// list and the dictionary.
    /// </summary>
    public void AddPartOfPlayfabNode(List<CharacterModel> partOfCharacterList)
    {
        if (partOfCharacterList == null)
            return;

        for (int i = 0; i < partOfCharacterList.Count; i++)
        {
            var character = partOfCharacterList[i];
            if(charactersDictionary.ContainsKey(character.ID))
            {
                // The list position is found through the old instance held in the dictionary. If
                // that instance is no longer in the list (index -1), only the dictionary entry is
                // replaced.
                int index = Characters.IndexOf(charactersDictionary[character.ID]);
                if (index >= 0)
                    Characters[index] = character;
                charactersDictionary[character.ID] = character;
            }
            else
            {
                Characters.Add(character);
                charactersDictionary.Add(character.ID, character);
            }
        }
    }

    /// <summary>
    /// Returns at most 25 characters starting at offset, and the last chunk is shorter. For
    /// example, with 60 characters and offset 50, count becomes 60 - 50 = 10. offset must lie
    /// between 0 and Characters.Count, or GetRange throws.
    /// </summary>
    public List<CharacterModel> GetPartOfPlayfabNode(int offset)
    {
        int count = CHARACTERS_IN_PLAYFAB_NODE;
        if (offset + CHARACTERS_IN_PLAYFAB_NODE > Characters.Count)
        {
            count = Characters.Count - offset;
        }
        return Characters.GetRange(offset, count);
    }

    /// <summary>
    /// Grants character _id and returns its model, or returns null when the ID is neither owned nor
    /// defined in settings. postEvent false skips every notification, which
    /// FirstStartInitialization uses for the starting squad.
    /// </summary>
    public CharacterModel OpenCharacter(string _id, bool postEvent = true)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            CharacterModel characterModel = charactersDictionary[_id];

            //send sell price
            if (characterModel.MaxLevelReached())
            {
                // A repeat of a character at max level is turned into cash at its SellPrice, and
                // no event is posted on this path.
                PlayerData.Instance.DataModel.AddCash(characterModel.SettingsActorModel.SellPrice);
            }
            else
            {
                characterModel.AddCharacter();

                if (postEvent)
                {
                    // A repeat below max level is reported with Duplicate set to 1, while a first
                    // grant below uses 0.
                    string eventName = "character_acquired";
                    Dictionary<string, object> eventData = new Dictionary<string, object>
                                    {
                                        { "CharacterId", _id },
                                        { "Rarity", characterModel.SettingsActorModel.Rarity.ToString() },
                                        { "Duplicate", 1 }
                                    };

                    // Fire-and-forget: the callbacks only log, and the method returns without
                    // waiting for the post.
                    PlayfabWrapper.PostCustomEvent(eventName, eventData, (WriteEventResponse data) =>
                        {
                            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                        }, (PlayFab.PlayFabError error) =>
                            {
                                Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                            });
                }
            }
            
            return characterModel;
        }

        // An unowned ID is granted only if settings define a level 0 actor for it. Otherwise
        // nothing changes and null is returned.
        ActorModel actorModel = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(_id, 0);
        if (actorModel != null)
        {
            CharacterModel newCharacterModel = new CharacterModel(_id);
            // Added to both the dictionary and the list so the two stay in sync.
            charactersDictionary.Add(_id, newCharacterModel);
            Characters.Add(newCharacterModel);
            if(postEvent)
            {
                // The global CharacterAddedEvent is raised only for a first grant, never for a
                // repeat.
                EventsSystem.ProccessEvent(new CharacterAddedEvent() { addecActor = actorModel, eventType = SystemEventType.Global });
                string eventName = "character_acquired";
                Dictionary<string, object> eventData = new Dictionary<string, object>
                                    {
                                        { "CharacterId", _id },
                                        { "Rarity", newCharacterModel.SettingsActorModel.Rarity.ToString() },
                                        { "Duplicate", 0 }
                                    };

                PlayfabWrapper.PostCustomEvent(eventName, eventData, (WriteEventResponse data) =>
                {
                    Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
                }, (PlayFab.PlayFabError error) =>
                {
                    Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
                });
            }


            return newCharacterModel;
        }

        return null;
    }

    /// <summary>
    /// UseInBattle, DieInBattle, Resurect and SellCharacter below follow the same pattern: forward
    /// to the owned model, or log an error for an unknown ID.
    /// </summary>
    public void UpgradeCharacter(string _id)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].UpgradeCharacter();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.UpgradeCharacter. Characters with id=" + _id +" not belong to player.");
        }
    }

    public void UseInBattle(string _id)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].UseInBattle();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.UseInBattle. Characters with id=" + _id + " not belong to player.");
        }
    }

    public void DieInBattle(string _id)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].DieInBattle();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.DieInBattle. Characters with id=" + _id + " not belong to player.");
        }
    }

    /// <summary>
    /// Returns true as soon as any owned character has Level above 0. OpenCharacter looks new
    /// characters up at level 0.
    /// </summary>
    public bool HasCharacterMoreThanLevel1()
    {
        foreach (var _model in charactersDictionary)
        {
            if (_model.Value.Level > 0)
                return true;
        }
        return false;
    }
    public bool HasDeadCharacter()
    {
        foreach (var _model in charactersDictionary)
        {
            if (_model.Value.IsDead())
                return true;
        }
        return false;
    }
    /// <summary>
    /// Counts living characters in the dictionary, so list entries left out by ConvertToDictionary
    /// are not counted. True at four or more.
    /// </summary>
    public bool Has4NonDEadCharacter()
    {
        int count = 0;
        foreach (var _model in charactersDictionary)
        {
            if (!_model.Value.IsDead())
                count++;
        }
        return count >= 4;
    }
    /// <summary>
    /// Same counting as above, applied to characters whose settings rarity is Basic.
    /// </summary>
    public bool Has4BasicCharacters()
    {
        int count = 0;
        foreach (var _model in charactersDictionary)
        {
            if (_model.Value.SettingsActorModel.Rarity == ActorRarity.Basic)
                count++;
        }
        return count >= 4;
    }

    public void Resurect(string _id)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].Resurrect();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.Resurect. Characters with id=" + _id + " not belong to player.");
        }
    }

    /// <summary>
    /// The ID stays in the keeper; only the model's SellAllDublicates is called.
    /// </summary>
    public void SellCharacter(string _id)
    {
        if (charactersDictionary.ContainsKey(_id))
        {
            charactersDictionary[_id].SellAllDublicates();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.SellCharacter. Characters with id=" + _id + " not belong to player.");
        }
    }

    public bool HasCharacterById(string _id)
    {
        return charactersDictionary.ContainsKey(_id);
    }

    /// <summary>
    /// For an unowned ID it logs an error and returns null. Call HasCharacterById first when a
    /// missing ID is expected.
    /// </summary>
    public CharacterModel GetCharacterById(string _id)
    {
        if(HasCharacterById(_id))
        {
            return charactersDictionary[_id];
        }

        Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.GetCharacterById. Characters with id=" + _id + " not belong to player.");
        return null;
    }

    /// <summary>
    /// Rebuilds the dictionary from the list and runs Parsing on each accepted model. Clearing
    /// first means a repeat call does not hit duplicate keys. If an ID appears twice, only its
    /// first entry is used. Entries not found in settings stay in the list but are left out of the
    /// dictionary.
    /// </summary>
    public void ConvertToDictionary()
    {
        charactersDictionary.Clear();

        if (Characters == null)
        {
            return;
        }

        for (int i = 0; i < Characters.Count; i++)
        {
            CharacterModel characterModel = Characters[i];
            string key = characterModel.ID;
            if (!charactersDictionary.ContainsKey(key))
            {
                // Checked at the character's saved Level, not level 0, so an entry whose level is
                // not defined in settings is rejected.
                if (SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(characterModel.ID, characterModel.Level) != null)
                {
                    characterModel.Parsing();
                    charactersDictionary.Add(key, characterModel);
                }
                else
                {
                    Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.ConvertToDictionary. Characters in list not exist in actor list");
                }
            }
            else
            {
                Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "PlayerCharactersKeeper.UseInBattle. Characters list has dublication character");
            }
        }
    }
}
