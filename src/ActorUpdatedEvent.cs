/*
 * Global event carrying an actor's model after an update.
 */
using UnityEngine;

public class ActorUpdatedEvent : BaseAchievementEvent
{
    public ActorModel updatedActor;
}
