// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour) and Instantiate, which clones a hierarchy with its serialized field values.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine;

public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

public class Object
{
    static int s_nextId;
    internal int m_id = ++s_nextId;
    internal string m_name = "";
    internal bool m_destroyed;

    public string name { get => GetName(); set => SetName(value); }
    internal virtual string GetName() => m_name;
    internal virtual void SetName(string value) => m_name = value;
    public int GetInstanceID() => m_id;

    // A destroyed object compares equal to null, as in Unity.
    static bool Alive(Object o) => o is not null && !o.m_destroyed;
    public static implicit operator bool(Object o) => Alive(o);
    public static bool operator ==(Object a, Object b) => a is null ? !Alive(b) : b is null ? !Alive(a) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
    public override int GetHashCode() => m_id;
    public override string ToString() => GetName() + " (" + GetType().FullName + ")";

    // Destroy takes effect at the end of the frame (after the delay, in scaled time).
    public static void Destroy(Object obj, float t = 0f) { if (Alive(obj)) PlayerLoop.QueueDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go is null) return;
        if (go.m_transform.m_parent is not null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        else if (!go.IsAsset) go.m_scene = PlayerLoop.DontDestroyScene;
    }

    public static Object FindObjectOfType(Type type) { var l = PlayerLoop.FindLive(type, true); return l.Count > 0 ? l[0] : null; }
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    // The array has the asked element type, so "as T[]" works as in Unity.
    public static Object[] FindObjectsOfType(Type type)
    {
        var list = PlayerLoop.FindLive(type, false);
        var arr = (Object[])Array.CreateInstance(type, list.Count);
        list.CopyTo(arr);
        return arr;
    }
    public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));

    public static Object Instantiate(Object original) => Clone(original, null, false, default, default, false);
    public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace = false) => Clone(original, parent, false, default, default, instantiateInWorldSpace);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent = null) => Clone(original, parent, true, position, rotation, false);
    public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

    // Clones the whole hierarchy first, then runs Awake/OnEnable on the clone's active components.
    static Object Clone(Object original, Transform parent, bool hasPose, Vector3 pos, Quaternion rot, bool worldStays)
    {
        if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject src = original as GameObject ?? (original as Component)?.gameObject;
        if (src is null)
        {
            // MemberwiseClone is shallow, so the copy shares reference-typed fields with its
            // original (a Material's float table, for one); Unity's Instantiate gives an
            // independent copy.
            var copy = (Object)original.MemberwiseClone();
            copy.m_id = ++s_nextId;
            copy.m_name += "(Clone)";
            return copy;
        }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        GameObject clone;
        PlayerLoop.deferDepth++;
        try
        {
            clone = CloneTree(src, map);
            clone.m_name = src.m_name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c)
                {
                    if (c is Behaviour b) ((Behaviour)pair.Value).m_enabled = b.m_enabled;
                    CopyFields(c, pair.Value, map, 0);
                }
            Transform t = clone.m_transform, st = src.m_transform;
            if (parent is not null) t.SetParentCore(parent);
            if (hasPose) { t.position = pos; t.rotation = rot; }
            else if (parent is null) { t.localPosition = st.position; t.localRotation = st.rotation; }
            else if (worldStays) { t.position = st.position; t.rotation = st.rotation; }
        }
        finally { PlayerLoop.deferDepth--; }
        PlayerLoop.SyncTree(clone);
        return map[original];
    }

    static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
    {
        var go = new GameObject(src.m_name, src.m_transform is RectTransform) { m_activeSelf = src.m_activeSelf, m_tag = src.m_tag, layer = src.layer };
        Transform st = src.m_transform, t = go.m_transform;
        map[src] = go;
        map[st] = t;
        t.m_localPosition = st.m_localPosition; t.m_localRotation = st.m_localRotation; t.m_localScale = st.m_localScale;
        foreach (var sc in src.m_components)
            if (sc != st && !sc.m_destroyed) map[sc] = go.AttachNew(sc.GetType());
        foreach (Transform child in st.m_children.ToArray())
            CloneTree(child.gameObject, map).m_transform.SetParentCore(t);
        return go;
    }

    static readonly Type[] s_stopTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };
    static readonly Dictionary<Type, List<FieldInfo>> s_fields = new();

    // Serialized fields as Unity picks them: public or [SerializeField], not static, readonly, const or
    // [NonSerialized]. Fields of the engine's own classes are all serialized unless [NonSerialized].
    static List<FieldInfo> SerializedFields(Type type)
    {
        if (s_fields.TryGetValue(type, out var list)) return list;
        list = new List<FieldInfo>();
        for (Type t = type; t != null && Array.IndexOf(s_stopTypes, t) < 0; t = t.BaseType)
        {
            bool engine = t.Assembly == typeof(Object).Assembly;
            foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    list.Add(f);
        }
        return s_fields[type] = list;
    }

    static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
    {
        foreach (var f in SerializedFields(src.GetType()))
            if (TryCopy(f.FieldType, f.GetValue(src), map, depth, out object v)) f.SetValue(dst, v);
    }

    static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
    static bool IsSerializable(Type t, bool asElement)
    {
        if (IsPlain(t) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
        if (t.IsArray) return !asElement && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), true);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !asElement && IsSerializable(t.GetGenericArguments()[0], true);
        if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
        if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || (t.Namespace ?? "").StartsWith("System")) return false;
        return (t.Attributes & TypeAttributes.Serializable) != 0;
    }

    // Copies one serialized value: Object references are remapped into the clone, arrays, lists and
    // [Serializable] plain classes are copied deeply, events keep only their persistent listeners.
    static bool TryCopy(Type type, object value, Dictionary<Object, Object> map, int depth, out object result)
    {
        result = value;
        if (IsPlain(type)) return true;
        if (!IsSerializable(type, false) || depth > 10) return false;
        switch (value)
        {
            // A null array, list or [Serializable] object field stays null in the clone here,
            // while Unity's serializer gives an empty array or list or a newly built default
            // object.
            case null: return true;
            case Object o: if (map.TryGetValue(o, out var m)) result = m; return true;
            case UnityEventBase ev: result = ev.CloneWith(x => x is Object xo && map.TryGetValue(xo, out var xm) ? xm : x); return true;
            case Array src:
                Type et = type.GetElementType();
                var arr = Array.CreateInstance(et, src.Length);
                for (int i = 0; i < src.Length; i++)
                    if (TryCopy(et, src.GetValue(i), map, depth + 1, out var e)) arr.SetValue(e, i);
                result = arr;
                return true;
            case IList srcList:
                Type lt = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in srcList) list.Add(TryCopy(lt, item, map, depth + 1, out var iv) ? iv : null);
                result = list;
                return true;
        }
        if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return true;
        object copy;
        try { copy = Activator.CreateInstance(value.GetType(), true); }
        catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType()); }
        CopyFields(value, copy, map, depth + 1);
        result = copy;
        return true;
    }
}

