// Stand-in for the Unity engine: the player loop (frames, lifecycle messages, coroutines, Invoke,
// delayed Destroy, scene loading), the simulated clock (Time), yield instructions and Resources.
// The host (example program, tests) drives it through the public members of PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class PlayerLoop
{
    /// <summary>Unscaled length of one frame, in seconds.</summary>
    public static float frameStep = 0.02f;

    /// <summary>Destroys every object (scene, DontDestroyOnLoad and asset), clears input, pending loads,
    /// coroutines and invokes, sets the clock to 0 and timeScale to 1, reseeds Random. Registered scenes
    /// and resources stay registered.</summary>
    public static void Reset()
    {
        pendingLoads.Clear();
        foreach (var go in roots.ToArray()) DestroyNow(go);
        foreach (var go in assetRoots.ToArray()) DestroyNow(go);
        roots.Clear(); assetRoots.Clear(); enabledList.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
        Physics.pairs.Clear(); keysPending.Clear(); keysDown.Clear(); keysUp.Clear(); scenes.Clear();
        scenes[1] = new SceneInfo { name = "", buildIndex = -1 };
        scenes[DontDestroyScene] = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1 };
        activeScene = 1; nextScene = 2; buildingScene = 0; deferDepth = 0; fixedAccum = 0;
        Time.Reset();
        Random.InitState(Random.DefaultSeed);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.targetFrameRate = -1;
        Screen.SetResolution(1920, 1080, true);
        QualitySettings.SetQualityLevel(5);
        AudioListener.volume = 1f;
    }

    /// <summary>Runs one frame: pending scene load, Start, FixedUpdate steps (and trigger messages),
    /// Update, coroutines, Invokes, NavMeshAgents, LateUpdate, camera callbacks, end-of-frame coroutines,
    /// pending Destroys.</summary>
    public static void Frame()
    {
        // Every frame advances by the fixed frameStep; Unity measures deltaTime from the real time
        // that has passed.
        Time.BeginFrame((double)(decimal)frameStep);
        keysUp.Clear(); keysUp.UnionWith(keysDown); keysUp.ExceptWith(keysPending);
        keysDown.Clear(); keysDown.UnionWith(keysPending); keysPending.Clear();
        foreach (var p in pendingLoads.ToArray())
            if (p.op == null || p.op.allowSceneActivation) { pendingLoads.Remove(p); Load(p); }
            else p.op.m_progress = 0.9f;
        RunStarts();
        fixedAccum += Time.deltaTime;
        for (int i = 0; fixedAccum + 1e-6 >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; i++)
        {
            if (i * Time.fixedDeltaTime >= Time.maximumDeltaTime) { fixedAccum = 0; break; }
            fixedAccum -= Time.fixedDeltaTime;
            Time.inFixedStep = true;
            Time.fixedTime += Time.fixedDeltaTime;
            try { CallAll(m => m.FixedUpdate); Physics.DetectTriggers(); }
            finally { Time.inFixedStep = false; }
        }
        RunStarts();
        CallAll(m => m.Update);
        ResumeAll(co => co.m_wait switch
        {
            Coroutine.Wait.Frame => Time.frameCount > co.m_frame,
            Coroutine.Wait.Seconds => Time.frameCount > co.m_frame && Time.Now + 1e-6 >= co.m_until,
            Coroutine.Wait.Async => co.m_op.isDone,
            Coroutine.Wait.Coroutine => co.m_waitFor.m_done,
            _ => false,
        });
        foreach (var inv in invokes.ToArray())
        {
            if (!invokes.Contains(inv) || Time.Now + 1e-6 < inv.due) continue;
            if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
            MethodInfo m = FindMessage(inv.owner.GetType(), inv.method, null);
            if (m == null || m.GetParameters().Length != 0) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
            else Call(inv.owner, m);
        }
        foreach (var b in enabledList.ToArray()) if (b is AI.NavMeshAgent agent && agent.m_enabledState) agent.Step(Time.deltaTime);
        CallAll(m => m.LateUpdate);
        foreach (var b in enabledList.ToArray()) if (b is Camera cam && cam.m_enabledState) Camera.Render(cam);
        ResumeAll(co => co.m_wait == Coroutine.Wait.EndOfFrame);
        for (int guard = 0; guard < 10 && destroyQueue.Exists(Due); guard++)
        {
            var due = destroyQueue.FindAll(Due);
            destroyQueue.RemoveAll(Due);
            foreach (var p in due) DestroyNow(p.Key);
        }
    }

    /// <summary>Runs frames until that much unscaled time has passed (so it works while timeScale is 0).</summary>
    public static void Run(float seconds)
    {
        for (int n = (int)Math.Ceiling((double)(decimal)seconds / (double)(decimal)frameStep - 1e-6); n > 0; n--) Frame();
    }

    /// <summary>Registers a scene builder: it creates the scene's objects in code. Lifecycle calls are
    /// deferred while it runs, then Awake/OnEnable run on the new scene's active objects.</summary>
    public static void RegisterScene(string name, int buildIndex, Action build)
    {
        registered.RemoveAll(r => string.Equals(r.name, name, StringComparison.OrdinalIgnoreCase));
        registered.Add(new Registration { name = name, buildIndex = buildIndex, build = build });
    }

    /// <summary>Makes obj the answer of Resources.Load(path) (paths are case-insensitive).</summary>
    public static void RegisterResource(string path, Object obj) => resources[path] = obj;

    /// <summary>The key is down during the next frame run: GetKeyDown and GetKey answer true then.</summary>
    public static void PressKey(KeyCode key) => keysPending.Add(key);

    /// <summary>The first live object of that name, active or not (for the host's commands).</summary>
    public static GameObject FindObject(string name)
    {
        foreach (var go in LiveObjects()) if (go.name == name) return go;
        return null;
    }

    /// <summary>Creates an asset (a prefab): in no scene, no lifecycle calls, not found by Find or
    /// FindObjectOfType. Objects parented under it are assets too; Instantiate gives live copies.</summary>
    public static GameObject CreateAsset(string name)
    {
        var go = new GameObject(name);
        RemoveRoot(go);
        go.m_isAssetRoot = true;
        assetRoots.Add(go);
        return go;
    }

    class Registration { public string name; public int buildIndex; public Action build; }
    internal class SceneInfo { public string name; public int buildIndex; }
    class PendingLoad { public Registration reg; public LoadSceneMode mode; public AsyncOperation op; }
    internal class InvokeEntry { public MonoBehaviour owner; public string method; public double due; public float rate; }
    internal class Messages { public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, TriggerEnter, TriggerStay, TriggerExit; }

    internal const int DontDestroyScene = -1;
    internal static int deferDepth, activeScene = 1, buildingScene, nextScene = 2;
    static double fixedAccum;
    internal static readonly Dictionary<int, SceneInfo> scenes = new();
    static readonly List<Registration> registered = new();
    static readonly List<PendingLoad> pendingLoads = new();
    static readonly Dictionary<string, Object> resources = new(StringComparer.OrdinalIgnoreCase);
    static readonly List<GameObject> roots = new(), assetRoots = new();
    internal static readonly List<Behaviour> enabledList = new();
    static readonly List<Behaviour> startQueue = new();
    static readonly List<Coroutine> coroutines = new();
    internal static readonly List<InvokeEntry> invokes = new();
    static readonly List<KeyValuePair<Object, double>> destroyQueue = new();
    internal static readonly HashSet<KeyCode> keysPending = new(), keysDown = new(), keysUp = new();
    static readonly Dictionary<Type, Messages> messageCache = new();
    static readonly Dictionary<(Type, string, Type), MethodInfo> methodCache = new();

    static PlayerLoop() => Reset();
    internal static int CreationScene => buildingScene != 0 ? buildingScene : activeScene;
    static bool Due(KeyValuePair<Object, double> p) => p.Value <= Time.Now + 1e-6;

    internal static void AddRoot(GameObject go, int scene)
    {
        if (go.m_isAssetRoot) { assetRoots.Add(go); return; }
        go.m_scene = scene;
        roots.Add(go);
    }
    internal static void RemoveRoot(GameObject go) { if (!roots.Remove(go)) assetRoots.Remove(go); }
    internal static List<GameObject> RootSiblings(GameObject go) => (go.m_isAssetRoot ? assetRoots : roots).FindAll(r => r.m_scene == go.m_scene);
    internal static void MoveRoot(GameObject go, int index)
    {
        var list = go.m_isAssetRoot ? assetRoots : roots;
        list.Remove(go);
        var sib = RootSiblings(go);
        list.Insert(index < sib.Count ? list.IndexOf(sib[Math.Max(index, 0)]) : sib.Count > 0 ? list.IndexOf(sib[^1]) + 1 : list.Count, go);
    }

    // Every live object: roots in order, each followed by its descendants.
    internal static IEnumerable<GameObject> LiveObjects()
    {
        foreach (var r in roots.ToArray()) foreach (var go in Walk(r)) yield return go;
    }
    static IEnumerable<GameObject> Walk(GameObject go)
    {
        if (go.m_destroyed) yield break;
        yield return go;
        foreach (var c in go.m_transform.m_children.ToArray()) foreach (var g in Walk(c.m_gameObject)) yield return g;
    }
    internal static List<Object> FindLive(Type type, bool firstOnly)
    {
        var list = new List<Object>();
        foreach (var go in LiveObjects())
        {
            if (!go.activeInHierarchy) continue;
            if (type.IsInstanceOfType(go)) list.Add(go);
            list.AddRange(go.m_components.FindAll(c => !c.m_destroyed && type.IsInstanceOfType(c)));
            if (firstOnly && list.Count > 0) break;
        }
        return list;
    }
    internal static Object LoadResource(string path) => resources.TryGetValue(path, out var o) && o ? o : null;

    // Message methods of any access level, looked up through the class chain.
    internal static Messages MessagesOf(Type t)
    {
        if (messageCache.TryGetValue(t, out var m)) return m;
        MethodInfo F(string name, params Type[] args)
        {
            for (Type c = t; c != null && c != typeof(MonoBehaviour) && c != typeof(object); c = c.BaseType)
                if (c.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null) is MethodInfo mi) return mi;
            return null;
        }
        return messageCache[t] = new Messages
        {
            Awake = F("Awake"), OnEnable = F("OnEnable"), Start = F("Start"), Update = F("Update"), LateUpdate = F("LateUpdate"),
            FixedUpdate = F("FixedUpdate"), OnDisable = F("OnDisable"), OnDestroy = F("OnDestroy"),
            TriggerEnter = F("OnTriggerEnter", typeof(Collider)), TriggerStay = F("OnTriggerStay", typeof(Collider)), TriggerExit = F("OnTriggerExit", typeof(Collider)),
        };
    }
    // A method with no parameter or one parameter that accepts value (SendMessage, Invoke, StartCoroutine(string)).
    internal static MethodInfo FindMessage(Type type, string name, object value)
    {
        var key = (type, name, value?.GetType());
        if (methodCache.TryGetValue(key, out var found)) return found;
        MethodInfo none = null, one = null;
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != name) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) none ??= m;
                else if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one ??= m;
            }
        return methodCache[key] = value != null ? one ?? none : none ?? one;
    }
    // Exceptions are logged and the loop goes on, as in Unity.
    internal static object Call(object target, MethodInfo m, object[] args = null)
    {
        try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
        catch (Exception e) { Debug.LogException(e); return null; }
    }
    static void Send(Behaviour b, Func<Messages, MethodInfo> pick) { if (pick(MessagesOf(b.GetType())) is MethodInfo m) Call(b, m); }

    internal static void SyncTree(GameObject go)
    {
        if (deferDepth > 0) return;
        foreach (var c in go.m_components.ToArray()) if (c is Behaviour b && !b.m_destroyed && b.m_gameObject == go) SyncBehaviour(b);
        foreach (var ch in go.m_transform.m_children.ToArray()) if (ch.m_parent == go.m_transform) SyncTree(ch.m_gameObject);
    }

    // Awake when first active in a live hierarchy; OnEnable/OnDisable when "enabled and active" changes.
    internal static void SyncBehaviour(Behaviour b)
    {
        if (deferDepth > 0) return;
        if (!Active(b))
        {
            if (b.m_enabledState) { b.m_enabledState = false; enabledList.Remove(b); Send(b, m => m.OnDisable); }
            if (b is MonoBehaviour mb && (b.m_destroyed || !b.m_gameObject.activeInHierarchy)) StopCoroutines(mb);
            return;
        }
        if (!b.m_awoken)
        {
            b.m_awoken = true;
            Send(b, m => m.Awake);
            if (!Active(b)) return;
        }
        if (b.m_enabled != b.m_enabledState)
        {
            b.m_enabledState = b.m_enabled;
            if (b.m_enabled) { enabledList.Add(b); if (!b.m_started) startQueue.Add(b); Send(b, m => m.OnEnable); }
            else { enabledList.Remove(b); Send(b, m => m.OnDisable); }
        }
    }
    static bool Active(Behaviour b) => !b.m_destroyed && b.m_gameObject is GameObject go && !go.m_dying && go.IsLive && go.activeInHierarchy;

    // Start runs before a behaviour's first Update; a Start that returns IEnumerator runs as a coroutine.
    static void RunStarts()
    {
        for (int guard = 0; startQueue.Count > 0 && guard < 100; guard++)
        {
            var batch = startQueue.ToArray();
            startQueue.Clear();
            foreach (var b in batch)
            {
                if (b.m_started || !b.m_enabledState) continue;
                b.m_started = true;
                if (MessagesOf(b.GetType()).Start is MethodInfo m && Call(b, m) is IEnumerator e && b is MonoBehaviour mb && mb.m_gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
        }
    }

    static void CallAll(Func<Messages, MethodInfo> pick)
    {
        foreach (var b in enabledList.ToArray())
            if (b.m_enabledState && b.m_started && pick(MessagesOf(b.GetType())) is MethodInfo m) Call(b, m);
    }

    internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.Now + delay));

    internal static void DestroyNow(Object o)
    {
        if (o is null || o.m_destroyed) return;
        if (o is GameObject go) DestroyGameObject(go);
        else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
        else if (o is Component c)
        {
            if (c is Behaviour b)
            {
                if (b.m_enabledState) { b.m_enabledState = false; enabledList.Remove(b); Send(b, m => m.OnDisable); }
                if (b.m_awoken) Send(b, m => m.OnDestroy);
            }
            Forget(c);
            c.m_gameObject?.m_components.Remove(c);
        }
        else o.m_destroyed = true;
    }

    // OnDisable on every enabled behaviour of the subtree, then OnDestroy on every awoken one.
    static void DestroyGameObject(GameObject go)
    {
        if (go.m_dying) return;
        var all = new List<GameObject>();
        foreach (var g in Walk(go)) if (!g.m_dying) { g.m_dying = true; all.Add(g); }
        foreach (var g in all)
            foreach (var c in g.m_components.ToArray())
                if (c is Behaviour b && b.m_enabledState) { b.m_enabledState = false; enabledList.Remove(b); Send(b, m => m.OnDisable); }
        foreach (var g in all)
            foreach (var c in g.m_components.ToArray())
                if (c is Behaviour b && b.m_awoken && !b.m_destroyed) Send(b, m => m.OnDestroy);
        Transform t = go.m_transform;
        if (t.m_parent is not null) t.m_parent.m_children.Remove(t); else RemoveRoot(go);
        foreach (var g in all) { g.m_components.ForEach(Forget); g.m_destroyed = true; }
    }

    static void Forget(Component c)
    {
        c.m_destroyed = true;
        if (c is Behaviour b) { b.m_enabledState = false; enabledList.Remove(b); startQueue.Remove(b); }
        if (c is MonoBehaviour mb) { StopCoroutines(mb); invokes.RemoveAll(i => i.owner == mb); }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var co = new Coroutine { m_owner = owner, m_root = routine };
        co.m_stack.Push(routine);
        coroutines.Add(co);
        owner.m_coroutines.Add(co);
        Resume(co);
        return co;
    }

    static void StopCoroutines(MonoBehaviour mb) { foreach (var co in mb.m_coroutines.ToArray()) Finish(co); }

    // Ends (or stops) a coroutine; coroutines waiting for it go on at once.
    internal static void Finish(Coroutine co)
    {
        if (co.m_done) return;
        co.m_done = true;
        coroutines.Remove(co);
        co.m_owner.m_coroutines.Remove(co);
        ResumeAll(w => w.m_wait == Coroutine.Wait.Coroutine && w.m_waitFor == co);
    }

    static void ResumeAll(Func<Coroutine, bool> ready)
    {
        foreach (var co in coroutines.ToArray()) if (!co.m_done && ready(co)) Resume(co);
    }

    // Runs the coroutine up to its next yield and records what it waits for. A yielded IEnumerator
    // (which includes WaitUntil, WaitWhile, WaitForSecondsRealtime) runs nested, at once.
    static void Resume(Coroutine co)
    {
        co.m_wait = Coroutine.Wait.None;
        while (!co.m_done)
        {
            IEnumerator top = co.m_stack.Peek();
            bool more;
            try { more = top.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); Finish(co); return; }
            if (co.m_done) return;
            if (!more)
            {
                co.m_stack.Pop();
                if (co.m_stack.Count == 0) { Finish(co); return; }
                continue;
            }
            co.m_frame = Time.frameCount;
            switch (top.Current)
            {
                case WaitForSeconds w: co.m_wait = Coroutine.Wait.Seconds; co.m_until = Time.Now + w.m_Seconds; return;
                case WaitForEndOfFrame: co.m_wait = Coroutine.Wait.EndOfFrame; return;
                case Coroutine c when !c.m_done: co.m_wait = Coroutine.Wait.Coroutine; co.m_waitFor = c; return;
                case AsyncOperation op when !op.isDone: co.m_wait = Coroutine.Wait.Async; co.m_op = op; return;
                case Coroutine or AsyncOperation: continue;
                case IEnumerator nested: co.m_stack.Push(nested); continue;
                default: co.m_wait = Coroutine.Wait.Frame; return;
            }
        }
    }

    internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float rate)
    {
        if (!owner.m_destroyed) invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.Now + delay, rate = rate });
    }

    internal static bool QueueLoad(string name, int index, LoadSceneMode mode, AsyncOperation op)
    {
        Registration reg = registered.Find(r => name != null ? string.Equals(r.name, name, StringComparison.OrdinalIgnoreCase) : r.buildIndex == index);
        if (reg == null)
        {
            Debug.LogError(name != null ? "Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded."
                                        : "Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.");
            return false;
        }
        pendingLoads.Add(new PendingLoad { reg = reg, mode = mode, op = op });
        return true;
    }

    // Single mode destroys the objects of the old scenes (not DontDestroyOnLoad ones); the builder runs
    // with lifecycle calls deferred; then Awake/OnEnable in hierarchy order, then sceneLoaded.
    static void Load(PendingLoad p)
    {
        if (p.mode == LoadSceneMode.Single)
            foreach (var go in roots.ToArray()) if (go.m_scene != DontDestroyScene) DestroyNow(go);
        int handle = nextScene++;
        scenes[handle] = new SceneInfo { name = p.reg.name, buildIndex = p.reg.buildIndex };
        if (p.mode == LoadSceneMode.Single) activeScene = handle;
        int prev = buildingScene;
        buildingScene = handle;
        deferDepth++;
        try { p.reg.build?.Invoke(); }
        catch (Exception e) { Debug.LogException(e); }
        finally { deferDepth--; buildingScene = prev; }
        foreach (var go in roots.ToArray()) if (!go.m_destroyed) SyncTree(go);
        // An asynchronous load finishes in the first frame where allowSceneActivation is true,
        // while in Unity the load can take several frames.
        if (p.op != null) { p.op.m_progress = 1f; p.op.m_done = true; }
        SceneManager.RaiseLoaded(new Scene(handle), p.mode);
    }
}

