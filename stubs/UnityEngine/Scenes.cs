// Stand-in for the Unity engine: scene management. Scenes are built by builders that the host
// registers with PlayerLoop.RegisterScene; a load takes effect at the start of the next frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single = 0, Additive = 1 }

public struct Scene : IEquatable<Scene>
{
    readonly int m_handle;
    internal Scene(int handle) => m_handle = handle;
    public string name => PlayerLoop.scenes.TryGetValue(m_handle, out var i) ? i.name : null;
    public int buildIndex => PlayerLoop.scenes.TryGetValue(m_handle, out var i) ? i.buildIndex : -1;
    public static bool operator ==(Scene a, Scene b) => a.m_handle == b.m_handle;
    public static bool operator !=(Scene a, Scene b) => a.m_handle != b.m_handle;
    public bool Equals(Scene o) => m_handle == o.m_handle;
    public override bool Equals(object o) => o is Scene s && Equals(s);
    public override int GetHashCode() => m_handle;
}

public static class SceneManager
{
    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
    internal static void RaiseLoaded(Scene s, LoadSceneMode mode)
    {
        foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            try { h(s, mode); } catch (Exception e) { Debug.LogException(e); }
    }
    public static Scene GetActiveScene() => new Scene(PlayerLoop.activeScene);
    // Unknown scenes log an error and load nothing.
    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => PlayerLoop.QueueLoad(sceneName ?? "", -1, mode, null);
    public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => PlayerLoop.QueueLoad(null, sceneBuildIndex, mode, null);
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Async(sceneName ?? "", -1, mode);
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Async(null, sceneBuildIndex, mode);
    static AsyncOperation Async(string name, int index, LoadSceneMode mode)
    {
        var op = new AsyncOperation();
        return PlayerLoop.QueueLoad(name, index, mode, op) ? op : null;
    }
}
