using UnityEngine;

/// <summary>
/// Camera control settings of the older player controller (obsolete/): axis inversion and the
/// swipe sensitivity (degrees of turn, metres of camera height per unit of swipe), which the
/// saved sensitivity level scales.
/// </summary>
public static class Settings
{
    public static bool xControlInversion = false;
    public static bool yControlInversion = false;
    public static Vector2 CameraRotateSensivity = new Vector2(200f, 2f);
}
