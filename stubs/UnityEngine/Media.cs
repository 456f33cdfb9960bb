// Stand-in for the Unity engine: animation, audio, camera, rendering, canvas and asset types. Nothing is
// drawn or heard: these record what they are told (state played, parameters, clip, isPlaying...).
using System;
using System.Collections.Generic;

namespace UnityEngine;

public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

public class AnimationClip : Object
{
    public float length { get; set; } = 1f;
}

public class RuntimeAnimatorController : Object { }

public class AnimatorOverrideController : RuntimeAnimatorController
{
    readonly Dictionary<string, AnimationClip> m_overrides = new();
    public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    // By the name of a clip of the base controller; null means not overridden.
    public AnimationClip this[string name] { get => m_overrides.TryGetValue(name, out var c) ? c : null; set => m_overrides[name] = value; }
}

public struct AnimatorStateInfo
{
    internal string m_name;
    public float length { get; internal set; }
    public float speed { get; internal set; }
    public float speedMultiplier { get; internal set; }
    public bool IsName(string name) => m_name != null && (m_name == name || m_name.EndsWith("." + name));
}

public struct AnimatorClipInfo
{
    public AnimationClip clip { get; internal set; }
    public float weight { get; internal set; }
}

public class Animator : Behaviour
{
    readonly Dictionary<string, object> m_params = new();
    readonly Dictionary<int, string> m_states = new();
    readonly Dictionary<int, float> m_weights = new();
    readonly List<string> m_layers = new() { "Base Layer" };
    public RuntimeAnimatorController runtimeAnimatorController { get; set; }
    public AnimatorCullingMode cullingMode { get; set; }
    public float speed { get; set; } = 1f;

    public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => m_states[Math.Max(layer, 0)] = stateName;
    T Get<T>(string name) => m_params.TryGetValue(name, out var v) && v is T t ? t : default;
    public void SetBool(string name, bool value) => m_params[name] = value;
    public bool GetBool(string name) => Get<bool>(name);
    public void SetFloat(string name, float value) => m_params[name] = value;
    public float GetFloat(string name) => Get<float>(name);
    public void SetInteger(string name, int value) => m_params[name] = value;
    public int GetInteger(string name) => Get<int>(name);
    /// <summary>
    /// A trigger here stays true until ResetTrigger, because no state transition consumes it the
    /// way Unity's Animator does.
    /// </summary>
    public void SetTrigger(string name) => m_params[name] = true;
    public void ResetTrigger(string name) => m_params[name] = false;
    // Layers get their indexes in the order they are first asked for ("Base Layer" is 0).
    public int GetLayerIndex(string layerName)
    {
        // An unknown layer name is added and given the next free index here, where Unity returns
        // -1 for a name the controller does not have.
        if (!m_layers.Contains(layerName)) m_layers.Add(layerName);
        return m_layers.IndexOf(layerName);
    }
    public void SetLayerWeight(int layerIndex, float weight) => m_weights[layerIndex] = weight;
    public float GetLayerWeight(int layerIndex) => m_weights.TryGetValue(layerIndex, out var w) ? w : layerIndex == 0 ? 1f : 0f;
    // The state last played on the layer, with one clip of length 1 at speed 1.
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
        new AnimatorStateInfo { m_name = m_states.TryGetValue(layerIndex, out var s) ? s : null, speed = 1f, speedMultiplier = 1f };
    public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
        m_states.ContainsKey(layerIndex) ? new[] { new AnimatorClipInfo { clip = new AnimationClip(), weight = 1f } } : new AnimatorClipInfo[0];
}

