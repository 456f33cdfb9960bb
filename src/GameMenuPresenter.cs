/*
 * A pause-menu state machine for a level. Each button call sets menuState, and stateChanged then
 * applies it: timeScale goes to 0 when paused and back to 1 in game, and the view is told which
 * screen to show. stateChanged uses view, so Initialize has to run before any button call. Back
 * steps from Settings to Paused and from Paused to Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public interface IGameMenuPresenter
{
    void Initialize(IGameMenuView view); // set a reference to this object into the view model
}

public class GameMenuPresenter : MonoBehaviour, IGameMenuPresenter
{
    public enum MenuState
    {
        Settings,
        Loading,
        Paused,
        Game
    }

    public IGameMenuView view;

    private GameObject currentScreen = null;

    private MenuState menuState = MenuState.Game;

    public void Initialize(IGameMenuView view)
    {
        this.view = view;
    }

    private void stateChanged()
    {
        switch (menuState)
        {
            case MenuState.Settings:
                view.showSettings();
                break;
            case MenuState.Loading:
                break;
            case MenuState.Paused:
                // This freezes scaled time, so physics and deltaTime-driven updates stop.
                Time.timeScale = 0;
                view.showMenu();
                break;
            case MenuState.Game:
                Time.timeScale = 1;
                view.showGame();
                break;
        }
    }

    public void settingsPressed(GameObject screen)
    {
        currentScreen = screen;
        menuState = MenuState.Settings;
        stateChanged();
    }

    public void mainMenuPressed()
    {
        // timeScale persists across scene loads, so without this reset the main menu would open
        // frozen after a pause.
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync(0);
    }

    /// <summary>
    /// This does nothing in the Game or Loading states.
    /// </summary>
    public void backPressed()
    {
        switch (menuState)
        {
            case MenuState.Settings:
                menuState = MenuState.Paused;
                stateChanged();
                break;
            case MenuState.Paused:
                menuState = MenuState.Game;
                stateChanged();
                break;
        }
    }

    public void gameMenuPressed(GameObject screen)
    {
        menuState = MenuState.Paused;
        stateChanged();
    }
}
