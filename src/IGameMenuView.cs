/// <summary>
/// The screens that the pause menu's presenter switches between.
/// </summary>
public interface IGameMenuView
{
    void showSettings();
    void showMenu();
    void showGame();
}
