/*
 * Orders characters for the selection panel according to an ActorOrderBySettings value, and in
 * each of the five orderings the priority set comes first. Each ordering then applies its own key
 * and falls back to ascending name order when keys tie. Class and Type use the selected class or
 * the Descending flag as a yes/no key rather than as a sort direction.
 */
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class ActorOrderBySettings
{
    public enum ActorOrderBy
    {
        Name,
        Level,
        Rarity,
        Class,
        Type,
    }

    public ActorOrderBy OrderBy = ActorOrderBy.Name;
    /// <summary>
    /// The panel replaces this with the first category name when Class ordering is set up; the
    /// sorter matches it by exact string equality.
    /// </summary>
    public string ClassSelected = "Support";
    public bool Descending = false;
}

public static class ActorsSelectionSorter
{
    public static List<CharacterModel> SortList(List<CharacterModel> items, HashSet<CharacterModel> priorityCharacters, ActorOrderBySettings options)
    {
        if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Name)
        {
            if (!options.Descending)
            {
                // LINQ OrderBy is stable, so characters with equal keys keep their input order.
                items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            }
            else
            {
                items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenByDescending(x => x.SettingsActorModel.GetName()).ToList();
            }
        }
        else if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Level)
        {
            if (!options.Descending)
            {
                items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenBy(x => x.Level).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            }
            else
            {
                // Example: with priority set {B}, and A at level 5, B at level 1 and C at level 5,
                // the descending sort gives B, A, C; the level tie between A and C is settled by
                // name.
                items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenByDescending(x => x.Level).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            }
        }
        else if (options.OrderBy == ActorOrderBySettings.ActorOrderBy.Rarity)
        {
            if (!options.Descending)
            {
                items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenBy(x => x.SettingsActorModel.Rarity).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            }
            else
            {
                items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenByDescending(x => x.SettingsActorModel.Rarity).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
            }
        }
        else if(options.OrderBy == ActorOrderBySettings.ActorOrderBy.Class)
        {
            items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenBy(x => x.SettingsActorModel.GetCategoryName() == options.ClassSelected ? 0 : 1).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        else if(options.OrderBy == ActorOrderBySettings.ActorOrderBy.Type)
        {
            // The XOR flips the key: with Descending false influencers sort first, and with
            // Descending true non-influencers do.
            items = items.OrderBy(x => priorityCharacters.Contains(x) ? 0 : 1).ThenBy(x => (x.SettingsActorModel.Tags.Contains("Influencer") ^ options.Descending) ? 0 : 1).ThenBy(x => x.SettingsActorModel.GetName()).ToList();
        }
        return items;
    }
}
