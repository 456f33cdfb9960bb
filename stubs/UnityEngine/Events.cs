// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent). Listeners added with
// AddPersistentListener play the part of those set in the editor: they survive Instantiate (retargeted
// into the clone when bound to an object of it) and RemoveAllListeners. They are called first.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events;

public delegate void UnityAction();
public delegate void UnityAction<T0>(T0 arg0);
public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

[Serializable]
public abstract class UnityEventBase
{
    [NonSerialized] readonly List<Delegate> m_persistent = new(), m_runtime = new();
    protected void Add(Delegate d, bool persistent) { if (d != null) (persistent ? m_persistent : m_runtime).Add(d); }
    protected void Remove(Delegate d) => m_runtime.Remove(d);
    public void RemoveAllListeners() => m_runtime.Clear();
    protected List<Delegate> Calls() { var l = new List<Delegate>(m_persistent); l.AddRange(m_runtime); return l; }

    internal UnityEventBase CloneWith(Func<object, object> remap)
    {
        var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
        foreach (var d in m_persistent)
        {
            object mapped = d.Target == null ? null : remap(d.Target);
            e.m_persistent.Add(mapped != null && !ReferenceEquals(mapped, d.Target) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d);
        }
        return e;
    }
}

[Serializable]
public class UnityEvent : UnityEventBase
{
    public void AddListener(UnityAction call) => Add(call, false);
    public void AddPersistentListener(UnityAction call) => Add(call, true);
    public void RemoveListener(UnityAction call) => Remove(call);
    public void Invoke() { foreach (UnityAction d in Calls()) d(); }
}

[Serializable]
public class UnityEvent<T0> : UnityEventBase
{
    public void AddListener(UnityAction<T0> call) => Add(call, false);
    public void AddPersistentListener(UnityAction<T0> call) => Add(call, true);
    public void RemoveListener(UnityAction<T0> call) => Remove(call);
    public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Calls()) d(arg0); }
}
