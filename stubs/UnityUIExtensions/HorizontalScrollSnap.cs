// Stand-in for Unity UI Extensions' HorizontalScrollSnap: pages through the children of its
// content, one screen a child.
using UnityEngine;

namespace UnityEngine.UI
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public Transform content;
        int currentScreen;

        public int CurrentScreen()
        {
            return currentScreen;
        }

        public void NextScreen()
        {
            if (currentScreen < content.childCount - 1)
                currentScreen++;
        }
    }
}
