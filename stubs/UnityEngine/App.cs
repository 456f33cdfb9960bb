// Stand-in for the Unity engine: logging (Debug, to standard output), Application, Screen, QualitySettings,
// Handheld, and input (Input, KeyCode; keys come from PlayerLoop.PressKey).
using System;

namespace UnityEngine;

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message?.ToString() ?? "Null");
    /// <summary>
    /// The context object is dropped; in the Unity editor it is the object highlighted when the
    /// message is selected.
    /// </summary>
    public static void Log(object message, Object context) => Log(message);
    public static void LogWarning(object message) => Log("Warning: " + (message ?? "Null"));
    public static void LogError(object message) => Log("Error: " + (message ?? "Null"));
    public static void LogException(Exception exception) => LogError(exception);
    /// <summary>
    /// Does nothing here; in Unity it pauses the editor.
    /// </summary>
    public static void Break() { }
    /// <summary>
    /// DrawLine and DrawRay draw nothing here, while Unity shows the line in the Scene view.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f, bool depthTest = true) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f, bool depthTest = true) { }
}

public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

public static class Application
{
    /// <summary>The host sets this folder (default "./save").</summary>
    public static string persistentDataPath { get; set; } = "./save";
    /// <summary>Reachable unless the host sets NotReachable.</summary>
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static int targetFrameRate { get; set; } = -1;
}

public struct Resolution
{
    public int width { get; set; }
    public int height { get; set; }
    public override string ToString() => $"{width} x {height}";
}

public static class Screen
{
    public static int width { get; private set; } = 1920;
    public static int height { get; private set; } = 1080;
    public static bool fullScreen { get; set; } = true;
    // Sizes that are not positive are ignored.
    public static void SetResolution(int width, int height, bool fullscreen)
    {
        if (width > 0 && height > 0) { Screen.width = width; Screen.height = height; }
        fullScreen = fullscreen;
    }
}

public static class QualitySettings
{
    public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
    static int s_level = 5;
    public static int GetQualityLevel() => s_level;
    public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => s_level = Mathf.Clamp(index, 0, names.Length - 1);
}

public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

public static class Handheld
{
    // No video here: the movie does not play.
    public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full) => false;
    public static void Vibrate() { }
}

public enum KeyCode
{
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
}

public static class Input
{
    /// <summary>
    /// GetKey and GetKeyDown read the same set here, so they always agree; in Unity GetKey stays
    /// true while a key is held, and GetKeyDown is true only on the frame it goes down.
    /// </summary>
    public static bool GetKey(KeyCode key) => PlayerLoop.keysDown.Contains(key);
    public static bool GetKeyDown(KeyCode key) => PlayerLoop.keysDown.Contains(key);
    public static bool GetKeyUp(KeyCode key) => PlayerLoop.keysUp.Contains(key);
}
