/*
 * Collects actor and character data from JSON strings and decides whether the combined result is
 * usable. AddCharacterCollection and AddActors each parse a whole collection and store it at once.
 * AddActorsPack parses partial packs and keeps them until CheckValidation merges them into one
 * ActorsCollection. Each Add call marks the resolver initialized even if parsing fails, so a later
 * CheckValidation needs at least one parsed collection to report valid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActorsPackResolver
{
    private readonly List<ActorsCollection> actorsPacks = new List<ActorsCollection>();

    public ActorsPackResolver()
    {
        IsInitialized = false;
        IsValid = false;
    }

    public CharacterCollectionList CharacterCollectionList { get; private set; }

    public ActorsCollection Actors { get; private set; }

    public bool IsInitialized { get; private set; }

    public bool IsValid { get; private set; }

    public void AddCharacterCollection(string json)
    {
        IsInitialized = true;
        CharacterCollectionList convertedJson = null;
        if (SerializationUtils.TryParse(json, ref convertedJson))
        {
            CharacterCollectionList = convertedJson;
        }

        Debug.Log("AddCharacterCollection: " + CharacterCollectionList);
    }

    public void AddActors(string json)
    {
        IsInitialized = true;
        ActorsCollection convertedJson = null;
        if (SerializationUtils.TryParse(json, ref convertedJson))
        {
            // The parsed collection gets ConvertListToDictionary before it is stored, as
            // CheckValidation does for the merged collection.
            convertedJson.ConvertListToDictionary();
            Actors = convertedJson;
        }

        Debug.Log("Actors: " + Actors);
    }

    public void AddActorsPack(string json)
    {
        IsInitialized = true;
        ActorsCollection convertedJson = null;
        if (SerializationUtils.TryParse(json, ref convertedJson))
        {
            actorsPacks.Add(convertedJson);
        }
    }

    public void ConvertCharacteListToDictionary()
    {
        if (CharacterCollectionList != null)
        {
            CharacterCollectionList.ConvertListToDictionary();
            if (CharacterCollectionList.CharacterCollectionModelList != null)
            {
                // Sorts in descending SortOrder because y is compared to x, so an entry with
                // SortOrder 5 comes before one with 2.
                CharacterCollectionList.CharacterCollectionModelList.Sort((x, y) => y.SortOrder.CompareTo(x.SortOrder));
            }
        }
    }

    public void CheckValidation()
    {
        // Reset first so that every early return below leaves the resolver invalid.
        IsValid = false;

        // If no Add method was ever called, there is nothing to check and the resolver counts as
        // valid.
        if (!IsInitialized)
        {
            IsValid = true;
            return;
        }

        if (actorsPacks.Count > 0)
        {
            // Expected totals come from the first pack only, so every pack is assumed to carry the
            // same PacksCount and AllActorsCount.
            int packsCount = actorsPacks[0].PacksCount;
            int actorsCount = actorsPacks[0].AllActorsCount;

            int real_packsCount = 0;
            int real_actorsCount = 0;

            List<ActorModel> resultList = new List<ActorModel>();
            var pack_indexes = new Dictionary<int, bool>();
            foreach (var item in actorsPacks)
            {
                // A pack whose declared ActorsCount differs from its list length stops validation
                // at once, without logging, and IsValid stays false.
                if (item.ActorsCount == item.ListOfActors.Count)
                {
                    real_packsCount++;
                    real_actorsCount += item.ListOfActors.Count;
                    resultList.AddRange(item.ListOfActors);
                    // Packs are keyed by PackIndex, so duplicates collapse: indexes 0, 1, 1 give
                    // two keys, and with PacksCount 3 the check below fails.
                    pack_indexes[item.PackIndex] = true;
                }
                else
                {
                    return;
                }
            }

            if (pack_indexes.Count != packsCount)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "actors are not full");
                return;
            }

            // real_packsCount counts every accepted pack, duplicates included, so this compares
            // the raw totals against the first pack's declared ones.
            if (packsCount != real_packsCount || actorsCount != real_actorsCount)
            {
                Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not deserialize actors");
                return;
            }

            Debug.LogWarning($"list: {resultList.Count}");

            // The merged result replaces any Actors set by AddActors and is described as one pack
            // that holds all the actors.
            Actors = new ActorsCollection();
            Actors.ListOfActors.AddRange(resultList);
            Actors.PackIndex = 0;
            Actors.PacksCount = 1;
            Actors.MaxActorsInPackCount = resultList.Count;
            Actors.AllActorsCount = resultList.Count;
            Actors.ActorsCount = resultList.Count;
            Actors.ConvertListToDictionary();
        }

        // Reached with no packs, or after a successful merge; at least one of the two collections
        // must exist.
        if (CharacterCollectionList == null && Actors == null)
        {
            return;
        }

        IsValid = true;
    }
}
