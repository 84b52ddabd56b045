using System;
using System.Collections.Generic;

[Serializable]
public class CharacterCollectionList
{
    public List<CharacterCollectionModel> CharacterCollectionModelList;

    /// <summary>
    /// Number of Tubers collections whose every character the player owns.
    /// </summary>
    public int UnlockedTubersCollection
    {
        get
        {
            int count = 0;
            foreach (var collection in CharacterCollectionModelList)
            {
                if (collection.Type == CharacterCollectionType.Tubers &&
                    collection.UnlockedCounter == collection.AllCharacterInCollectionCounter)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Links every level of each listed actor in the current settings to its collections
    /// (ActorModel.CollectionList), replacing earlier links.
    /// </summary>
    public void ConvertListToDictionary()
    {
        ActorsCollection actors = SettingsProvider.Instance.Actors;
        if (actors == null)
        {
            return;
        }

        foreach (var actor in actors.ListOfActors)
        {
            actor.CollectionList.Clear();
        }

        foreach (var collection in CharacterCollectionModelList)
        {
            foreach (string id in collection.CharacterList)
            {
                Dictionary<int, ActorModel> levels = actors.GetActorModelLevelsById(id);
                if (levels == null)
                {
                    continue;
                }
                foreach (var actor in levels.Values)
                {
                    actor.AddCharacterCollectionModel(collection);
                }
            }
        }
    }
}
