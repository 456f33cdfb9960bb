// Stand-in for the Unity engine: navigation (UnityEngine.AI). There is no navmesh: every point is on it,
// paths are straight lines, and an agent walks toward its destination at its speed every frame.
using System;

namespace UnityEngine.AI;

public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

public sealed class NavMeshPath
{
    internal Vector3[] m_corners = new Vector3[0];
    public Vector3[] corners => (Vector3[])m_corners.Clone();
    public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    public void ClearCorners() { m_corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    internal NavMeshPath Set(Vector3 from, Vector3 to) { m_corners = new[] { from, to }; status = NavMeshPathStatus.PathComplete; return this; }
}

public struct NavMeshHit
{
    public Vector3 position { get; set; }
    public float distance { get; set; }
    public bool hit { get; set; }
}

public static class NavMesh
{
    public const int AllAreas = -1;
    /// <summary>
    /// maxDistance and areaMask are ignored and distance stays 0, so this never returns false;
    /// Unity returns false when no navmesh point lies within maxDistance.
    /// </summary>
    public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
    {
        hit = new NavMeshHit { position = sourcePosition, hit = true };
        return true;
    }
}

public sealed class NavMeshAgent : Behaviour
{
    [NonSerialized] bool m_hasPath;
    [NonSerialized] Vector3 m_destination;
    [NonSerialized] Vector3? m_next;
    public float speed { get; set; } = 3.5f;
    public float angularSpeed { get; set; } = 120f;
    public float acceleration { get; set; } = 8f;
    public float stoppingDistance { get; set; }
    public bool autoBraking { get; set; } = true;
    public bool updatePosition { get; set; } = true;
    public bool updateRotation { get; set; } = true;
    [field: NonSerialized] public bool isStopped { get; set; }
    [field: NonSerialized] public Vector3 velocity { get; set; }
    public bool isOnNavMesh => isActiveAndEnabled;
    public bool hasPath => m_hasPath;
    /// <summary>
    /// Always false, so a destination counts as reached or planned in the same frame; in Unity a
    /// path can still be computing for a while after SetDestination.
    /// </summary>
    public bool pathPending => false;
    // Where the simulated agent is; the transform follows it while updatePosition is true.
    public Vector3 nextPosition
    {
        get => m_next ?? transform.position;
        set { if (updatePosition) { transform.position = value; m_next = null; } else m_next = value; }
    }
    public Vector3 destination { get => m_hasPath ? m_destination : nextPosition; set => SetDestination(value); }
    public float remainingDistance => m_hasPath ? Vector3.Distance(nextPosition, m_destination) : 0f;
    public Vector3 desiredVelocity => m_hasPath && !isStopped && remainingDistance > stoppingDistance ? (m_destination - nextPosition).normalized * speed : Vector3.zero;
    public NavMeshPath path => m_hasPath ? new NavMeshPath().Set(nextPosition, m_destination) : new NavMeshPath();

    public bool SetDestination(Vector3 target)
    {
        if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
        m_destination = target;
        return m_hasPath = true;
    }
    public bool CalculatePath(Vector3 targetPosition, NavMeshPath p) { p.Set(nextPosition, targetPosition); return true; }
    public void ResetPath() { m_hasPath = false; velocity = Vector3.zero; }
    public bool Warp(Vector3 newPosition) { m_next = null; transform.position = newPosition; velocity = Vector3.zero; return true; }

    // Once a frame, before LateUpdate: a straight step toward the destination, stopping at stoppingDistance.
    internal void Step(float dt)
    {
        Vector3 pos = nextPosition, to = m_destination - pos;
        // Step ignores acceleration, angularSpeed and autoBraking: the agent moves at full speed
        // from the first frame and faces its heading at once, while in Unity it speeds up, slows
        // near the goal and turns at angularSpeed.
        float dist = to.magnitude, step = Math.Min(speed * dt, dist - stoppingDistance);
        velocity = Vector3.zero;
        if (!m_hasPath || isStopped || dt <= 0 || step <= 0) return;
        Vector3 dir = to / dist;
        velocity = dir * (step / dt);
        nextPosition = pos + dir * step;
        if (updateRotation && (dir.x != 0 || dir.z != 0)) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));
    }
}
