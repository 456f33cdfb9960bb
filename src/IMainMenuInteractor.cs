/// <summary>
/// Reads and writes the menu's saved game data.
/// </summary>
public interface IMainMenuInteractor
{
    void Initialize(IMainMenuPresenter presenter);
    void saveData(GameData data);
    GameData loadData();
}
