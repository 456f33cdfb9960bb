// Stand-in for the Unity engine: physics queries (raycasts and overlaps against sphere, box and capsule
// colliders as simple shapes), trigger messages, layers, and Rigidbody as a holder of values (no simulation).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

public struct LayerMask
{
    // Unity's built-in layers, then the names the scripts ask for, from 8 on.
    static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "floor" };
    int m_Mask;
    public int value { get => m_Mask; set => m_Mask = value; }
    public static implicit operator int(LayerMask m) => m.m_Mask;
    public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
    public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);
    public static int GetMask(params string[] layerNames)
    {
        int m = 0;
        foreach (var n in layerNames) if (NameToLayer(n) is int l && l >= 0) m |= 1 << l;
        return m;
    }
}

public struct RaycastHit
{
    internal Collider m_Collider;
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Collider collider => m_Collider;
    public Rigidbody rigidbody => m_Collider?.attachedRigidbody;
    public Transform transform => rigidbody is Rigidbody rb ? rb.transform : m_Collider?.transform;
}

public abstract class Collider : Component
{
    public bool enabled { get; set; } = true;
    public bool isTrigger { get; set; }
    public Rigidbody attachedRigidbody { get { for (Transform t = transform; t is not null; t = t.m_parent) if (t.m_gameObject.FindComp(typeof(Rigidbody)) is Rigidbody rb) return rb; return null; } }
    public abstract Bounds bounds { get; }
    public abstract Vector3 ClosestPoint(Vector3 position);
    internal abstract bool Raycast(Ray ray, out float t, out Vector3 normal);
    internal bool Usable => enabled && !m_destroyed && m_gameObject is GameObject go && go.IsLive && go.activeInHierarchy;
    internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));
}

public class SphereCollider : Collider
{
    public Vector3 center { get; set; }
    public float radius { get; set; } = 0.5f;
    Vector3 C => transform.TransformPoint(center);
    float R { get { Vector3 s = transform.lossyScale; return radius * MaxAbs(s.x, MaxAbs(s.y, s.z)); } }
    public override Bounds bounds => new Bounds(C, Vector3.one * (2 * R));
    public override Vector3 ClosestPoint(Vector3 p) => (p - C).magnitude <= R ? p : C + (p - C).normalized * R;
    internal override bool Raycast(Ray ray, out float t, out Vector3 normal)
    {
        bool hit = Physics.RaySphere(ray, C, R, out t);
        normal = hit ? (ray.GetPoint(t) - C).normalized : Vector3.zero;
        return hit;
    }
}

public class BoxCollider : Collider
{
    public Vector3 center { get; set; }
    public Vector3 size { get; set; } = Vector3.one;
    public override Bounds bounds
    {
        get
        {
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
            return b;
        }
    }
    public override Vector3 ClosestPoint(Vector3 p)
    {
        Vector3 l = transform.InverseTransformPoint(p), h = size * 0.5f;
        return transform.TransformPoint(Vector3.Min(Vector3.Max(l, center - h), center + h));
    }
    // Slab test in the collider's local space (an affine map keeps the ray parameter), so rotation and scale are exact.
    internal override bool Raycast(Ray ray, out float t, out Vector3 normal)
    {
        Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
        Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
        float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
        int axis = -1;
        t = 0; normal = Vector3.zero;
        for (int i = 0; i < 3; i++)
        {
            if (Math.Abs(d[i]) < 1e-12f) { if (o[i] < min[i] || o[i] > max[i]) return false; continue; }
            float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > tmin) { tmin = t1; axis = i; }
            tmax = Math.Min(tmax, t2);
            if (tmin > tmax) return false;
        }
        if (tmin < 0 || axis < 0) return false;
        t = tmin;
        Vector3 n = Vector3.zero;
        n[axis] = d[axis] > 0 ? -1 : 1;
        normal = transform.TransformDirection(n).normalized;
        return true;
    }
}

