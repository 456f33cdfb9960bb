namespace Service
{
    /// <summary>
    /// Game data for the levels, read from and written to MainMenuInteractor's save file.
    /// </summary>
    public class GameDataFileWork : MainMenuInteractor, IGameDataService
    {
        public GameData LoadGameData()
        {
            return loadData();
        }

        public void SaveGameData(GameData _data)
        {
            saveData(_data);
        }
    }
}
