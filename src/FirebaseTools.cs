/*
 * Converts a key/value pair into a Firebase Analytics Parameter, choosing long, double or string
 * form from the value's runtime type.
 */
using System.Collections.Generic;
using Firebase.Analytics;

public static class FirebaseTools
{
    public static Parameter ParameterFromPair(KeyValuePair<string, object> pair)
    {
        object value = pair.Value;
        string key = pair.Key;

        if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
        {
            return new Parameter(key, System.Convert.ToInt64(value));
        }
        if (value is float || value is double)
        {
            return new Parameter(key, System.Convert.ToDouble(value));
        }
        // ulong, decimal, bool and other types fall through to here and become strings; null
        // becomes the literal text "Null".
        return new Parameter(key, value != null ? value.ToString() : "Null");
    }
}
