/*
 * Serializable parcel grades from Common at 0 up to Legendary at 3.
 */
using System;


[Serializable]
public enum ParcelType
{
    Common,
    Rare,
    Epic,
    Legendary
}
