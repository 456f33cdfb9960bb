using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The movement joystick; its body can be hidden (the tutorial blinks it). Its axes are the
/// sliders axisX and axisY (-1 to 1): a change of either moves the player.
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

    public void OnAxisChanged(float _value)
    {
        MainController.instance.ControllerValueChange(controllerType, new Vector2(axisX.value, axisY.value));
    }
}
