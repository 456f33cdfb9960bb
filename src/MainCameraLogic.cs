using UnityEngine;

/// <summary>
/// The player's camera of the older controllers (obsolete/): a narrower field of view while
/// aiming.
/// </summary>
public class MainCameraLogic : MonoBehaviour
{
    public float normalFov = 60f;
    public float aimedFov = 40f;

    public void SetFovAngle(bool _aimed)
    {
        GetComponent<Camera>().fieldOfView = _aimed ? aimedFov : normalFov;
    }
}
