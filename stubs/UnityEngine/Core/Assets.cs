// Stand-in for the Unity engine's assets and Resources. Art is not shipped: a sprite, texture,
// material, clip or prefab asked of Resources is a blank placeholder named after its path (a prefab
// placeholder carries the component named as it and any concrete component it is asked for); a
// prefab file (JSON) there gives a prefab's parts instead. TextAsset gives the text of a file in
// the shipped Resources folder; a ScriptableObject is read from JSON there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            // Unlike Unity, which calls Awake and OnEnable on the new instance, this stub only
            // constructs it, non-public constructors included.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = string.Empty;
            return so;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }

        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class Texture : Object
    {
        public int width { get; set; } = 4;

        public int height { get; set; } = 4;

        public FilterMode filterMode { get; set; }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        DXT1 = 10
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        private Texture2D() : this(4, 4)
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D(4, 4);

        public Rect rect => new Rect(0, 0, texture.width, texture.height);

        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(texture.width / pixelsPerUnit, texture.height / pixelsPerUnit, 0));

        public float pixelsPerUnit => 100f;

        /// <summary>
        /// The rect and pivot are ignored: the sprite always spans the whole texture, unlike Unity,
        /// where the sprite takes the given rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Shader : Object
    {
        private static readonly List<string> properties = new List<string>();

        /// <summary>
        /// Unity returns null for an unknown shader name; here every name gives a new shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }

        /// <summary>
        /// Unity's copy keeps every property, but here mainTexture and color are not copied: they
        /// sit outside values, so the copy starts with no texture and white.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<int, object> pair in source.values) values[pair.Key] = pair.Value;
        }

        private Material() : this((Shader)null)
        {
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public Color color { get; set; } = Color.white;

        public void SetFloat(string name, float value) => values[Shader.PropertyToID(name)] = value;

        public void SetFloat(int id, float value) => values[id] = value;

        public float GetFloat(int id) => values.TryGetValue(id, out object v) ? (float)v : 0f;

        public void SetColor(int id, Color value) => values[id] = value;

        public void SetVector(int id, Vector4 value) => values[id] = value;

        public Vector4 GetVector(int id) => values.TryGetValue(id, out object v) ? (Vector4)v : Vector4.zero;

        public void SetTexture(int id, Texture value) => values[id] = value;

        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;

        public Texture GetTexture(int id) => values.TryGetValue(id, out object v) ? (Texture)v : null;
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public Texture GetTexture(string name) => values.TryGetValue(Shader.PropertyToID(name), out object v) ? (Texture)v : null;

        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
    }

    public class Mesh : Object
    {
        public void Clear(bool keepVertexLayout)
        {
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Fixed at one second for every clip, unlike Unity, which gives the clip's real duration.
        /// </summary>
        public float length => 1f;
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".csv", ".xml" };

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object cached)) return cached;
            Object asset = Read(path, type);
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                loaded[key] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Does nothing, unlike Unity, which frees assets nothing references; every loaded asset
        /// stays cached in loaded.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        private static Object Read(string path, Type type)
        {
            string file = TextExtensions.Select(e => Path.Combine(Application.dataPath, "Resources", path + e)).FirstOrDefault(File.Exists);
            // Object is assignable from TextAsset, so an untyped Load takes this branch and finds
            // only a text file, else null. Unity returns whatever asset lies at the path.
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                return file == null ? null : new TextAsset(File.ReadAllText(file));
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), so);
                return so;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string name = Path.GetFileName(path);
                GameObject prefab = file == null ? Blank(name) : Prefab(name, JObject.Parse(File.ReadAllText(file)));
                return type == typeof(GameObject) ? (Object)prefab : prefab.GetComponent(type);
            }
            return type.IsAbstract ? null : (Object)Serializer.CreateInstance(type);
        }

        /// <summary>
        /// A blank prefab carries the component named as the prefab, where there is one (a boss
        /// "GuardBoss" carries GuardBoss).
        /// </summary>
        private static GameObject Blank(string name)
        {
            var prefab = new GameObject(name, true) { isPlaceholder = true };
            Type named = ComponentType(name);
            if (named != null) prefab.AddComponent(named);
            return prefab;
        }

        /// <summary>
        /// A prefab file gives the prefab's parts, and it carries nothing else: {"tag", "x", "y",
        /// "components": {"Full.TypeName": {fields}}, "children": [{"name", and the same}]}, the
        /// rect's anchors and pivot as "UnityEngine.RectTransform" fields (m_AnchorMin, m_Pivot…); a string
        /// in an engine-object field names the part wired there: a child by path, else an asset.
        /// </summary>
        private static GameObject Prefab(string name, JObject data)
        {
            var prefab = new GameObject(name, true) { tag = (string)data["tag"] ?? "Untagged" };
            prefab.transform.localPosition = new Vector3((float?)data["x"] ?? 0f, (float?)data["y"] ?? 0f);
            List<JProperty> parts = (data["components"] as JObject)?.Properties().ToList() ?? new List<JProperty>();
            JProperty rect = parts.Find(p => p.Name == typeof(RectTransform).FullName);
            if (rect != null)
            {
                JsonUtility.FromJsonOverwrite(rect.Value.ToString(), prefab.transform);
                parts.Remove(rect);
            }
            foreach (JProperty part in parts)
            {
                var component = (Component)Serializer.CreateInstance(ComponentType(part.Name));
                component.Attach(prefab);
                prefab.components.Add(component);
            }
            foreach (JObject child in (data["children"] as JArray)?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                Prefab((string)child["name"], child).transform.SetParent(prefab.transform, false);
            }
            for (int i = 0; i < parts.Count; i++)
            {
                Serializer.Describe(prefab.components[i + 1], parts[i].Value.ToString());
            }
            return prefab;
        }

        private static Type ComponentType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }
    }
}
