// Stand-in for the Unity engine's serialization rules: which fields are serialized (public or
// [SerializeField], not static, readonly or [NonSerialized], of a serializable type), copying them for
// Instantiate, and the blank placeholders that stand for what a scene or prefab would have wired.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>How deep placeholder components fill their own fields with further placeholders.</summary>
        private const int PlaceholderDepth = 4;

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static int depth;
        private static Component viewOwner;
        private static bool described;

        internal static object CreateInstance(Type type)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        internal static bool IsSerializable(Type type)
        {
            Type element = ElementType(type);
            if (element != null) return ElementType(element) == null && IsSerializable(element);
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsGenericType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.Namespace == "System") return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace == "UnityEngine";
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        /// <summary>Copies the serialized fields; references found in the map point to their copies.</summary>
        internal static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsArray)
            {
                var source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsValueType || !IsSerializable(type)) return value;
            object clone = CreateInstance(type);
            CopyFields(value, clone, map);
            return clone;
        }

        /// <summary>
        /// Gives each serialized field still empty what deserialising a scene would: lists and plain
        /// classes are never null, and engine objects get a blank placeholder (a child object carrying
        /// the component, or a blank asset).
        /// </summary>
        internal static void FillPlaceholders(Component owner)
        {
            if (depth > PlaceholderDepth) return;
            depth++;
            Component outer = viewOwner;
            try
            {
                Fill(owner, owner, 0);
                TextAsset view = Resources.Load<TextAsset>("Views/" + owner.GetType().Name);
                if (view != null)
                {
                    viewOwner = owner;
                    JsonUtility.FromJsonOverwrite(view.text, owner);
                }
            }
            finally
            {
                viewOwner = outer;
                depth--;
            }
        }

        /// <summary>
        /// A component of a prefab file gets what the file gives ("{}" = a blank placeholder); a part
        /// it does not give is the prefab's own component of that type, else empty, as the prefab wires it.
        /// </summary>
        internal static void Describe(Component owner, string json)
        {
            Component outer = viewOwner;
            described = true;
            try
            {
                Fill(owner, owner, 0);
                described = false;
                viewOwner = owner;
                JsonUtility.FromJsonOverwrite(json, owner);
            }
            finally
            {
                described = false;
                viewOwner = outer;
            }
        }

        /// <summary>
        /// What a view file's "{}" stands for in an engine-object field of the component being set
        /// up: a blank placeholder (a view file, Resources/Views/{component type}.json, holds the
        /// values that component's prefab would give it), made at any depth since the file names it;
        /// the blank already there is kept, but never the owner's own part a prefab file wires by default.
        /// </summary>
        internal static object ViewPlaceholder(Type type, object existing)
        {
            if (existing != null && !(existing is Component own && own.gameObject == viewOwner?.gameObject)) return existing;
            return viewOwner == null ? null : Placeholder(type, type.Name, viewOwner, 0, true);
        }

        /// <summary>
        /// What a string in an engine-object field of a prefab or view file names: a child of the
        /// component's object by path, else an asset under Resources by path (another prefab).
        /// </summary>
        internal static object ViewPart(Type type, string path)
        {
            Transform child = viewOwner == null ? null : viewOwner.transform.Find(path);
            if (child == null) return Resources.Load(path, type);
            return type == typeof(GameObject) ? child.gameObject : (object)child.GetComponent(type);
        }

        /// <summary>A field that a view file empties keeps no blank placeholder in the scene.</summary>
        internal static void DropPlaceholder(object value, string name)
        {
            GameObject part = value is Component component ? component.gameObject : value as GameObject;
            if (viewOwner != null && part != null && part.name == name && part.transform.parent == viewOwner.transform)
            {
                Object.DestroyImmediate(part);
            }
        }

        private static void Fill(object target, Component owner, int nesting)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsValueType) continue;
                object value = Placeholder(f.FieldType, f.Name, owner, nesting);
                if (value != null) f.SetValue(target, value);
            }
        }

        private static object Placeholder(Type type, string name, Component owner, int nesting, bool named = false)
        {
            bool deep = depth > PlaceholderDepth && !named;
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (ElementType(type) != null) return Activator.CreateInstance(type);
            if (type.IsAbstract || type.IsInterface) return null;
            if (described && typeof(Object).IsAssignableFrom(type))
            {
                return typeof(Component).IsAssignableFrom(type) ? owner.gameObject.GetComponent(type) : null;
            }
            if (typeof(GameObject) == type)
            {
                return deep ? null : Child(owner, name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (deep || type == owner.GetType()) return null;
                GameObject child = Child(owner, name);
                return typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return ScriptableObject.CreateInstance(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var asset = (Object)CreateInstance(type);
                asset.name = name;
                return asset;
            }
            if (nesting > 4) return null;
            object plain = CreateInstance(type);
            Fill(plain, owner, nesting + 1);
            return plain;
        }

        private static GameObject Child(Component owner, string name)
        {
            var child = new GameObject(name, owner.gameObject.isAsset);
            child.isPlaceholder = owner.gameObject.isPlaceholder;
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }
}