public sealed class GameObject : Object
{
    internal readonly List<Component> m_components = new();
    internal Transform m_transform;
    internal bool m_activeSelf = true, m_isAssetRoot, m_dying;
    internal int m_scene;
    internal string m_tag = "Untagged";
    public int layer { get; set; }

    public GameObject() : this("New Game Object", false) { }
    public GameObject(string name) : this(name, false) { }
    // With RectTransform among the types, the transform is a RectTransform.
    public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
    {
        foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }
    internal GameObject(string name, bool rect)
    {
        m_name = name ?? "";
        m_transform = rect ? new RectTransform() : new Transform();
        m_transform.m_gameObject = this;
        m_components.Add(m_transform);
        PlayerLoop.AddRoot(this, PlayerLoop.CreationScene);
    }

    public GameObject gameObject => this;
    public Transform transform => m_transform;
    public string tag { get => m_tag; set => m_tag = value; }
    public bool CompareTag(string t) => m_tag == t;
    public bool activeSelf => m_activeSelf;
    public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent is null || m_transform.m_parent.m_gameObject.activeInHierarchy);
    [Obsolete("Use activeSelf, activeInHierarchy or SetActive")] public bool active { get => activeInHierarchy; set => SetActive(value); }
    internal bool IsAsset => m_transform.root.m_gameObject.m_isAssetRoot;
    internal bool IsLive => !m_destroyed && !IsAsset;

    public void SetActive(bool value)
    {
        if (m_activeSelf == value) return;
        bool before = activeInHierarchy;
        m_activeSelf = value;
        if (before != activeInHierarchy) PlayerLoop.SyncTree(this);
    }

    // Active live objects only; "a/b" is a path (from a root if it starts with '/').
    public static GameObject Find(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        string[] parts = name.TrimStart('/').Split('/');
        foreach (var go in PlayerLoop.LiveObjects())
        {
            if (!go.activeInHierarchy || go.m_name != parts[0] || (name[0] == '/' && go.m_transform.m_parent is not null)) continue;
            Transform t = parts.Length == 1 ? go.m_transform : go.m_transform.Find(string.Join("/", parts, 1, parts.Length - 1));
            if (t is not null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
    }

    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    public static GameObject FindGameObjectWithTag(string tag)
    {
        // Any tag string is accepted here and simply matched; Unity throws for a tag that is not
        // defined in the project's tag list.
        foreach (var go in PlayerLoop.LiveObjects()) if (go.activeInHierarchy && go.m_tag == tag) return go;
        return null;
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        if (type == typeof(RectTransform)) return m_transform is RectTransform ? null : m_transform.ConvertToRect();
        if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || typeof(Transform).IsAssignableFrom(type))
        {
            Debug.LogError("AddComponent: cannot add " + type);
            return null;
        }
        foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                if (req != null && !req.IsAbstract && FindComp(req) is null) AddComponent(req);
        // DisallowMultipleComponent is not checked in this stub, so a second component of such a
        // type is added where Unity refuses it.
        Component c = AttachNew(type);
        if (c is Behaviour b) PlayerLoop.SyncBehaviour(b);
        return c;
    }
    internal Component AttachNew(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.m_gameObject = this;
        m_components.Add(c);
        return c;
    }

    internal Component FindComp(Type t) => m_components.Find(c => !c.m_destroyed && t.IsInstanceOfType(c));
    void Collect(Type t, bool inactive, bool children, bool parents, List<Component> into)
    {
        if (inactive || activeInHierarchy) into.AddRange(m_components.FindAll(c => !c.m_destroyed && t.IsInstanceOfType(c)));
        if (children) foreach (var ch in m_transform.m_children) if (inactive || ch.m_gameObject.activeInHierarchy) ch.m_gameObject.Collect(t, inactive, true, false, into);
        if (parents && m_transform.m_parent is not null) m_transform.m_parent.m_gameObject.Collect(t, inactive, false, true, into);
    }
    T[] All<T>(bool inactive, bool children, bool parents)
    {
        var l = new List<Component>();
        Collect(typeof(T), inactive, children, parents, l);
        return l.ConvertAll(c => (T)(object)c).ToArray();
    }
    static T First<T>(T[] a) => a.Length > 0 ? a[0] : default;

    public T GetComponent<T>() => (T)(object)FindComp(typeof(T));
    public Component GetComponent(Type type) => FindComp(type);
    public T[] GetComponents<T>() => All<T>(true, false, false);
    public T GetComponentInChildren<T>(bool includeInactive = false) => First(All<T>(includeInactive, true, false));
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => All<T>(includeInactive, true, false);
    public T GetComponentInParent<T>() => First(All<T>(false, false, true));
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => All<T>(includeInactive, false, true);

    // Messages are delivered by reflection to the MonoBehaviours of active objects.
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        if (!(activeInHierarchy && Deliver(methodName, value)) && options == SendMessageOptions.RequireReceiver)
            Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
    public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
    {
        if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
            Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
    }
    bool Broadcast(string methodName, object parameter)
    {
        if (!activeInHierarchy) return false;
        bool any = Deliver(methodName, parameter);
        foreach (var ch in m_transform.m_children.ToArray()) any |= ch.m_gameObject.Broadcast(methodName, parameter);
        return any;
    }
    bool Deliver(string methodName, object value)
    {
        bool any = false;
        foreach (var c in m_components.ToArray())
        {
            MethodInfo m = c is MonoBehaviour && !c.m_destroyed ? PlayerLoop.FindMessage(c.GetType(), methodName, value) : null;
            if (m == null) continue;
            any = true;
            PlayerLoop.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
        }
        return any;
    }
}

