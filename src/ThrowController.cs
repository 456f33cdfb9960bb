using UnityEngine.UI;

/// <summary>
/// The grenade control; it shows how many grenades there are.
/// </summary>
public class ThrowController : BaseController
{
    public Text roundsText;

    public void DisplayRounds(int _rounds, int _allRounds)
    {
        roundsText.text = (_rounds + _allRounds).ToString();
    }
}
