using System;

/// <summary>
/// Stored as integers and used as an index into ticket sprite arrays, so ESport_1 is 7 (its sprite
/// slot) and the values below it are left unused. FailedToParse lies outside every real value.
/// </summary>
[Serializable]
public enum TicketType
{
    FailedToParse = -1,
    ESport_1 = 7,
    ESport_2 = 8,
    ESport_3 = 9,
    ESport_4 = 10
}
