/*
 * Invokes the inspector-assigned event once, on the first frame the sibling CharacterMain's health
 * is below healthMargin.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CharacterMain))]

public class CharacterHealthTrigger : MonoBehaviour
{
	[System.Serializable]
	public class EventTriggerCharacterHealth : UnityEvent {}

    public float healthMargin;
    private bool worked;
    private bool initialized;

    private CharacterMain characterMain;

    public EventTriggerCharacterHealth characterHealthTrigger;

    void Start ()
    {
        characterMain = GetComponent<CharacterMain>();
        // Unity's bool conversion makes this true once Start has cached characterMain, so Update
        // waits until then.
        initialized = this;
	}
    void Update ()
    {
        if (!initialized)
        {
            return;
        }
        if (characterMain.characterHealth < healthMargin && !worked)
        {
            // Set before invoking so the event cannot fire again while health stays low.
            worked = true;
            characterHealthTrigger.Invoke();
        }
    }
}
