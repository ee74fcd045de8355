// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvents whose listeners are really called.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Runtime listeners only: they are not copied by Instantiate, as in Unity.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();
        protected List<Delegate> Listeners { get { return listeners ?? (listeners = new List<Delegate>()); } }
        public void RemoveAllListeners() { Listeners.Clear(); }
        /// <summary>
        /// This always returns 0 because the stub has no listeners set in the Inspector; Unity
        /// counts those persistent listeners.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        protected void InvokeAll(params object[] args)
        {
            foreach (var d in Listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { Listeners.Remove(call); }
        public void Invoke() { InvokeAll(); }
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0) { InvokeAll(arg0); }
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokeAll(arg0, arg1); }
    }
    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokeAll(arg0, arg1, arg2); }
    }
}
