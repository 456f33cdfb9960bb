// Stand-in for Unity UI Extensions' HorizontalScrollSnap: pages through the children of its
// content, one screen a child; a pointer drag over it is a swipe.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform content;
        int currentScreen;
        float dragged;

        public int CurrentScreen()
        {
            return currentScreen;
        }

        public void NextScreen()
        {
            if (currentScreen < content.childCount - 1)
                currentScreen++;
        }

        public void OnBeginDrag(PointerEventData _eventData)
        {
            dragged = 0f;
        }

        public void OnDrag(PointerEventData _eventData)
        {
            dragged += _eventData.delta.x;
        }

        // A swipe to the left brings the next screen, to the right the previous one.
        public void OnEndDrag(PointerEventData _eventData)
        {
            if (dragged < 0f)
                NextScreen();
            else if (dragged > 0f && currentScreen > 0)
                currentScreen--;
        }
    }
}
