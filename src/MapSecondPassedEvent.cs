/*
 * Battle event with no data; TimePassedProcessor counts each one as a second.
 */
using UnityEngine;

public class MapSecondPassedEvent : BaseEvent
{
}
