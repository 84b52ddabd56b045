// Stand-in for the Unity engine's UnityEngine.Events: UnityEvent and UnityEvent<T0> keep the listeners
// added at run time (not copied by Instantiate) and call them in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> calls;

        protected List<Delegate> Calls => calls ?? (calls = new List<Delegate>());

        protected void Add(Delegate call) => Calls.Add(call);

        protected void Remove(Delegate call) => Calls.RemoveAll(c => c.Equals(call));

        public void RemoveAllListeners() => Calls.Clear();

        /// <summary>A snapshot, so listeners may add or remove listeners while being called.</summary>
        protected Delegate[] Snapshot() => Calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);

        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);

        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
