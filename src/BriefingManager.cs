using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The weapon slots of the briefing: the weapons the player takes into the mission
/// (GameData.selectedWeapons).
/// </summary>
public class BriefingManager : MonoBehaviour
{
    public Text secondarySlotLabel;
    IMainMenuPresenter presenter;

    public void initialize(IMainMenuView _view, IMainMenuPresenter _presenter)
    {
        presenter = _presenter;
    }

    /// <summary>
    /// Puts the bought secondary weapon that is not the starting gun into the secondary slot, beside
    /// the gun.
    /// </summary>
    public void SetSecondaryAllowedNonGuninSlot()
    {
        GameData gameData = presenter.getGameData();
        foreach (WeaponObject weapon in MainMenuView.instance.marketView.weaponObjects)
        {
            if (weapon.marketCategory != WeaponObject.weaponCategory.secondary || weapon.weaponName == "gun" || !gameData.weapons[weapon.weaponName].isBought)
                continue;
            foreach (WeaponObject other in MainMenuView.instance.marketView.weaponObjects)
                if (other.marketCategory == WeaponObject.weaponCategory.secondary && other.weaponName != "gun")
                    gameData.selectedWeapons.Remove(other.weaponName);
            gameData.selectedWeapons.Add(weapon.weaponName);
            secondarySlotLabel.text = weapon.weaponDisplayName;
            presenter.saveGameData(gameData);
            return;
        }
    }
}
