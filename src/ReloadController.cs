using UnityEngine.UI;

/// <summary>
/// The reload control; it shows the rounds in the clip and in reserve ("12 / 48", "∞" for infinite).
/// </summary>
public class ReloadController : BaseController
{
    public const int INFINITE_ROUNDS = -200;
    public Text roundsText;

    public void DisplayRounds(int _rounds, int _allRounds)
    {
        roundsText.text = _rounds + " / " + (_allRounds == INFINITE_ROUNDS ? "∞" : _allRounds.ToString());
    }
}
