// Stand-in for the Unity engine: UnityEngine.EventSystems (event data, handler interfaces, UIBehaviour).
// The host sends pointer events by calling the handlers (e.g. Button.OnPointerClick).
using System.Collections.Generic;

namespace UnityEngine.EventSystems;

public class BaseEventData
{
    public BaseEventData(EventSystem eventSystem) => currentEventSystem = eventSystem;
    public EventSystem currentEventSystem { get; }
}

public class PointerEventData : BaseEventData
{
    public enum InputButton { Left = 0, Right = 1, Middle = 2 }
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 position { get; set; }
    public Vector2 delta { get; set; }
    public Vector2 scrollDelta { get; set; }
    public InputButton button { get; set; }
}

public interface IEventSystemHandler { }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

/// <summary>
/// Only IsActive and OnEnable can be overridden here, while Unity's UIBehaviour also has
/// overridable Awake, Start, OnDisable and OnDestroy.
/// </summary>
public abstract class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive() => isActiveAndEnabled;
    protected virtual void OnEnable() { }
}

public class EventSystem : UIBehaviour
{
    static readonly List<EventSystem> s_enabled = new();
    // The last enabled one.
    public static EventSystem current => s_enabled.Count > 0 ? s_enabled[^1] : null;
    protected override void OnEnable() => s_enabled.Add(this);
    void OnDisable() => s_enabled.Remove(this);
}
