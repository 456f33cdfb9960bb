/// <summary>
/// Sets the targets of a level's achievements and its completion bonus before the level starts.
/// </summary>
public static class AchievementsGenerator
{
    public static void SetupAchievementsBeforeGameForCurrentGameLevel(GameData _gameData, string _levelName)
    {
        int mission = int.Parse(_levelName.Substring(_levelName.Length - 3));
        _gameData.ClearAchievements();
        _gameData.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.DoKills, 3 + 2 * mission, "Убей врагов", 100 * mission, 20);
        _gameData.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.DoHeadshots, mission, "Попади в голову", 150 * mission, 20);
        _gameData.AddTargetAchievement(MainInGameLogic.WhatToDoAchievement.KillWithGun, 1, "Убей пистолетом", 50 * mission, 10);
        _gameData.bonusLevelComplete = 500 * mission;
    }
}
