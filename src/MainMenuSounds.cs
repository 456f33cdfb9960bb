/*
 * Holds inspector-assigned audio clips for main menu sound effects; it has no behaviour of its
 * own.
 */
using UnityEngine;


public class MainMenuSounds : MonoBehaviour {
	public AudioClip Click, EnergyGain, LevelUp, OpenCase, GainReward, BackButton, RestoreSettings;
	public AudioClip GunBuySecondary, GunBuyMain, GunBuySpecial, BuyAmmo, ModalWindow, BuyGrenade;
}
