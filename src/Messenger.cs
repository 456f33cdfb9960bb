using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A debug switch: its key shows or hides the debug panels listening to it.
/// </summary>
public class Messenger : MonoBehaviour
{
    [Serializable]
    public class StateEvent : UnityEvent<Messenger>
    {
    }

    public KeyCode key = KeyCode.F3;
    public StateEvent onStateChange = new StateEvent();

    bool localShowFlag;

    public bool GetlocalShowFlag()
    {
        return localShowFlag;
    }

    void Update()
    {
        if (Input.GetKeyDown(key))
        {
            localShowFlag = !localShowFlag;
            onStateChange.Invoke(this);
        }
    }
}
