using UnityEngine;
using static SceneKit;

/// <summary>
/// The scripted content of the level scenes: in every level the pause menu (GameMenuView) and the
/// in-game modal window.
/// </summary>
public static class LevelScripted
{
    public static void Build(int _mission)
    {
        Transform main = PlayerLoop.FindObject("Main").transform;
        InGameGUIModalWindow modal = Modal<InGameGUIModalWindow>("InGameModal", main);
        modal.modalPanelObject.AddComponent<Animator>();
        modal.button1.onClick.AddPersistentListener(modal.ClickSound);
        modal.button2.onClick.AddPersistentListener(modal.ClickSound);
        GameMenu(main);
    }

    /// <summary>
    /// The pause button on the HUD, and the canvas GameMenu with the paused menu and its settings.
    /// </summary>
    static void GameMenu(Transform _main)
    {
        GameObject canvas = Obj("GameMenu");
        canvas.AddComponent<Canvas>();
        GameMenuView view = canvas.AddComponent<GameMenuView>();
        Btn("PauseButton", _main, view.PausePressed);
        view.menuScreen = UI("GameMenuPanel", canvas.transform, false);
        Btn("ResumeButton", view.menuScreen.transform, view.BackPressed);
        Btn("GameSettingsButton", view.menuScreen.transform, view.SettingsPressed);
        Btn("ToMainMenuButton", view.menuScreen.transform, view.MainMenuPressed);
        view.settingsScreen = UI("GameSettingsPanel", canvas.transform, false);
        Btn("GameSettingsBack", view.settingsScreen.transform, view.BackPressed);
    }
}