public class CapsuleCollider : Collider
{
    public Vector3 center { get; set; }
    public float radius { get; set; } = 0.5f;
    public float height { get; set; } = 2f;
    public int direction { get; set; } = 1;
    // World segment a-b and radius.
    void World(out Vector3 a, out Vector3 b, out float r)
    {
        Vector3 s = transform.lossyScale, axis = Vector3.zero;
        axis[direction] = 1;
        r = radius * MaxAbs(s[(direction + 1) % 3], s[(direction + 2) % 3]);
        float half = Math.Max(height * Math.Abs(s[direction]) * 0.5f - r, 0);
        Vector3 c = transform.TransformPoint(center), w = transform.TransformDirection(axis);
        a = c - w * half; b = c + w * half;
    }
    static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
    {
        Vector3 ab = b - a;
        return ab.sqrMagnitude < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
    }
    public override Bounds bounds { get { World(out var a, out var b, out var r); var bb = new Bounds(a, Vector3.zero); bb.Encapsulate(b); bb.Expand(2 * r); return bb; } }
    public override Vector3 ClosestPoint(Vector3 p) { World(out var a, out var b, out var r); Vector3 c = OnSegment(p, a, b); return (p - c).magnitude <= r ? p : c + (p - c).normalized * r; }
    // The nearest of the two end spheres and the cylinder between them.
    internal override bool Raycast(Ray ray, out float t, out Vector3 normal)
    {
        World(out var a, out var b, out var r);
        t = float.PositiveInfinity; normal = Vector3.zero;
        if ((OnSegment(ray.origin, a, b) - ray.origin).magnitude < r) return false;
        if (Physics.RaySphere(ray, a, r, out var ta)) t = ta;
        if (Physics.RaySphere(ray, b, r, out var tb) && tb < t) t = tb;
        Vector3 ab = b - a, ao = ray.origin - a;
        float len2 = ab.sqrMagnitude;
        if (len2 > 1e-12f)
        {
            Vector3 dp = ray.direction - ab * (Vector3.Dot(ray.direction, ab) / len2), op = ao - ab * (Vector3.Dot(ao, ab) / len2);
            float qa = dp.sqrMagnitude, qb = 2 * Vector3.Dot(dp, op), disc = qb * qb - 4 * qa * (op.sqrMagnitude - r * r);
            if (qa > 1e-12f && disc >= 0)
            {
                float tc = (-qb - (float)Math.Sqrt(disc)) / (2 * qa), s = Vector3.Dot(ray.GetPoint(tc) - a, ab) / len2;
                if (tc >= 0 && s >= 0 && s <= 1 && tc < t) t = tc;
            }
        }
        if (float.IsPositiveInfinity(t)) return false;
        Vector3 p = ray.GetPoint(t);
        normal = (p - OnSegment(p, a, b)).normalized;
        return true;
    }
}

public class Rigidbody : Component
{
    [field: NonSerialized] public Vector3 velocity { get; set; }
    [field: NonSerialized] public Vector3 angularVelocity { get; set; }
    public float mass { get; set; } = 1f;
    public bool useGravity { get; set; } = true;
    public bool isKinematic { get; set; }
    public bool detectCollisions { get; set; } = true;
    public Vector3 centerOfMass { get; set; }
    public float maxAngularVelocity { get; set; } = 7f;
    public float maxDepenetrationVelocity { get; set; } = 1e32f;
    /// <summary>
    /// Sets the transform at once; in Unity, MovePosition and MoveRotation take effect during the
    /// next physics step.
    /// </summary>
    public void MovePosition(Vector3 p) => transform.position = p;
    public void MoveRotation(Quaternion r) => transform.rotation = r;
    // No simulation: an impulse or velocity change shows in velocity at once, a force as one fixed step of it.
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (!isKinematic)
            velocity += mode switch
            {
                ForceMode.VelocityChange => force,
                ForceMode.Impulse => force / mass,
                ForceMode.Acceleration => force * Time.fixedDeltaTime,
                _ => force * (Time.fixedDeltaTime / mass),
            };
    }
}

/// <summary>
/// Has no members here; Unity's CharacterJoint exposes limits, axes and a connected body, so none
/// of that can be set or read.
/// </summary>
public class CharacterJoint : Component { }

public static class Physics
{
    public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
    public static bool queriesHitTriggers { get; set; } = true;

    // A ray starting inside a shape does not hit it, as in Unity.
    internal static bool RaySphere(Ray ray, Vector3 c, float r, out float t)
    {
        Vector3 oc = ray.origin - c;
        float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
        t = cc < 0 || disc < 0 ? 0 : -b - (float)Math.Sqrt(disc);
        return cc >= 0 && disc >= 0 && t >= 0;
    }

