using System.Text;
using UnityEngine;

/// <summary>
/// The game's log: joins the parts into one line and hands it to the engine console. Declared in
/// the global namespace so it wins over UnityEngine.Logger in files that import UnityEngine.
/// </summary>
public static class Logger
{
    /// <summary>
    /// The category, when not None, prefixes the line, e.g. "[Playfab] character added X".
    /// </summary>
    public static void Log(LogMode _mode, LoggerLogType _type, params object[] _parts)
    {
        string message = Join(_type, _parts);
        switch (_mode)
        {
            case LogMode.Error:
                Debug.LogError(message);
                break;
            case LogMode.Warning:
                Debug.LogWarning(message);
                break;
            default:
                Debug.Log(message);
                break;
        }
    }

    public static void Log(params object[] _parts)
    {
        Log(LogMode.Normal, LoggerLogType.None, _parts);
    }

    public static void LogError(params object[] _parts)
    {
        Log(LogMode.Error, LoggerLogType.None, _parts);
    }

    public static void LogWarning(params object[] _parts)
    {
        Log(LogMode.Warning, LoggerLogType.None, _parts);
    }

    /// <summary>
    /// Parts are written back to back; a null part prints as "null".
    /// </summary>
    private static string Join(LoggerLogType _type, object[] _parts)
    {
        StringBuilder builder = new StringBuilder();
        if (_type != LoggerLogType.None)
        {
            builder.Append('[').Append(_type).Append("] ");
        }
        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                builder.Append(_parts[i] == null ? "null" : _parts[i].ToString());
            }
        }
        return builder.ToString();
    }
}
