/*
 * Hides the base Instance with one that finds a MainMenuModalWindow and caches it in this class's
 * own static field, apart from the base cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyAmmoModalWindow : AbstractModalWindowOld
{
    private static MainMenuModalWindow modalPanel;

    public new static MainMenuModalWindow Instance()
    {
        if (!modalPanel)
        {
            modalPanel = FindObjectOfType(typeof(MainMenuModalWindow)) as MainMenuModalWindow;
            if (!modalPanel)
            {
                Debug.Log("No Active modal panel on scene");
            }
        }
        return modalPanel;
    }
}
