// Stand-in for the Unity engine: uGUI widgets (UnityEngine.UI). They hold their values and fire their
// events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

public class Graphic : UIBehaviour
{
    static readonly Material s_default = new Material("Default UI Material");
    Material m_Material;
    public virtual Color color { get; set; } = Color.white;
    public bool raycastTarget { get; set; } = true;
    public virtual Material material { get => m_Material ?? s_default; set => m_Material = value; }
}

public class MaskableGraphic : Graphic { }

public class Text : MaskableGraphic
{
    public virtual string text { get; set; } = "";
}

public class Image : MaskableGraphic
{
    public Sprite sprite { get; set; }
}

public class Selectable : UIBehaviour
{
    public bool interactable { get; set; } = true;
    // Not interactable when it, or an enclosing enabled CanvasGroup (up to one that ignores its parents), is not.
    public virtual bool IsInteractable()
    {
        if (!interactable) return false;
        for (Transform t = transform; t is not null; t = t.parent)
            foreach (var g in t.GetComponents<CanvasGroup>())
                if (g.enabled && (!g.interactable || g.ignoreParentGroups)) return g.interactable;
        return true;
    }
}

// A left click or a submit invokes onClick when the button is active and interactable.
public class Button : Selectable, IPointerClickHandler, ISubmitHandler
{
    [Serializable] public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    void Press() { if (IsActive() && IsInteractable()) onClick.Invoke(); }
    public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Press(); }
    public virtual void OnSubmit(BaseEventData eventData) => Press();
}

public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
{
    [Serializable] public class ToggleEvent : UnityEvent<bool> { }
    bool m_IsOn;
    ToggleGroup m_Group;
    public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
    public ToggleGroup group
    {
        get => m_Group;
        set
        {
            m_Group?.m_Toggles.Remove(this);
            m_Group = value;
            if (value is null) return;
            value.m_Toggles.Add(this);
            if (m_IsOn && IsActive()) value.NotifyToggleOn(this);
        }
    }
    bool InActiveGroup => m_Group is not null && m_Group.isActiveAndEnabled && IsActive();
    // A new value fires onValueChanged. Turning one on in an active group turns the others off; in a group
    // that does not allow switch off, the last one on stays on.
    public bool isOn
    {
        get => m_IsOn;
        set
        {
            if (m_IsOn == value || (!value && InActiveGroup && !m_Group.allowSwitchOff && !m_Group.m_Toggles.Exists(t => t != this && t.isOn))) return;
            m_IsOn = value;
            if (value && InActiveGroup) m_Group.NotifyToggleOn(this);
            onValueChanged.Invoke(value);
        }
    }
    void Flip() { if (IsActive() && IsInteractable()) isOn = !isOn; }
    public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) Flip(); }
    public virtual void OnSubmit(BaseEventData eventData) => Flip();
}

public class ToggleGroup : UIBehaviour
{
    internal List<Toggle> m_Toggles = new();
    public bool allowSwitchOff { get; set; }
    public bool AnyTogglesOn() => m_Toggles.Exists(t => t.isOn);
    public void NotifyToggleOn(Toggle toggle) { foreach (var t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false; }
}

// value is clamped to [minValue, maxValue] (and rounded with wholeNumbers); onValueChanged fires on change.
public class Slider : Selectable
{
    [Serializable] public class SliderEvent : UnityEvent<float> { }
    float m_Value, m_Min, m_Max = 1f;
    bool m_Whole;
    public SliderEvent onValueChanged { get; set; } = new SliderEvent();
    public RectTransform fillRect { get; set; }
    public float minValue { get => m_Min; set { m_Min = value; Set(m_Value); } }
    public float maxValue { get => m_Max; set { m_Max = value; Set(m_Value); } }
    public bool wholeNumbers { get => m_Whole; set { m_Whole = value; Set(m_Value); } }
    public virtual float value { get => m_Value; set => Set(value); }
    void Set(float input)
    {
        float v = Mathf.Clamp(input, Math.Min(m_Min, m_Max), Math.Max(m_Min, m_Max));
        if (m_Whole) v = Mathf.Round(v);
        if (m_Value == v) return;
        m_Value = v;
        // Only the x of anchorMax is set, so the fill always grows left to right. Unity's Slider
        // also follows its direction setting and moves anchorMin for reversed directions.
        if (fillRect is not null) fillRect.anchorMax = new Vector2(Mathf.InverseLerp(m_Min, m_Max, v), fillRect.anchorMax.y);
        onValueChanged.Invoke(v);
    }
}

public class InputField : Selectable
{
    [Serializable] public class OnChangeEvent : UnityEvent<string> { }
    [Serializable] public class SubmitEvent : UnityEvent<string> { }
    string m_Text = "";
    public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
    /// <summary>
    /// This stub never invokes onEndEdit, and the text setter applies no character limit or content
    /// validation. Unity's InputField fires onEndEdit when editing ends and limits and validates
    /// assigned text.
    /// </summary>
    public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    public string text { get => m_Text; set { if (m_Text != (value ?? "")) onValueChanged.Invoke(m_Text = value ?? ""); } }
}

// Dragging moves the content by the pointer delta; the normalized positions are plain values here.
public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
{
    [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
    [NonSerialized] bool m_Dragging;
    public RectTransform content { get; set; }
    public bool horizontal { get; set; } = true;
    public bool vertical { get; set; } = true;
    public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
    public float horizontalNormalizedPosition { get; set; }
    public float verticalNormalizedPosition { get; set; }
    public Vector2 normalizedPosition
    {
        get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
        set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; onValueChanged.Invoke(value); }
    }
    void Move(Vector2 d)
    {
        if (content is null || !IsActive()) return;
        // The delta is added as given. Unity's ScrollRect also converts it from screen to local
        // space, applies scroll sensitivity, elasticity and inertia, and clamps the content to the
        // viewport.
        content.anchoredPosition += new Vector2(horizontal ? d.x : 0, vertical ? d.y : 0);
        onValueChanged.Invoke(normalizedPosition);
    }
    public virtual void OnBeginDrag(PointerEventData eventData) => m_Dragging = eventData.button == PointerEventData.InputButton.Left && IsActive();
    public virtual void OnDrag(PointerEventData eventData) { if (m_Dragging) Move(eventData.delta); }
    public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;
    public virtual void OnScroll(PointerEventData data) => Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y));
}

public class Dropdown : Selectable
{
    [Serializable]
    public class OptionData
    {
        public string text;
        public OptionData() { }
        public OptionData(string text) => this.text = text;
    }
    [Serializable] public class DropdownEvent : UnityEvent<int> { }
    int m_Value;
    public List<OptionData> options { get; set; } = new();
    public Text captionText { get; set; }
    public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
    // Clamped to the options; a new value updates the caption and fires onValueChanged.
    public int value
    {
        get => m_Value;
        set
        {
            int v = Mathf.Clamp(value, 0, Math.Max(0, options.Count - 1));
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            onValueChanged.Invoke(v);
        }
    }
    public void RefreshShownValue() { if (captionText is not null) captionText.text = m_Value < options.Count ? options[m_Value].text : ""; }
    public void AddOptions(List<string> list) { list.ForEach(s => options.Add(new OptionData(s))); RefreshShownValue(); }
    public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
}

public class CanvasScaler : UIBehaviour
{
    public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
}

public class Shadow : UIBehaviour
{
    public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
    public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
}

public class Outline : Shadow { }
