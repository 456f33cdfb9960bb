/*
 * Modal window type whose static Instance lazily finds a MainMenuModalWindow in the scene, caches
 * it, and logs a message when no active one exists.
 */
using UnityEngine;

/// <summary>
///   <para>Controls the display of a generic modal window.</para>
/// </summary>
public class InAppAdRemoved : AbstractModalWindowOld
{
    private static MainMenuModalWindow modalPanel;

    public static MainMenuModalWindow Instance() {
        if (!modalPanel) {
            modalPanel = (Object.FindObjectOfType(typeof(MainMenuModalWindow)) as MainMenuModalWindow);
            if (!modalPanel) {
                Debug.Log("No Active modal panel on scene");
            }
        }
        return modalPanel;
    }
}
