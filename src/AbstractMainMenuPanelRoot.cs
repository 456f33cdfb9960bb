using UnityEngine;

/// <summary>
/// A panel of the menu's panel stack: Show activates it in front of the others, Hide deactivates it.
/// </summary>
public abstract class AbstractMainMenuPanelRoot : MonoBehaviour
{
    public virtual void Show()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