public static class Time
{
    static double s_time, s_unscaled;
    static float s_delta, s_unscaledDelta, s_timeScale = 1f;
    internal static double fixedTime;
    internal static bool inFixedStep;
    internal static double Now => s_time;

    public static float time => (float)(inFixedStep ? fixedTime : s_time);
    public static float deltaTime => inFixedStep ? fixedDeltaTime : s_delta;
    public static float unscaledTime => (float)s_unscaled;
    public static float unscaledDeltaTime => s_unscaledDelta;
    /// <summary>
    /// Reads the simulated unscaled clock that only Frame advances; in Unity this is wall-clock
    /// time since startup and it also moves within a frame.
    /// </summary>
    public static float realtimeSinceStartup => (float)s_unscaled;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float maximumDeltaTime { get; set; } = 1f / 3f;
    public static int frameCount { get; private set; }
    public static float timeScale
    {
        get => s_timeScale;
        set { if (value < 0 || value > 100) Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); else s_timeScale = value; }
    }
    internal static void Reset()
    {
        s_time = s_unscaled = fixedTime = 0;
        s_delta = s_unscaledDelta = 0;
        s_timeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f;
        frameCount = 0; inFixedStep = false;
    }
    internal static void BeginFrame(double step)
    {
        frameCount++;
        s_unscaledDelta = (float)step;
        s_unscaled += step;
        double scaled = step * (double)(decimal)s_timeScale;
        // Not clamped to maximumDeltaTime; in Unity deltaTime never exceeds it, while here only
        // the fixed-step loop in Frame is limited by it.
        s_delta = (float)scaled;
        s_time += scaled;
    }
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal enum Wait { None, Frame, Seconds, EndOfFrame, Coroutine, Async }
    internal MonoBehaviour m_owner;
    internal IEnumerator m_root;
    internal string m_methodName;
    internal readonly Stack<IEnumerator> m_stack = new();
    internal bool m_done;
    internal Wait m_wait;
    internal int m_frame;
    internal double m_until;
    internal Coroutine m_waitFor;
    internal AsyncOperation m_op;
    internal Coroutine() { }
}

