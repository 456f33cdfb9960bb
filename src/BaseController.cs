using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A HUD control of the level: its press goes to MainController; it can be shown, enabled,
/// highlighted and show a weapon's icon.
/// </summary>
public class BaseController : MonoBehaviour
{
    public MainController.ControllerType controllerType;
    public GameObject highlight;

    public void OnPress()
    {
        MainController.instance.ControllerValueChange(controllerType, null);
    }

    public void SetActive(bool _state)
    {
        gameObject.SetActive(_state);
    }

    public void SetEnabled(bool _state)
    {
        Selectable selectable = GetComponent<Selectable>();
        if (selectable != null)
            selectable.interactable = _state;
    }

    public void SetHighLighted(bool _state)
    {
        if (highlight != null)
            highlight.SetActive(_state);
    }

    /// <summary>
    /// The WeaponIcon child shows the icon of that weapon.
    /// </summary>
    public void ChangeIconStyle(string _weaponName)
    {
        Transform icon = transform.SearchHierarchyForChild("WeaponIcon");
        if (icon != null)
            icon.GetComponent<Image>().sprite = ResourceManager.instance.GetResourceItemAsObject("gui/weaponicons/" + _weaponName.ToLower()) as Sprite;
    }
}
