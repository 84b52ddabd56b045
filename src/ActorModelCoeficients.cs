/*
 * Keeps a list of ability effects ordered by Priority, with ties broken by TimeBeenAdded, both
 * ascending. Adding or removing an effect re-sorts the list, and ActorModel's * operator applies
 * the effects in that order.
 */
using System.Collections.Generic;

public class ActorModelCoeficients
{
    public List<AbilityEffectModel> ApplyedEffects = new List<AbilityEffectModel>();

    public void AddEffect(AbilityEffectModel _effectToAdd)
    {
        ApplyedEffects.Add(_effectToAdd);
        SortEffects();
    }

    public void RemoveEffect(AbilityEffectModel _effectToRemove)
    {
        ApplyedEffects.Remove(_effectToRemove);
        SortEffects();
    }

    public void SortEffects()
    {
        ApplyedEffects.Sort((AbilityEffectModel a, AbilityEffectModel b)=> {
            if (a.Priority.CompareTo(b.Priority) == 0)
            {
                return a.TimeBeenAdded.CompareTo(b.TimeBeenAdded);
            }
            return a.Priority.CompareTo(b.Priority);
        });
    }

    public void Clear()
    {
        ApplyedEffects.Clear();
    }
}
