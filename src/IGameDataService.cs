/*
 * A load and save contract for game data, implemented by GameDataFileWork.
 */
namespace Service
{
    public interface IGameDataService
    {
        GameData LoadGameData();
        void SaveGameData(GameData _data);
    }
}
