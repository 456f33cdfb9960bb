/*
 * Passes this collider's trigger enter, exit and stay events to every ITriggersOperations on this
 * object or its parents. These are gathered once in Start, so handlers added later are not called.
 */
using UnityEngine;

public class TriggerSwitcher : MonoBehaviour {

    ITriggersOperations[] triggerOperations;

	void Start () {
        triggerOperations = GetComponentsInParent<ITriggersOperations>();
	}

    void OnTriggerEnter(Collider _collider)
    {
        foreach(ITriggersOperations op in triggerOperations)
        {
            op.TriggerEnter(_collider);
        }
    }

    void OnTriggerExit(Collider _collider)
    {
        foreach (ITriggersOperations op in triggerOperations)
        {
            op.TriggerExit(_collider);
        }
    }

    void OnTriggerStay(Collider _collider)
    {
        foreach (ITriggersOperations op in triggerOperations)
        {
            op.TriggerStay(_collider);
        }
    }
}
