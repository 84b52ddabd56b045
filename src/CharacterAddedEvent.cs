/*
 * Global event carrying the added actor model; UnlockInfluancerEntrySetAchievementProcessor
 * accepts it.
 */
using UnityEngine;

public class CharacterAddedEvent : BaseAchievementEvent
{
    public ActorModel addecActor;
}
