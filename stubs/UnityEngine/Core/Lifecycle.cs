// Stand-in for the Unity engine's message dispatch: Awake, OnEnable, Start, OnDisable, OnDestroy and
// the other messages are found by name at any access level, up the class chain, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        internal static void Send(Component c, string message, params object[] args)
        {
            MethodInfo method = Find(c.GetType(), message);
            if (method != null) Call(c, method, args);
        }

        internal static void Call(Component c, MethodInfo method, params object[] args)
        {
            try
            {
                object result = method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    EngineLoop.StartCoroutine(mb, routine, null);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed || c is Transform) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            }
            if ((c as Behaviour)?.enabledField != false && !c.onEnabled)
            {
                c.onEnabled = true;
                Send(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines, bool destroying)
        {
            if (c.onEnabled)
            {
                c.onEnabled = false;
                Send(c, "OnDisable");
            }
            if (stopCoroutines && c is MonoBehaviour mb)
            {
                EngineLoop.StopCoroutine(mb, (object)null);
            }
            if (destroying && c.awoken)
            {
                Send(c, "OnDestroy");
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (go.isAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                Activate(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Deactivate(c, true, false);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) DeactivateTree(child.gameObject);
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (go.isAsset || now == wasActive) return;
            if (now) ActivateTree(go);
            else DeactivateTree(go);
        }
    }
}
