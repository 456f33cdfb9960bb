using UnityEngine;

/// <summary>
/// A cover trigger of the older controllers (obsolete/): the kind of cover it gives and the
/// fraction allowed to use it (All for everyone).
/// </summary>
public class HideZone : MonoBehaviour
{
    public HidingPlaceType zoneIs = HidingPlaceType.Horizontal;
    public Fraction allowedFraction = Fraction.All;
}
