/*
 * Serializable shop categories, from Cash at 0 through Featured at 4.
 */
using System;

[Serializable]
public enum ShopType
{
    Cash,
    ESport,
    Crypto,
    Parcel,
    Featured
}
