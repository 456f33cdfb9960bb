using UnityEngine;

/// <summary>
/// The level's pause menu: creates its GameMenuPresenter and shows the screen that the presenter's
/// state asks for (the paused menu, its settings, or none while the game runs). Its buttons call
/// the presenter; leaving for the main menu is asked first in the in-game modal window.
/// </summary>
public class GameMenuView : MonoBehaviour, IGameMenuView
{
    public GameObject menuScreen;
    public GameObject settingsScreen;

    GameMenuPresenter presenter;

    void Awake()
    {
        presenter = gameObject.AddComponent<GameMenuPresenter>();
        presenter.Initialize(this);
    }

    public void showSettings()
    {
        menuScreen.SetActive(false);
        settingsScreen.SetActive(true);
    }

    public void showMenu()
    {
        settingsScreen.SetActive(false);
        menuScreen.SetActive(true);
    }

    public void showGame()
    {
        menuScreen.SetActive(false);
        settingsScreen.SetActive(false);
    }

    public void PausePressed()
    {
        presenter.gameMenuPressed(menuScreen);
    }

    public void SettingsPressed()
    {
        presenter.settingsPressed(settingsScreen);
    }

    public void BackPressed()
    {
        presenter.backPressed();
    }

    /// <summary>
    /// Yes leaves the paused level for the main menu.
    /// </summary>
    public void MainMenuPressed()
    {
        InGameGUIModalWindow.Instance().choice2Buttons(Localization.value("exit to menu"), presenter.mainMenuPressed, () => { });
    }
}
