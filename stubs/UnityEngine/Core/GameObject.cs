// Stand-in for the Unity engine's GameObject: components, activation (Awake on first activation,
// OnEnable/OnDisable down the tree), component lookups by class or interface, hierarchy cloning for
// Instantiate, and the blank placeholder that stands for a prefab that is not there.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool isPlaceholder;
        private bool activeSelfField = true;
        private SceneData sceneField;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            sceneField = asset ? null : SceneManager.ActiveSceneData;
            // Every object gets a RectTransform, where Unity gives a plain Transform to objects
            // that are not UI elements.
            var t = new RectTransform();
            t.Attach(this);
            components.Add(t);
            if (!asset)
            {
                All.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy => !destroyed && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject.sceneField); }
            internal set { sceneField = value.data; }
        }

        internal SceneData sceneData
        {
            get { return transform.root.gameObject.sceneField; }
            set { sceneField = value; }
        }

        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (value == activeSelfField) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            Lifecycle.HierarchyActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            }
            var component = (Component)Serializer.CreateInstance(type);
            component.Attach(this);
            components.Add(component);
            Serializer.FillPlaceholders(component);
            if (!isAsset && activeInHierarchy)
            {
                Lifecycle.Activate(component);
            }
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component found = components.FirstOrDefault(c => type.IsInstanceOfType(c));
            if (found == null && isPlaceholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                // A blank prefab carries whatever concrete component it is asked for, as the real one would.
                found = AddComponent(type);
            }
            return found;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T own = GetComponent<T>();
            if (own != null && (includeInactive || activeInHierarchy)) return own;
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(this, includeInactive, result);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.components.OfType<T>());
            foreach (Transform child in go.transform.children.ToArray())
            {
                CollectInChildren(child.gameObject, includeInactive, result);
            }
        }

        /// <summary>
        /// Searches inactive objects as well, where Unity's overload without includeInactive skips
        /// them.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    result.AddRange(t.gameObject.components.OfType<T>());
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Matches the name alone, where Unity also accepts a path with slashes and finds children
        /// by it.
        /// </summary>
        public static GameObject Find(string name) => All.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component component in components.ToArray())
            {
                Lifecycle.Deactivate(component, true, true);
            }
            // Marked first, so leaving an inactive parent does not wake the object on its way out.
            destroyed = true;
            transform.SetParent(null, false);
            foreach (Component component in components)
            {
                component.destroyed = true;
            }
            base.DestroyNow();
            All.Remove(this);
        }

        internal GameObject CloneHierarchy(Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = CopyTree(this, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    Serializer.CopyFields(source, pair.Value, map);
                }
            }
            clone.name = name + "(Clone)";
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
            }
            if (position.HasValue)
            {
                clone.transform.position = position.Value;
                clone.transform.rotation = rotation.Value;
            }
            Lifecycle.ActivateTree(clone);
            return clone;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.activeSelfField = source.activeSelfField;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isPlaceholder = source.isPlaceholder;
            map[source] = copy;
            ((RectTransform)copy.transform).CopyLocal((RectTransform)source.transform);
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                var c = (Component)Serializer.CreateInstance(component.GetType());
                c.Attach(copy);
                copy.components.Add(c);
                map[component] = c;
                if (component is Behaviour b)
                {
                    ((Behaviour)c).enabledField = b.enabledField;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }
}
