/*
 * Spawns and removes the weapon object that a character holds on its weapon bone. SetActiveWeapon
 * takes a 1-based index into the weapon set. An index of 0 or less unequips. The same weapon name
 * returns the cached Gun without respawning. Otherwise the old object is destroyed and a new
 * prefab is spawned. The character owning the bone's root gets the new weapon and its abilities.
 * Players also get round display, ammo visibility and auto-fire updates.
 */
using System;
using UnityEngine;
using ThirdPersonCover;

public class WeaponMotorBornDestroy
{
	private GameObject currentObject;

	private Gun cachedGunComponent;

	/// <summary>
	/// Kept in its original case. Comparisons lower-case both sides.
	/// </summary>
	private string currentWeaponName = string.Empty;

	private Transform weaponBone;

	public WeaponMotorBornDestroy(Transform _weaponBone)
	{
		this.currentObject = null;
		this.weaponBone = _weaponBone;
	}

	public Gun SetActiveWeapon(WeaponDescription[] weaponSet, int _index, CharacterMain characterMain)
	{
		// The set is 1-based from the caller's side. For example, index 1 selects weaponSet[0].
		int weaponIndex = _index - 1;
		if (weaponIndex < 0)
		{
			this.currentWeaponName = string.Empty;
			if (this.currentObject != null)
			{
				UnityEngine.Object.Destroy(this.currentObject);
			}
			if (characterMain.myType == CharacterType.PlayerCharacter)
			{
				MainController.instance.SetAmmoVisible(false);
			}
			this.Character().currentWeapon = null;
			return null;
		}
		// Case-insensitive match: reselecting the equipped weapon keeps the existing object.
		if (this.currentWeaponName.ToLower() == weaponSet[weaponIndex].inGameWeaponName.ToLower())
		{
			return this.cachedGunComponent;
		}
		if (this.currentObject != null)
		{
			UnityEngine.Object.Destroy(this.currentObject);
		}
		// The new object is stored on the description, so the set can reach the spawned weapon.
		weaponSet[weaponIndex].Item = this.BornNewWeapon(weaponSet[weaponIndex].inGameWeaponName.ToLower(), characterMain);
		this.currentWeaponName = weaponSet[weaponIndex].inGameWeaponName;
		if (characterMain.myType == CharacterType.PlayerCharacter)
		{
			MainController.instance.SetAmmoVisible(true);
		}
		return this.cachedGunComponent;
	}

	private GameObject BornNewWeapon(string _weaponName, CharacterMain _characterMain)
	{
		string customizationSuffix = string.Empty;
		if (_characterMain.myType == CharacterType.PlayerCharacter)
		{
			int customization = MainProcessLogic.instance.postBox.gameData.weapons[_weaponName].customization;
			if (customization > 0)
			{
				// Only player weapons use customizations. For example, customization 2 gives the
				// path "weaponprefabs/<name>2", while 0 uses the plain name.
				customizationSuffix = customization.ToString();
			}
		}
		string resourceItemName = "weaponprefabs/" + _weaponName + customizationSuffix;
		GameObject weaponPrefab = ResourceManager.instance.GetResourceItemAsObject(resourceItemName) as GameObject;
		// The weapon is spawned as a child of the bone, so it follows the hand.
		this.currentObject = UnityEngine.Object.Instantiate<GameObject>(weaponPrefab, this.weaponBone);
		this.cachedGunComponent = this.currentObject.GetComponent<Gun>();
		this.SetupWeapon(this.currentObject);
		return this.currentObject;
	}

	private void SetupWeapon(GameObject _weapon)
	{
		// The owner is the bone's root object, so CharacterMain must be on the top of the
		// hierarchy.
		GameObject owner = this.weaponBone.root.gameObject;
		WeaponBase weapon = _weapon.GetComponent<WeaponBase>();
		CharacterMain character = owner.GetComponent<CharacterMain>();
		character.currentWeapon = weapon;
		ReloadController reloadController = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
		Weapon.Abilities weaponAbilities = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(weapon.weaponName, null);
		Action<int, int> onRoundsChange = null;
		// Only the player gets a rounds-change callback to the reload display. Other characters
		// pass null.
		if (character.myType == CharacterType.PlayerCharacter)
		{
			onRoundsChange = reloadController.DisplayRounds;
			AutoFire autoFire = character.GetComponent<AutoFire>();
			if (autoFire != null)
			{
				autoFire.SetNewWeaponAbilities(weaponAbilities);
			}
		}
		weapon.Initialize(owner, weaponAbilities, onRoundsChange);
	}

	private CharacterMain Character()
	{
		GameObject owner = this.weaponBone.root.gameObject;
		return owner.GetComponent<CharacterMain>();
	}
}
