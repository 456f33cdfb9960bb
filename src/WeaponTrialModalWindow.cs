/// <summary>
/// The window that tells the player a weapon trial has started.
/// </summary>
public class WeaponTrialModalWindow : AbstractModalWindowOld
{
}
