/*
 * Serializable struct storing an enum key both as a string and as a StringKey; Value reads and
 * writes only the string and returns empty instead of null.
 */
using System;

[Serializable]
public struct SerializableEnumStringKey
{
#pragma warning disable 0649

    [UnityEngine.SerializeField]
    private string m_EnumValueAsString;
    [UnityEngine.SerializeField]
    private StringKey m_EnumValue;
#pragma warning restore 0649

    public string Value
    {
        get
        {
            return m_EnumValueAsString ?? string.Empty;
        }
        set
        {
            m_EnumValueAsString = value;
        }
    }
}
