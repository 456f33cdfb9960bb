using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the level the player has reached; closing it goes on with the menu's level-up check.
/// </summary>
public class NewLevelPanel : MonoBehaviour
{
    public Text levelLabel;

    public void NewLevel(GameData _gameData)
    {
        _gameData.xp.newLevel = false;
        MainMenuView.instance.presenter.saveGameData(_gameData);
        levelLabel.text = _gameData.xp.getCurrentLevel().ToString();
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        MainMenuView.instance.playSound(MainMenuView.SoundType.LevelUp);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        MainMenuView.instance.CheckLevelUp();
    }
}
