/*
 * Battle event with no data; processors match it by its type alone.
 */
using UnityEngine;

public class DestructiblesDestroyedEvent : BaseEvent
{
}
