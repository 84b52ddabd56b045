/*
 * Serializable scroll axis choice: Horizontal is 0 and Vertical is 1.
 */
using System;

[Serializable]
public enum ScrollRectType
{
    Horizontal,
    Vertical
}
