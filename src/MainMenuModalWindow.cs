/*
 * Main-menu modal window whose static Instance finds the active MainMenuModalWindow once and
 * reuses that cached reference.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///   <para>Controls the display of a generic modal window.</para>
/// </summary>
public class MainMenuModalWindow : AbstractModalWindowOld
{
    private static MainMenuModalWindow modalPanel;

    public static MainMenuModalWindow Instance() {
        // Unity's overloaded bool test also reruns the search if the cached window was destroyed.
        if (!modalPanel) {
            modalPanel = (Object.FindObjectOfType(typeof(MainMenuModalWindow)) as MainMenuModalWindow);
            if (!modalPanel) {
                Debug.Log("No Active modal panel on scene");
            }
        }
        return modalPanel;
    }
}
