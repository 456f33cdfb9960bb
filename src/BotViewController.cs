using ThirdPersonCover;
using UnityEngine;

/// <summary>
/// A bot's view: where the bot looks and aims, from its eyes.
/// </summary>
public class BotViewController : ThirdPersonCamera
{
    public void Init()
    {
        Distance = 0f;
        Target = transform.root.gameObject;
    }

    public void SetBotViewDirection(Vector3 _eulerAngles)
    {
        Horizontal = _eulerAngles.y;
        Vertical = _eulerAngles.x > 180f ? _eulerAngles.x - 360f : _eulerAngles.x;
    }
}
