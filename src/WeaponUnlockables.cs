using System;
using System.Linq;

/// <summary>
/// Which market weapons the player's level has unlocked.
/// </summary>
[Serializable]
public class WeaponUnlockables
{
    public WeaponObject[] getCurrentUnlockedWeapons(WeaponObject[] _weapons, int _level)
    {
        return _weapons.Where(w => w.levelToUnlock <= _level).ToArray();
    }
}
