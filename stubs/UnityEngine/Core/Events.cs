// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityAction with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        /// <summary>Calls set in a prefab as in the inspector (target, method name); a clone keeps them, retargeted.</summary>
        internal readonly List<(Object target, string method)> Persistent = new List<(Object, string)>();

        /// <summary>Stand-in only: wires a call as the inspector does (a parameterless method of target).</summary>
        public void AddPersistentListener(Object target, string methodName) => Persistent.Add((target, methodName));

        public int GetPersistentEventCount() => Persistent.Count;
        public abstract void RemoveAllListeners();

        protected void InvokePersistent()
        {
            foreach (var (target, method) in Persistent.ToArray())
            {
                if (target) target.GetType().GetMethod(method, Type.EmptyTypes)?.Invoke(target, null);
            }
        }
    }

    // Listener list copied before each call, so a listener may add or remove listeners.
    [Serializable]
    public abstract class UnityEventBase<TAction> : UnityEventBase where TAction : Delegate
    {
        private readonly List<TAction> _listeners = new List<TAction>();

        public void AddListener(TAction call) => _listeners.Add(call);
        public void RemoveListener(TAction call) => _listeners.Remove(call);
        public override void RemoveAllListeners() => _listeners.Clear();
        protected TAction[] Listeners => _listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { InvokePersistent(); foreach (var l in Listeners) l(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (var l in Listeners) l(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>>
    {
        public void Invoke(T0 arg0, T1 arg1) { foreach (var l in Listeners) l(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase<UnityAction<T0, T1, T2>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var l in Listeners) l(arg0, arg1, arg2); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2, T3> : UnityEventBase<UnityAction<T0, T1, T2, T3>>
    {
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { foreach (var l in Listeners) l(arg0, arg1, arg2, arg3); }
    }
}
