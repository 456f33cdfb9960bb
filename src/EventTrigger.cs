using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A level trigger: when an object of the wanted kind enters it, it is activated (once) and calls
/// its event with the activation data.
/// </summary>
public class EventTrigger : MonoBehaviour
{
    public class ActivationData
    {
        public object Data;
        public GameObject adObject;
    }

    [Serializable]
    public class ActivationEvent : UnityEvent<object>
    {
    }

    public ObjectTriggerType activatedBy = ObjectTriggerType.MainHero;
    public ActivationEvent onActivation = new ActivationEvent();

    public bool IsEventActivated { get; protected set; }

    protected virtual object GetData()
    {
        return null;
    }

    void OnTriggerEnter(Collider _other)
    {
        I_GetObjectTriggerType entered = _other.transform.root.GetComponent<I_GetObjectTriggerType>();
        if (IsEventActivated || entered == null || entered.GetTriggerType() != activatedBy)
            return;
        IsEventActivated = true;
        onActivation.Invoke(new ActivationData { Data = GetData(), adObject = _other.transform.root.gameObject });
    }
}
