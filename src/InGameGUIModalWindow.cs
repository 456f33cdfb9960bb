/*
 * In-game modal dialog built on AbstractModalWindowOld. A cached static lookup finds the scene
 * instance. choice2Buttons sets the question text before handing both actions to the two-argument
 * overload. Hiding deactivates the background and disables the panel, then fades the panel out if
 * it has an Animator.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///   <para>Controls the display of a generic modal window.</para>
/// </summary>
public class InGameGUIModalWindow : AbstractModalWindowOld
{
    private static InGameGUIModalWindow modalPanel;

    public static InGameGUIModalWindow Instance() {
        if (!modalPanel) {
            modalPanel = (Object.FindObjectOfType(typeof(InGameGUIModalWindow)) as InGameGUIModalWindow);
            if (!modalPanel) {
                Debug.Log("No Active modal panel on scene");
            }
        }
        return modalPanel;
    }

    public void choice2Buttons(string _text, UnityAction event1, UnityAction event2) {
        question.text = _text;
        choice2Buttons(event1, event2);
    }

    protected override void hideModalPanel() {
        modalPanelBackground.SetActive(false);
        disablePanel();
        // The fade runs only when an Animator is present, because objectFadeOut fetches one and
        // plays on it directly.
        if (modalPanelObject.GetComponent<Animator>())
            UIAnimations.objectFadeOut(modalPanelObject);
    }

    protected override void disablePanel() {
        base.disablePanel();
        modalPanelBackground.SetActive(false);
    }

    public void ClickSound() {
        MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic>().ClickSound();
    }
}
