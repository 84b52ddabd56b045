/*
 * Serializable split of characters into the Squaddies and Tubers collections.
 */
using System;

[Serializable]
public enum CharacterCollectionType
{
    Squaddies,
    Tubers
}
