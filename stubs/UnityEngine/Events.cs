// The plain stand-in of Unity's engine (part Events): UnityEvent and UnityAction.
// Listeners added while the host builds a scene or an asset (Host.Build/Host.Asset) are persistent, as the
// editor's are: Instantiate copies them (re-bound to the copy when their target is inside the copied
// hierarchy, or, for a lambda, when the objects it captures are) and RemoveListener/RemoveAllListeners leave
// them. Listeners added at run time are not copied.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal struct Call { public Delegate d; public bool persistent; }
        [NonSerialized] internal List<Call> calls = new List<Call>();

        internal void Add(Delegate d) { if (d != null) calls.Add(new Call { d = d, persistent = Engine.buildDepth > 0 || Engine.assetDepth > 0 }); }
        internal void Remove(Delegate d) { int i = calls.FindIndex(c => !c.persistent && c.d.Equals(d)); if (i >= 0) calls.RemoveAt(i); }
        public void RemoveAllListeners() => calls.RemoveAll(c => !c.persistent);

        // The listeners to call now: those whose target is a destroyed object are left out, as Unity does.
        internal IEnumerable<T> Targets<T>() where T : Delegate
        {
            foreach (Call c in calls.ToArray())
                if (!(c.d.Target is Object o) || o) yield return (T)c.d;
        }

        // Instantiate's copy: the persistent listeners, re-pointed at the copies of the objects they target.
        internal UnityEventBase Copy(Func<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Call c in calls)
            {
                if (!c.persistent) continue;
                Delegate d = c.d;
                if (d.Target is Object t && map(t) is Object n && !ReferenceEquals(n, t))
                    d = Delegate.CreateDelegate(d.GetType(), n, d.Method);
                else if (d.Target != null && d.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
                    d = Delegate.CreateDelegate(d.GetType(), Closure(d.Target, map), d.Method);
                copy.calls.Add(new Call { d = d, persistent = true });
            }
            return copy;
        }

        // A lambda stands for a persistent call with an argument (a method of an object, given an object):
        // its captured objects are re-pointed at their copies too.
        static object Closure(object closure, Func<Object, Object> map)
        {
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(closure, null);
            foreach (FieldInfo f in closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object v = f.GetValue(closure);
                if (v is Object o) f.SetValue(copy, map(o));
                else if (v != null && v.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) f.SetValue(copy, Closure(v, map));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (var a in Targets<UnityAction>()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (var a in Targets<UnityAction<T0>>()) a(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (var a in Targets<UnityAction<T0, T1>>()) a(arg0, arg1); }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1, T2> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (var a in Targets<UnityAction<T0, T1, T2>>()) a(arg0, arg1, arg2); }
    }
}
