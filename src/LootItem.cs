/*
 * Dropped loot that the player picks up by touching it. Only a player character with a weapon set
 * can take it. An empty weaponName means money added to the level's game data. Otherwise one
 * clip's worth of rounds goes to the matching weapon. A popup shows the gain and the item is
 * destroyed.
 */
using UnityEngine;

/// <summary>
/// Loot that a dead enemy drops: money, or rounds of a weapon (weaponName). The player takes it by
/// walking into its trigger.
/// </summary>
public class LootItem : MonoBehaviour
{
    public string weaponName;
    public int moneyCount;

    public void SetMoneyCount(int _count)
    {
        moneyCount = _count;
    }

    void OnTriggerEnter(Collider _other)
    {
        // The root is checked so that colliders on a character's child parts count as the
        // character.
        CharacterMain player = _other.transform.root.GetComponent<CharacterMain>();
        if (player == null || player.myType != CharacterType.PlayerCharacter || player.characterWeaponsSet == null)
            return;
        if (string.IsNullOrEmpty(weaponName))
        {
            MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount += moneyCount;
            OnScreenMessager.PopupMessage("+" + moneyCount, Defaults.GreenColor);
        }
        else
        {
            Weapon.WeaponResource weapon = player.characterWeaponsSet.GetWeaponResource(weaponName);
            // If the player lacks that weapon, the item stays where it is.
            if (weapon == null)
                return;
            int rounds = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(weaponName).clipVol;
            weapon.allHavingrounds += rounds;
            OnScreenMessager.PopupMessage(weaponName + " +" + rounds, Defaults.GreenColor);
        }
        Destroy(gameObject);
    }
}
