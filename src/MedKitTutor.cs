using UnityEngine;

/// <summary>
/// On the first aid control: the hint that shows it when the player's health is low.
/// </summary>
public class MedKitTutor : MonoBehaviour
{
    public GameObject hint;

    public void ShowMedKitTutor()
    {
        hint.SetActive(true);
        OnScreenMessager.InfoMessage(Localization.value("medkit tutor"), true);
    }
}
