using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fixed values of the game: prices, scene names by build index, message colours.
/// </summary>
public static class Defaults
{
    public static class Prices
    {
        public const int priceInHardForRevive = 5;
        public const int priceInSoftForRevive = 1000;
    }

    public static Dictionary<int, string> scenesNamesFromIndex = new Dictionary<int, string>
    {
        { 0, "MainMenu" },
        { 1, "level_1001" },
        { 2, "level_1002" },
        { 3, "level_1003" }
    };

    public static Color OrangeColor = new Color(1f, 0.5f, 0f);
    public static Color GreenColor = new Color(0.2f, 0.8f, 0.2f);
}
