namespace Service
{
    public static class SceneLoader
    {
        /// <summary>
        /// Scene name of a mission: campaign 1, mission 2 gives "level_1002".
        /// </summary>
        public static string GenerateLevelName(int _campaign, int _mission)
        {
            return "level_" + (_campaign * 1000 + _mission);
        }
    }
}
