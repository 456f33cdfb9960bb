using System;
using UnityEngine;

/// <summary>
/// A marker the player runs to: once the target stands in its cylinder, the action runs (once).
/// </summary>
public class MoveMarker : MonoBehaviour
{
    public float radius = 1.5f;
    public float height = 3f;

    Action onEnter;
    Transform target;

    public void SetupCylinderEnter(Action _onEnter, Transform _target)
    {
        onEnter = _onEnter;
        target = _target;
    }

    void Update()
    {
        if (onEnter == null || target == null)
            return;
        Vector3 offset = target.position - transform.position;
        if (new Vector2(offset.x, offset.z).magnitude <= radius && Mathf.Abs(offset.y) <= height)
        {
            Action action = onEnter;
            onEnter = null;
            action();
        }
    }
}
