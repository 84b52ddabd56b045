/// <summary>
/// Channel of an event: Battle for in-battle objectives, Global for achievements.
/// </summary>
public enum SystemEventType
{
    Battle,
    Global
}
