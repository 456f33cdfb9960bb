/*
 * Test component that on Awake takes the base modal window instance, wraps three logging methods
 * as the yes, no and cancel UnityActions, and then calls testFuctions.
 */
using UnityEngine;
using UnityEngine.Events;

public class TestModalWindow : MonoBehaviour
{
    AbstractModalWindowOld modalPanel;
    UnityAction yesAction;
    UnityAction noAction;
    UnityAction cancelAction;

    void Awake () {
        modalPanel = AbstractModalWindowOld.Instance ();
        yesAction = new UnityAction (testYes);
        noAction = new UnityAction (testNo);
        cancelAction = new UnityAction (testCancel);
        testFuctions ();
    }

    public void testFuctions () {
    }

    void testYes () {
        Debug.Log("Yeah!");
    }

    void testNo () {
        Debug.Log("Nope...");
    }

    void testCancel () {
        Debug.Log("Cancelling...");
    }
}
