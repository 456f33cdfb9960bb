// Stand-in for the Unity engine: UnityEngine.Assertions. As in a player build, a failed assertion is logged.
namespace UnityEngine.Assertions;

public static class Assert
{
    public static void IsTrue(bool condition, string message = null) { if (!condition) Debug.LogError("Assertion failed. " + message); }
}
