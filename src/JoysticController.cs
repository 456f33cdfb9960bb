using UnityEngine;

/// <summary>
/// The movement joystick; its body can be hidden (the tutorial blinks it).
/// </summary>
public class JoysticController : BaseController
{
    public GameObject body;

    public void TurnJoysticBody(bool _state)
    {
        body.SetActive(_state);
    }
}
