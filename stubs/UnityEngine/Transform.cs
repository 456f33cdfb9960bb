// Stand-in for the Unity engine: Transform (hierarchy, local and world pose) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public enum Space { World = 0, Self = 1 }

public class UnityException : System.Exception { public UnityException(string message) : base(message) { } }

public class Transform : Component, IEnumerable
{
    internal Vector3 m_localPosition, m_localScale = Vector3.one;
    internal Quaternion m_localRotation = Quaternion.identity;
    internal Transform m_parent;
    internal List<Transform> m_children = new();
    internal Transform() { }

    public Transform parent { get => m_parent; set => SetParent(value, true); }
    public Transform root { get { Transform t = this; while (t.m_parent is not null) t = t.m_parent; return t; } }
    public int childCount => m_children.Count;
    public Transform GetChild(int index) => index >= 0 && index < m_children.Count ? m_children[index] : throw new UnityException("Transform child out of bounds");
    /// <summary>
    /// Iterates a copy of the child list taken when the loop starts, so children added, removed or
    /// moved during a foreach are not seen. Unity's Transform enumerator differs: it reads the live
    /// children by index as it goes.
    /// </summary>
    public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
    public bool IsChildOf(Transform p) { for (Transform t = this; t is not null; t = t.m_parent) if (t == p) return true; return false; }
    // Direct children by name, inactive ones too; "a/b" walks a path.
    public Transform Find(string n)
    {
        Transform cur = this;
        foreach (var part in n.Split('/'))
            if (part.Length > 0 && (cur = cur.m_children.Find(c => c.m_gameObject.m_name == part)) is null) return null;
        return cur;
    }

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        if (p is not null && p.IsChildOf(this)) { Debug.LogError("Cannot make a GameObject a child of itself or of its descendants."); return; }
        if (p == m_parent) return;
        GameObject go = m_gameObject;
        bool wasActive = go.activeInHierarchy, wasLive = go.IsLive;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        SetParentCore(p);
        if (worldPositionStays)
        {
            position = wp; rotation = wr;
            Vector3 ps = p is not null ? p.lossyScale : Vector3.one;
            m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        if (wasActive != go.activeInHierarchy || wasLive != go.IsLive) PlayerLoop.SyncTree(go);
    }
    // Moves under p (or to the root of its scene) without touching the local pose or lifecycle.
    internal void SetParentCore(Transform p)
    {
        int scene = root.m_gameObject.m_scene;
        if (m_parent is not null) m_parent.m_children.Remove(this); else PlayerLoop.RemoveRoot(m_gameObject);
        m_parent = p;
        if (p is not null) p.m_children.Add(this); else PlayerLoop.AddRoot(m_gameObject, scene);
    }

    public int GetSiblingIndex() => m_parent is not null ? m_parent.m_children.IndexOf(this) : PlayerLoop.RootSiblings(m_gameObject).IndexOf(m_gameObject);
    public void SetSiblingIndex(int index)
    {
        if (m_parent is null) { PlayerLoop.MoveRoot(m_gameObject, index); return; }
        m_parent.m_children.Remove(this);
        m_parent.m_children.Insert(Mathf.Clamp(index, 0, m_parent.m_children.Count), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    // AddComponent<RectTransform>() replaces the Transform of the object by a RectTransform.
    internal RectTransform ConvertToRect()
    {
        var r = new RectTransform { m_gameObject = m_gameObject, m_localPosition = m_localPosition, m_localRotation = m_localRotation, m_localScale = m_localScale, m_parent = m_parent, m_children = m_children };
        foreach (var c in m_children) c.m_parent = r;
        if (m_parent is not null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = r;
        m_gameObject.m_components[0] = m_gameObject.m_transform = r;
        m_destroyed = true;
        return r;
    }

    static float Div(float a, float b) => b == 0 ? 0 : a / b;
    public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
    public Quaternion localRotation { get => m_localRotation; set => m_localRotation = Quaternion.Normalize(value); }
    public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
    public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }
    public Vector3 position
    {
        get => m_parent is null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
        set => m_localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation;
        set => m_localRotation = Quaternion.Normalize(m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value);
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
    public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

    public Vector3 TransformPoint(Vector3 p)
    {
        Vector3 local = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
        return m_parent is null ? local : m_parent.TransformPoint(local);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        Vector3 v = Quaternion.Inverse(m_localRotation) * ((m_parent is null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition);
        return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        Quaternion q = Quaternion.Euler(eulers);
        if (relativeTo == Space.Self) localRotation = m_localRotation * q; else rotation = q * rotation;
    }
    public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) =>
        rotation = relativeTo == Space.Self ? rotation * Quaternion.AngleAxis(angle, axis) : Quaternion.AngleAxis(angle, axis) * rotation;
    public void LookAt(Transform target) => LookAt(target.position);
    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
    public void LookAt(Vector3 worldPosition, Vector3 worldUp)
    {
        Vector3 d = worldPosition - position;
        if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
    }
}

public sealed class RectTransform : Transform
{
    public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
    public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
    /// <summary>
    /// Here anchoredPosition is a plain stored value that neither reads nor moves localPosition. In
    /// Unity it is the local position measured from the anchor reference point, so setting either
    /// one moves the other.
    /// </summary>
    public Vector2 anchoredPosition { get; set; }
    public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

    // Size: sizeDelta plus the part of the parent rect between the anchors.
    public Rect rect
    {
        get
        {
            Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, m_parent is RectTransform pr ? pr.rect.size : Vector2.zero);
            Vector2 p = -Vector2.Scale(pivot, size);
            return new Rect(p.x, p.y, size.x, size.y);
        }
    }
    // Corners relative to the anchors; setting one corner keeps the other in place.
    public Vector2 offsetMin
    {
        get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
        set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
    }
    public Vector2 offsetMax
    {
        get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
        set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
    }
    // Sets the rect's size, keeping the pivot where it is.
    public void SetSize(Vector2 newSize)
    {
        Vector2 d = newSize - rect.size;
        offsetMin -= Vector2.Scale(d, pivot);
        offsetMax += Vector2.Scale(d, Vector2.one - pivot);
    }
}
