/*
 * Serializable parcel reward kinds, with ERROR last at value 4.
 */
using System;

[Serializable]
public enum ParcelOpenedModelType
{
    Coins,
    Gems,
    Characters,
    Tickets,
    ERROR
}
