/*
 * Holds one market card's weapon stats, prices and flags, and drives its label, lock and frame
 * objects. The new-weapon label follows wasWatched: setWasWatched and the available view show it
 * while unwatched, newWeaponLableDisable marks it watched, and the unavailable view hides it.
 * WeaponUnlockables compares levelToUnlock with the player's level.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon card of the market: its stats, prices and state (available, bought, watched, trial),
/// and the card's view.
/// </summary>
public class WeaponObject : MonoBehaviour
{
    public enum weaponCategory
    {
        main,
        secondary,
        special
    }

    public string weaponName;
    public string weaponDisplayName;
    public weaponCategory marketCategory;
    public int levelToUnlock = 1;

    public int force;
    public int damage;
    public int accuracy;
    public int distance;

    public string weaponBuyTypeString = "soft";
    public int weaponCostSoft;
    public int weaponCostHard;
    public int ammo;
    public int ammoCostAmount;
    public int ammoIncreaseAmount;
    public int ammoMaxAmount;
    public bool canToBuyAmmo = true;
    public bool isInfiniteAmmo;

    public bool bought;
    public bool isAvailable;
    public bool isTrial;
    public bool wasTested;
    bool wasWatched;
    bool discounted;

    public GameObject buyButton;
    public Text buyCost;
    public Image buyType;
    public Text ammoCountLabel;
    public GameObject newWeaponLabel;
    public GameObject lockPanel;
    public GameObject selectionFrame;
    public Sprite normalBuyButtonTexture;
    public Sprite boughtBuyButtonTexture;
    public Sprite detailTexture;

    public bool getWasWatched()
    {
        return wasWatched;
    }

    public void setWasWatched(bool _value)
    {
        wasWatched = _value;
        // The label shows only on an available card not yet watched.
        newWeaponLabel.SetActive(isAvailable && !wasWatched);
    }

    public void newWeaponLableEnable()
    {
        // Leaves wasWatched as it is, so a later setWasWatched or available view can hide the
        // label again.
        newWeaponLabel.SetActive(true);
    }

    public void newWeaponLableDisable()
    {
        wasWatched = true;
        newWeaponLabel.SetActive(false);
    }

    public void setWeaponAvailableView()
    {
        lockPanel.SetActive(false);
        newWeaponLabel.SetActive(!wasWatched);
    }

    public void setWeaponUnavailableView()
    {
        lockPanel.SetActive(true);
        newWeaponLabel.SetActive(false);
    }

    public void weaponSelected()
    {
        selectionFrame.SetActive(true);
    }

    public void weaponUnselected()
    {
        selectionFrame.SetActive(false);
    }

    /// <summary>
    /// Shows the saved ammo on the card.
    /// </summary>
    public void fillWeaponInfo(GameData _gameData)
    {
        ammo = _gameData.weapons[weaponName].ammo;
        // Infinite ammo shows ∞, though ammo still takes the saved count.
        ammoCountLabel.text = isInfiniteAmmo ? "∞" : ammo.ToString();
    }

    /// <summary>
    /// A weapon that was tried out costs a fifth less, once.
    /// </summary>
    public void discountCost()
    {
        // The discounted flag makes the cut apply once per card object; repeat calls leave the
        // costs unchanged.
        if (discounted)
            return;
        discounted = true;
        // Integer division rounds the cut down: 103 loses 20 and becomes 83, and a cost below 5
        // loses nothing.
        weaponCostSoft -= weaponCostSoft / 5;
        weaponCostHard -= weaponCostHard / 5;
    }
}
