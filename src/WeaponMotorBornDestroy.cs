using System;
using UnityEngine;
using ThirdPersonCover;

public class WeaponMotorBornDestroy
{
	private GameObject currentObject;

	private Gun cachedGunComponent;

	private string currentWeaponName = string.Empty;

	private Transform weaponBone;

	public WeaponMotorBornDestroy(Transform _weaponBone)
	{
		this.currentObject = null;
		this.weaponBone = _weaponBone;
	}

	public Gun SetActiveWeapon(WeaponDescription[] weaponSet, int _index, CharacterMain characterMain)
	{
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
		if (this.currentWeaponName.ToLower() == weaponSet[weaponIndex].inGameWeaponName.ToLower())
		{
			return this.cachedGunComponent;
		}
		if (this.currentObject != null)
		{
			UnityEngine.Object.Destroy(this.currentObject);
		}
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
		string text = string.Empty;
		if (_characterMain.myType == CharacterType.PlayerCharacter)
		{
			int customization = MainProcessLogic.instance.postBox.gameData.weapons[_weaponName].customization;
			if (customization > 0)
			{
				text = customization.ToString();
			}
		}
		string resourceItemName = "weaponprefabs/" + _weaponName + text;
		GameObject original = ResourceManager.instance.GetResourceItemAsObject(resourceItemName) as GameObject;
		this.currentObject = UnityEngine.Object.Instantiate<GameObject>(original, this.weaponBone);
		this.cachedGunComponent = this.currentObject.GetComponent<Gun>();
		this.SetupWeapon(this.currentObject);
		return this.currentObject;
	}

	private void SetupWeapon(GameObject _weapon)
	{
		GameObject gameObject = this.weaponBone.root.gameObject;
		WeaponBase component = _weapon.GetComponent<WeaponBase>();
		CharacterMain character = gameObject.GetComponent<CharacterMain>();
		character.currentWeapon = component;
		ReloadController reloadController = MainController.instance.GetController("Reload").GetComponent<ReloadController>();
		Weapon.Abilities abilitiesByInGameName = MainInGameLogic.GetInstance().mainvariables.weaponAbilitiesSet.GetAbilitiesByInGameName(component.weaponName, null);
		Action<int, int> action = null;
		if (character.myType == CharacterType.PlayerCharacter)
		{
			action = new Action<int, int>(reloadController.DisplayRounds);
			AutoFire autoFire = character.GetComponent<AutoFire>();
			if (autoFire != null)
			{
				autoFire.SetNewWeaponAbilities(abilitiesByInGameName);
			}
		}
		component.Initialize(gameObject, abilitiesByInGameName, action);
	}

	private CharacterMain Character()
	{
		GameObject gameObject = this.weaponBone.root.gameObject;
		CharacterMain component = gameObject.GetComponent<CharacterMain>();
		return component;
	}
}
