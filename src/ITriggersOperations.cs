using UnityEngine;

/// <summary>
/// Receives the trigger events that a TriggerSwitcher relays from a child collider.
/// </summary>
public interface ITriggersOperations
{
    void TriggerEnter(Collider _collider);
    void TriggerExit(Collider _collider);
    void TriggerStay(Collider _collider);
}
