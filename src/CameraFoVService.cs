using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps track of the characters taken out of the player's field of fire (the dead), so that the
/// aim passes over their bodies.
/// </summary>
public static class CameraFoVService
{
    static readonly HashSet<Transform> removed = new HashSet<Transform>();

    public static void AddTransformToRemove(Transform _transform)
    {
        removed.RemoveWhere(t => t == null);
        removed.Add(_transform);
    }

    public static bool IsRemoved(Transform _transform)
    {
        return removed.Contains(_transform);
    }
}
