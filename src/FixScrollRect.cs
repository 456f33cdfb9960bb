/*
 * Forwards drag and scroll events that land on this object to the ScrollRect in MainScroll, so
 * dragging or scrolling over this element moves that outer scroll view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FixScrollRect : MonoBehaviour ,
                             IBeginDragHandler,
                             IDragHandler,
                             IEndDragHandler,
    IScrollHandler
{
    /// <summary>
    /// Must be assigned before any event arrives, since every handler calls into it directly.
    /// </summary>
    public ScrollRect MainScroll;
    public void OnBeginDrag(PointerEventData eventData) {
        MainScroll.OnBeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        MainScroll.OnDrag(eventData);
    }

    public void OnEndDrag(PointerEventData eventData) {
        MainScroll.OnEndDrag(eventData);
    }

    public void OnScroll(PointerEventData data) {
        MainScroll.OnScroll(data);
    }
}
