// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the component side of the
// object model, coroutines and Invoke.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject owner;
        internal bool awoken;
        internal bool onEnabled;
        internal bool started;

        internal void Attach(GameObject go)
        {
            owner = go;
            name = go.name;
        }

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public bool CompareTag(string tag) => owner.CompareTag(tag);

        public T GetComponent<T>() => owner.GetComponent<T>();

        public Component GetComponent(Type type) => owner.GetComponent(type);

        public T[] GetComponents<T>() => owner.GetComponents<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public T[] GetComponentsInParent<T>() => owner.GetComponentsInParent<T>();

        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying the Transform here destroys the whole GameObject, whereas Unity refuses
            // to destroy a Transform component and logs an error.
            if (this is Transform)
            {
                owner.DestroyNow();
                return;
            }
            Lifecycle.Deactivate(this, true, true);
            owner.components.Remove(this);
            base.DestroyNow();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject.activeInHierarchy && !gameObject.isAsset)
                {
                    if (value) Lifecycle.Activate(this);
                    else Lifecycle.Deactivate(this, false, false);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return EngineLoop.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutine(this, routine);

        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutine(this, routine);

        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutine(this, methodName);

        public void StopAllCoroutines() => EngineLoop.StopCoroutine(this, (object)null);

        public void Invoke(string methodName, float time)
        {
            MethodInfo method = Lifecycle.Find(GetType(), methodName);
            EngineLoop.After(time, () =>
            {
                if (this) Lifecycle.Call(this, method);
            }, this, methodName);
        }

        public void CancelInvoke() => EngineLoop.CancelTimers(this, null);

        public void CancelInvoke(string methodName) => EngineLoop.CancelTimers(this, methodName);

        public bool IsInvoking(string methodName) => EngineLoop.HasTimer(this, methodName);
    }
}
