// Stand-in for the Unity engine's JsonUtility, with its rules (the serialized fields of serializable
// types; properties and dictionaries are not written; enums as numbers; nothing is written as null),
// handing the JSON text itself on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return string.Empty;
            return Write(obj, obj.GetType()).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object target = Serializer.CreateInstance(type);
            FromJsonOverwrite(json, target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JObject data = JObject.Parse(json);
            Populate(data, objectToOverwrite);
        }

        private static JToken Write(object value, Type type)
        {
            if (type == typeof(string)) return new JValue((string)value ?? string.Empty);
            if (type.IsEnum) return new JValue(Convert.ToInt64(value));
            if (type.IsPrimitive) return new JValue(value);
            if (typeof(Object).IsAssignableFrom(type))
            {
                return new JObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 };
            }
            // Any generic type is written here as an array of its first type argument, and Read
            // reads it back the same way, while Unity treats only List<T> as an array.
            Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var array = new JArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) array.Add(Write(item, element));
                }
                return array;
            }
            var result = new JObject();
            if (value == null) value = Serializer.CreateInstance(type);
            foreach (FieldInfo f in Serializer.SerializedFields(type))
            {
                result[f.Name] = Write(f.GetValue(value), f.FieldType);
            }
            return result;
        }

        private static void Populate(JObject data, object target)
        {
            foreach (FieldInfo f in Serializer.SerializedFields(target.GetType()))
            {
                if (data.TryGetValue(f.Name, out JToken token))
                {
                    if (token.Type == JTokenType.Null) Serializer.DropPlaceholder(f.GetValue(target), f.Name);
                    f.SetValue(target, Read(token, f.FieldType, f.GetValue(target)));
                }
            }
        }

        private static object Read(JToken token, Type type, object existing)
        {
            if (token.Type == JTokenType.Null) return typeof(Object).IsAssignableFrom(type) ? null : existing;
            if (type == typeof(string)) return token.Type == JTokenType.String || token is JValue ? token.ToString() : existing;
            if (type.IsEnum) return Enum.ToObject(type, token.ToObject<long>());
            if (type.IsPrimitive) return token.ToObject(type);
            if (typeof(Object).IsAssignableFrom(type))
            {
                // A JSON string for a UnityEngine.Object field is resolved here through
                // Serializer.ViewPart. Unity's JsonUtility has no such form and reads object
                // references only from an instanceID object.
                if (token.Type == JTokenType.String) return Serializer.ViewPart(type, (string)token);
                object placeholder = Serializer.ViewPlaceholder(type, existing);
                // A view file's element may carry that instance's own fields, as its prefab would.
                if (placeholder is Component && token is JObject fields) Populate(fields, placeholder);
                return placeholder;
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = (JArray)token;
                IList list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    object item = Read(items[i], element, element.IsValueType ? Activator.CreateInstance(element) : null);
                    if (type.IsArray) list[i] = item;
                    else list.Add(item);
                }
                return list;
            }
            object target = type.IsValueType ? existing : existing ?? Serializer.CreateInstance(type);
            if (token is JObject obj)
            {
                Populate(obj, target);
            }
            return target;
        }
    }
}