    // Enabled colliders of active live objects in the layer mask.
    static List<Collider> Colliders(int layerMask, QueryTriggerInteraction q)
    {
        bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
        var l = new List<Collider>();
        foreach (var go in PlayerLoop.LiveObjects())
            if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                foreach (var c in go.m_components) if (c is Collider col && col.Usable && (triggers || !col.isTrigger)) l.Add(col);
        return l;
    }

    // Hits sorted by distance.
    static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
    {
        var hits = new List<RaycastHit>();
        foreach (var c in Colliders(layerMask, q))
            if (c.Raycast(ray, out float t, out Vector3 n) && t <= maxDistance)
                hits.Add(new RaycastHit { m_Collider = c, point = ray.GetPoint(t), normal = n, distance = t });
        hits.Sort((a, b) => a.distance.CompareTo(b.distance));
        return hits.ToArray();
    }

    public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = default)
        => Cast(ray, maxDistance, layerMask, q).Length > 0;
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = default)
    {
        var hits = Cast(ray, maxDistance, layerMask, q);
        hitInfo = hits.Length > 0 ? hits[0] : default;
        return hits.Length > 0;
    }
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = default)
        => Raycast(new Ray(origin, direction), maxDistance, layerMask, q);
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = default)
        => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, q);
    /// <summary>
    /// The array comes sorted by distance, while Unity gives RaycastAll and RaycastNonAlloc hits in
    /// no guaranteed order, so code that counts on the order works here but not in Unity.
    /// </summary>
    public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = default)
        => Cast(ray, maxDistance, layerMask, q);
    public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = default)
    {
        var hits = Cast(ray, maxDistance, layerMask, q);
        int n = Math.Min(hits.Length, results.Length);
        Array.Copy(hits, results, n);
        return n;
    }
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = default)
        => Colliders(layerMask, q).FindAll(c => (c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
    public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction q = default)
    {
        var all = OverlapSphere(position, radius, layerMask, q);
        int n = Math.Min(all.Length, results.Length);
        Array.Copy(all, results, n);
        return n;
    }

    // Each fixed step: a pair (trigger, other collider) where one of them has a Rigidbody (in itself or
    // a parent) and whose world bounds overlap gets OnTriggerEnter, then OnTriggerStay, and OnTriggerExit
    // when it ends (also when one is disabled, deactivated or destroyed).
    internal static readonly HashSet<(Collider, Collider)> pairs = new();
    /// <summary>
    /// Overlap is tested on axis-aligned world bounds, whereas Unity tests the colliders' real
    /// shapes, so a rotated box, or two spheres whose bounding boxes meet only at the corners, can
    /// report a trigger here that Unity would not.
    /// </summary>
    internal static void DetectTriggers()
    {
        var cols = Colliders(AllLayers, QueryTriggerInteraction.Collide);
        var now = new List<(Collider, Collider)>();
        for (int i = 0; i < cols.Count; i++)
            for (int j = i + 1; j < cols.Count; j++)
            {
                Collider a = cols[i], b = cols[j];
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                if ((a.isTrigger || b.isTrigger) && (ra is not null || rb is not null) && (ra is null || ra != rb) && a.bounds.Intersects(b.bounds))
                    now.Add(a.m_id < b.m_id ? (a, b) : (b, a));
            }
        foreach (var p in new List<(Collider, Collider)>(pairs))
            if (!now.Contains(p)) { pairs.Remove(p); Notify(p, m => m.TriggerExit); }
        foreach (var p in now) Notify(p, pairs.Add(p) ? m => m.TriggerEnter : m => m.TriggerStay);
    }
    static void Notify((Collider a, Collider b) p, Func<PlayerLoop.Messages, MethodInfo> pick) { Send(p.a, p.b, pick); Send(p.b, p.a, pick); }
    // To the MonoBehaviours (disabled ones too) of the collider's object and of its Rigidbody's object.
    static void Send(Collider self, Collider other, Func<PlayerLoop.Messages, MethodInfo> pick)
    {
        var targets = new List<GameObject> { self.m_gameObject };
        if (self.attachedRigidbody is Rigidbody rb && rb.m_gameObject != self.m_gameObject) targets.Add(rb.m_gameObject);
        foreach (var go in targets)
            if (!go.m_destroyed && go.activeInHierarchy)
                foreach (var c in go.m_components.ToArray())
                    if (c is MonoBehaviour && !c.m_destroyed && pick(PlayerLoop.MessagesOf(c.GetType())) is MethodInfo m) PlayerLoop.Call(c, m, new object[] { other });
    }
}