public class Component : Object
{
    internal GameObject m_gameObject;
    internal bool m_awoken, m_enabledState, m_started;
    public GameObject gameObject => m_gameObject;
    public Transform transform => m_gameObject?.m_transform;
    internal override string GetName() => m_gameObject is not null ? m_gameObject.m_name : m_name;
    internal override void SetName(string value) { if (m_gameObject is not null) m_gameObject.m_name = value; else m_name = value; }
    public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
    public bool CompareTag(string t) => m_gameObject.CompareTag(t);
    public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => m_gameObject.GetComponent(type);
    public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_gameObject.GetComponentsInParent<T>(includeInactive);
    public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.SendMessage(methodName, value, options);
    public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_gameObject.BroadcastMessage(methodName, parameter, options);
    public void SendMessage(string methodName, SendMessageOptions options) => m_gameObject.SendMessage(methodName, null, options);
    public void BroadcastMessage(string methodName, SendMessageOptions options) => m_gameObject.BroadcastMessage(methodName, null, options);
}

public class Behaviour : Component
{
    internal bool m_enabled = true;
    public bool enabled { get => m_enabled; set { if (m_enabled != value) { m_enabled = value; PlayerLoop.SyncBehaviour(this); } } }
    public bool isActiveAndEnabled => m_enabledState;
}