// The legacy Animation component.
public class Animation : Behaviour
{
    public AnimationClip clip { get; set; }
    [field: NonSerialized] public bool isPlaying { get; private set; }
    public bool Play() => isPlaying = clip is not null;
    /// <summary>
    /// Any name counts as playing in this stub; Unity's Animation.Play returns false when no clip
    /// of that name can be played.
    /// </summary>
    public bool Play(string animation) => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public sealed class AudioClip : Object
{
    public float length { get; private set; }
    AudioClip() { }
    public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
        new AudioClip { m_name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
    /// <summary>A blank one-second clip (for hosts).</summary>
    public static AudioClip Create(string name) => Create(name, 44100, 1, 44100, false);
}

public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public bool mute { get; set; }
    public bool playOnAwake { get; set; } = true;
    [field: NonSerialized] public float time { get; set; }
    // True from Play until Stop or Pause (there is no playback to end it).
    [field: NonSerialized] public bool isPlaying { get; private set; }
    public void Play() => isPlaying = clip is not null;
    public void Stop() { isPlaying = false; time = 0; }
    public void Pause() => isPlaying = false;
    // A recorder for hosts (not in Unity): the clip of the last PlayOneShot.
    [field: NonSerialized] public AudioClip oneShotClip { get; private set; }
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => oneShotClip = clip;
    void OnEnable() { if (playOnAwake) Play(); }
    void OnDisable() => isPlaying = false;
}

public sealed class AudioListener : Behaviour
{
    public static float volume { get; set; } = 1f;
}

public sealed class Camera : Behaviour
{
    public delegate void CameraCallback(Camera cam);
    public static CameraCallback onPreCull, onPostRender;
    public float fieldOfView { get; set; } = 60f;
    // The first enabled camera tagged "MainCamera".
    public static Camera main => (Camera)PlayerLoop.enabledList.Find(b => b is Camera c && c.CompareTag("MainCamera"));
    // Nothing is drawn: after LateUpdate the render callbacks fire for each enabled camera.
    internal static void Render(Camera cam)
    {
        foreach (var cb in new[] { onPreCull, onPostRender })
            foreach (CameraCallback d in cb?.GetInvocationList() ?? Array.Empty<Delegate>())
                try { d(cam); } catch (Exception e) { Debug.LogException(e); }
    }
}

public class Material : Object
{
    readonly Dictionary<string, float> m_floats = new();
    public Material(Material source) { m_name = source.m_name; foreach (var kv in source.m_floats) m_floats[kv.Key] = kv.Value; }
    internal Material(string name) => m_name = name;
    public void SetFloat(string name, float value) => m_floats[name] = value;
    public float GetFloat(string name) => m_floats.TryGetValue(name, out var v) ? v : 0f;
}

public sealed class Sprite : Object
{
    Sprite() { }
    /// <summary>A blank sprite (for hosts).</summary>
    public static Sprite Create(string name) => new Sprite { m_name = name };
}

public class TextAsset : Object
{
    public TextAsset(string text) => this.text = text;
    public string text { get; }
    public override string ToString() => text;
}

public class MeshFilter : Component { }

public class Renderer : Component
{
    public bool enabled { get; set; } = true;
    public Material material { get; set; }
    /// <summary>
    /// material and sharedMaterial are one field in this stub; Unity's material getter gives the
    /// renderer its own copy of the shared material.
    /// </summary>
    public Material sharedMaterial { get => material; set => material = value; }
    /// <summary>
    /// Setting the array keeps only its first element here, while Unity keeps every material in it.
    /// </summary>
    public Material[] materials { get => material is null ? new Material[0] : new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
}
public class MeshRenderer : Renderer { }

public class TextMesh : Component
{
    public string text { get; set; } = "";
    public Color color { get; set; } = Color.white;
}

public class ParticleSystem : Component
{
    [field: NonSerialized] public bool isPlaying { get; private set; }
    // As in Unity, Play and Stop include the child systems.
    public void Play() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
    public void Stop() { foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
}

public sealed class Canvas : Behaviour
{
    public int sortingOrder { get; set; }
}

public sealed class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
    public bool interactable { get; set; } = true;
    public bool blocksRaycasts { get; set; } = true;
    public bool ignoreParentGroups { get; set; }
}