public sealed class WaitForSeconds : YieldInstruction
{
    internal float m_Seconds;
    public WaitForSeconds(float seconds) => m_Seconds = seconds;
}
public sealed class WaitForEndOfFrame : YieldInstruction { }

public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}

public sealed class WaitForSecondsRealtime : CustomYieldInstruction
{
    double m_until = -1;
    public float waitTime { get; set; }
    public WaitForSecondsRealtime(float time) => waitTime = time;
    public override bool keepWaiting
    {
        get
        {
            // Measured on the simulated unscaled clock, not on real time as in Unity, so the wait
            // ends after the matching number of frameStep frames however fast the host runs them.
            if (m_until < 0) m_until = Time.realtimeSinceStartup + (double)waitTime;
            if (Time.realtimeSinceStartup + 1e-6 < m_until) return true;
            m_until = -1;
            return false;
        }
    }
}

public sealed class WaitUntil : CustomYieldInstruction
{
    readonly Func<bool> m_predicate;
    public WaitUntil(Func<bool> predicate) => m_predicate = predicate;
    public override bool keepWaiting => !m_predicate();
}

public sealed class WaitWhile : CustomYieldInstruction
{
    readonly Func<bool> m_predicate;
    public WaitWhile(Func<bool> predicate) => m_predicate = predicate;
    public override bool keepWaiting => m_predicate();
}

/// <summary>
/// Lacks Unity's priority property and completed event; only isDone, progress and
/// allowSceneActivation are kept.
/// </summary>
public class AsyncOperation : YieldInstruction
{
    internal bool m_done;
    internal float m_progress;
    public bool isDone => m_done;
    public float progress => m_progress;
    public bool allowSceneActivation { get; set; } = true;
}

public static class Resources
{
    /// <summary>
    /// Finds only objects registered through PlayerLoop.RegisterResource; Unity loads from the
    /// project's Resources folders.
    /// </summary>
    public static Object Load(string path) => PlayerLoop.LoadResource(path);
    public static T Load<T>(string path) where T : Object => Load(path) as T;
}
