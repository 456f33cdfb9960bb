using System;
using System.Collections.Generic;

/// <summary>
/// The part of the saved game data that a level uses: weapons, money, grenades and the gang.
/// </summary>
[Serializable]
public class IngameMoneyWeaponsData
{
    public Dictionary<string, GameData.Weapon> weapons = new Dictionary<string, GameData.Weapon>();
    public int softMoneyAmount;
    public int hardMoneyAmount;
    public int inPackGrenades;
    public int gangSelected;
    public int gangAmmount;
}
