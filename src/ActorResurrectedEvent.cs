/*
 * Global event carrying an actor's model after it is resurrected.
 */
using UnityEngine;

public class ActorResurrectedEvent : BaseAchievementEvent
{
    public ActorModel updatedActor;
}