public class MonoBehaviour : Behaviour
{
    internal readonly List<Coroutine> m_coroutines = new();

    // Runs at once up to the first yield, as in Unity.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (m_destroyed || !m_gameObject.activeInHierarchy || m_gameObject.IsAsset)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return null;
        }
        return PlayerLoop.StartCoroutine(this, routine);
    }
    public Coroutine StartCoroutine(string methodName, object value = null)
    {
        MethodInfo m = PlayerLoop.FindMessage(GetType(), methodName, value);
        if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
        Coroutine co = PlayerLoop.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { value }) is IEnumerator e ? StartCoroutine(e) : null;
        if (co != null) co.m_methodName = methodName;
        return co;
    }
    public void StopCoroutine(IEnumerator routine) { foreach (var co in m_coroutines.ToArray()) if (co.m_root == routine) PlayerLoop.Finish(co); }
    public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_owner == this) PlayerLoop.Finish(routine); }
    // Stops only the coroutines started by that name, as in Unity.
    public void StopCoroutine(string methodName) { foreach (var co in m_coroutines.ToArray()) if (co.m_methodName == methodName) PlayerLoop.Finish(co); }
    public void StopAllCoroutines() { foreach (var co in m_coroutines.ToArray()) PlayerLoop.Finish(co); }

    public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1f);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
    public void CancelInvoke(string methodName = null) => PlayerLoop.invokes.RemoveAll(i => i.owner == this && (methodName == null || i.method == methodName));
    public bool IsInvoking(string methodName = null) => PlayerLoop.invokes.Exists(i => i.owner == this && (methodName == null || i.method == methodName));
}
