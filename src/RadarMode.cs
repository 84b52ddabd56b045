/*
 * Serializable radar setting: show every marker, or only the close ones.
 */
using System;

[Serializable]
public enum RadarMode
{
    ShowAll,
    ShowOnlyClosеIn
}
