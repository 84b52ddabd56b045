/*
 * Wraps Unity's JsonUtility so that parse and serialize exceptions are logged and turned into
 * return values instead of being thrown.
 */
using System;
using UnityEngine;

public static class SerializationUtils
{
    public static bool TryParse<T>(string json, ref T t)
    {
        try
        {
            // On an exception, t keeps the value it had before and false is returned.
            t = JsonUtility.FromJson<T>(json);
            return true;
        }
        catch (Exception e)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not serialize json of type", typeof(T).ToString(), "error = ", e.StackTrace);
        }

        return false;
    }

    public static string TrySerialize(object obj)
    {
        try
        {
            return JsonUtility.ToJson(obj);
        }
        catch (Exception e)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "can not deserialize json of type", "error = ", e.StackTrace);
        }

        // On failure callers get an empty string, not null.
        return string.Empty;
    }
}
