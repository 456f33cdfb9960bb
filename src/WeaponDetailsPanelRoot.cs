/*
 * A panel shows one weapon's details by turning its child objects on or off from the weapon's
 * purchase, ammo and unlock-level state. InitVisualization reads the player's level through
 * MainMenuView.instance's presenter, so those must exist before it is called.
 */
using System;
using UnityEngine;

public class WeaponDetailsPanelRoot : AbstractMainMenuPanelRoot
{
    public Container container;

    [Serializable]
    public class Container : AbstractComponentContainer
    {
        public UnityEngine.UI.Button BuyAmmoButton;
        public GameObject ammoCountText;
        public GameObject infiniteAmmoIcon;
        public UnityEngine.UI.Text willBeAvailableOnLevelText;
        public GameObject blockPanel;
        public GameObject checkMark;
        public GameObject ammoImage;
    }

    public override void Show()
    {
        base.Show();
        MainMenuView.instance.ShowTopPanel(true);
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void InitVisualization(WeaponObject _weaponObject)
    {
        bool bought = _weaponObject.bought;
        bool isInfiniteAmmo = _weaponObject.isInfiniteAmmo;

        //detals screen
        container.BuyAmmoButton.gameObject.SetActive(bought && !isInfiniteAmmo);
        // Ammo buying and the ammo count appear only for bought weapons with finite ammo, and a
        // bought weapon with infinite ammo shows the infinite icon instead.
        container.ammoCountText.SetActive(bought && !isInfiniteAmmo);
        container.ammoImage.SetActive(_weaponObject.canToBuyAmmo);
        container.infiniteAmmoIcon.SetActive(bought && isInfiniteAmmo);
        container.checkMark.SetActive(bought);

        int currentLevel = MainMenuView.instance.presenter.getGameData().xp.getCurrentLevel();
        // An equal level counts as unlocked, so levelToUnlock 5 at current level 5 hides the block
        // panel.
        if (_weaponObject.levelToUnlock <= currentLevel)
        {
            container.blockPanel.SetActive(false);
        }
        else
        {
            container.blockPanel.SetActive(true);
        }

        string splashPhrase = Localization.value("Станет доступно на уровне", string.Empty);
        string levelRequired = " " + _weaponObject.levelToUnlock.ToString();
        // The localized phrase holds a *** placeholder, so with levelToUnlock 7 it receives " 7",
        // leading space included.
        splashPhrase = splashPhrase.Replace("***", levelRequired);
        container.willBeAvailableOnLevelText.text = splashPhrase;

    }
}
