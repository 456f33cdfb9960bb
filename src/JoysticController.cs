using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The movement joystick; its body can be hidden (the tutorial blinks it). Its axes (-1..1, x to
/// the right, y ahead) move the player while they are off centre.
/// </summary>
public class JoysticController : BaseController
{
    public GameObject body;
    public Slider axisX;
    public Slider axisY;

    public void TurnJoysticBody(bool _state)
    {
        body.SetActive(_state);
    }

    public void OnAxisChange(float _value)
    {
        MainController.instance.ControllerValueChange(controllerType, new Vector2(axisX.value, axisY.value));
    }
}
