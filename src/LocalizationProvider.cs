using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UI strings from the table at Resources/Localization/English.json. Only English ships. The table
/// is loaded on the first lookup if LoadFromLocalSettings has not run yet, so labels can ask for
/// text in edit mode or before the loader. A missing key reads as the key itself.
/// </summary>
public static class LocalizationProvider
{
    private const string TABLE_PATH = "Localization/English";

    [Serializable]
    private class StringTable
    {
        public List<StringEntry> Strings;
    }

    [Serializable]
    private class StringEntry
    {
        public string Key;
        public string Value;
    }

    private static Dictionary<string, string> strings;
    private static readonly HashSet<string> missingKeys = new HashSet<string>();

    public static void LoadFromLocalSettings(Callbacks.EmptyCallback onLoaded = null)
    {
        strings = new Dictionary<string, string>();
        TextAsset table = Resources.Load<TextAsset>(TABLE_PATH);
        if (table != null)
        {
            StringTable parsed = JsonUtility.FromJson<StringTable>(table.text);
            if (parsed != null && parsed.Strings != null)
            {
                foreach (StringEntry entry in parsed.Strings)
                {
                    strings[entry.Key] = entry.Value;
                }
            }
        }
        else
        {
            Debug.LogWarning("Localization table not found: " + TABLE_PATH);
        }

        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    public static string GetString(StringKey key)
    {
        return GetString(key.ToString());
    }

    /// <summary>
    /// The text is a format string; args fill its {0}, {1}... placeholders.
    /// </summary>
    public static string GetString(StringKey key, params object[] args)
    {
        return string.Format(GetString(key.ToString()), args);
    }

    public static string GetString(string key)
    {
        if (strings == null)
        {
            LoadFromLocalSettings();
        }

        string value;
        if (key != null && strings.TryGetValue(key, out value))
        {
            return value;
        }

        if (missingKeys.Add(key ?? string.Empty))
        {
            Debug.LogWarning("Missing localization key: " + key);
        }
        return key;
    }

    /// <summary>
    /// English text whatever the language; English is the only table, so this is GetString.
    /// </summary>
    public static string GetStringENG(string key)
    {
        return GetString(key);
    }
}
