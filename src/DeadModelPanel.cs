/*
 * Death screen that pauses the game, shows level progress, and offers revival for an ad, hard
 * currency or soft currency, or else a replay or surrender. OnEnable logs the death, plays the
 * intro animation, sets button states from the cached money and sets timeScale to 0. The exits
 * call FadeOut or hand it on as a callback; FadeOut plays the outro and, after half a second of
 * real time, destroys the panel and restores timeScale to 1. Revives restore health through
 * RootCharacterController.InactiveAction, and the paid ones also add ammo.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class DeadModelPanel : MonoBehaviour
{
    /// <summary>
    /// Limit checked against MainInGameLogic.reviveUsedCount in AddHealthAndGo and
    /// VariableElementsChange.
    /// </summary>
    const int MAX_REVIVE_COUNT = 3;
	private IngameMoneyWeaponsData _cachedGameData;
	public int progressPercent = 50;
	/// <summary>
	/// Captured once when the component is created, from whatever GetInstance returns at that
	/// moment, and never refreshed.
	/// </summary>
	MainInGameLogic inGameLogic = MainInGameLogic.GetInstance ();

    private IngameMoneyWeaponsData cachedGameData
    {
        get
        {
            // Fetched on first use and reused afterwards.
            if(_cachedGameData == null)
            {
                _cachedGameData = MainInGameLogic.GetInstance().cachedGameData;
            }
            return _cachedGameData;
        }
    }
    Transform mainInGameCanvas;
	CharacterMain playerCharacterMain;
	RootCharacterController playerCharacterConroller;

    void Start()
    {
        var rect = GetComponent<RectTransform>();
        // Forces unit scale whatever scale the panel was spawned with.
        rect.localScale = Vector3.one;
    }

    void Update()
	{
	}

    void OnEnable()
	{
        AppMetrica.LoggedEvent("Умер на уровне " + SceneManager.GetActiveScene().name);

        FadeIn();
		VariableElementsChange();
		mainInGameCanvas = MainProcessLogic.GetMainInGameCanvas ();
		progressPercent = MainInGameLogic.GetInstance ().mainvariables.progressPercent;
		string txt = progressPercent + "% " + Localization.value ("завершено.\nНе сдавайся сейчас.", "");
		Extensions.SearchHierarchyForChild (transform, "ProgressText", false).GetComponent<Text> ().text = txt;
		// Freezes game time; DestroyMe and the revive paths set it back to 1.
		Time.timeScale = 0;
		playerCharacterMain = MainController.instance.GetPlayer().GetComponent<CharacterMain>();
		playerCharacterConroller = MainController.instance.GetPlayer().GetComponent<RootCharacterController>();
	}

	public void FadeOut()
	{
		FadeOut(false);
    }

	public void FadeOut(bool isReplay)
	{
		float time = 0.5f;
		var anim = Extensions.SearchHierarchyForChild(transform, "DeadModalWindow", false).GetComponent<Animator>();
		anim.Play("ZoominPanelOut");
		// Uses real time because timeScale is 0 here and a scaled wait would not advance.
		MainProcessLogic.instance.ExecuteThread(Extensions.WaitTime(this, time, DestroyMe, TimeType.RealTime));
        
        if (isReplay)
        {
	        // Controls come back after the same 0.5 s delay. This happens only on the replay and
	        // revive paths, where the player resumes.
	        StartCoroutine(Extensions.WaitTime(MainProcessLogic.instance, time, () =>
	        {
		        new Service.InGameControls().TurnGameControlls(true);
	        }, TimeType.RealTime));
        }
    }

	private void DestroyMe()
    {
        Destroy(gameObject);
        // Restoring timeScale here ends the pause on every path that reaches FadeOut.
        Time.timeScale = 1;
	}

	public void FadeIn()
    {
        var anim = Extensions.SearchHierarchyForChild(transform, "DeadModalWindow", false).GetComponent<Animator>();
        anim.Play("ZoominPanelIn");
    }

	public void Replay()
	{
		mainInGameCanvas.GetComponent<InGameMenuElementsLogic>().OnReplayPressed(FadeOut);
    }

	public void Surrender()
    {
		mainInGameCanvas.GetComponent<InGameMenuElementsLogic>().OnToMapMenuButton(new InGameMenuElementsLogic.ToMapParamsContainer(FadeOut, true));
    }

	public void AddHealthAndGo()
    {
	    // The counter rises before the check. With MAX_REVIVE_COUNT 3, the first two presses
	    // (counts 1 and 2) offer an ad and the third (count 3) goes straight to Replay.
	    inGameLogic.reviveUsedCount++;
        if (inGameLogic.reviveUsedCount < MAX_REVIVE_COUNT)
        {
            Action reviveAction = () =>
            {
                // Revives at 40% of max health: a character with 200 max health comes back with
                // 80.
                MainProcessLogic.instance.ExecuteThread(playerCharacterConroller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth * 0.4f));
                AppMetrica.LoggedEvent("AD Воскрешение за рекламу на уровне " + SceneManager.GetActiveScene().name);
                FadeOut(true);
            };
            // The revive runs only if the ad callback fires.
            Monetization.instance.ShowAd(Monetization.AD_TYPE.REVIVE, reviveAction);
        }
        else
        {
            Replay();
        }
    }

    private void VariableElementsChange()
	{
		var revHardButton = Extensions.SearchHierarchyForChild (transform, "RevHardButton", false).gameObject;
		var revSoftButton = Extensions.SearchHierarchyForChild (transform, "RevSoftButton", false).gameObject;
		var continueBut = Extensions.SearchHierarchyForChild(transform, "ContinueBut", false).gameObject;
		// Each revive button is interactable only if its balance covers its price.
		bool canUpgrade = cachedGameData.hardMoneyAmount >= Defaults.Prices.priceInHardForRevive ? true : false;
		revHardButton.GetComponent<Button>().interactable = canUpgrade;
		canUpgrade = cachedGameData.softMoneyAmount >= Defaults.Prices.priceInSoftForRevive ? true : false;
		revSoftButton.GetComponent<Button>().interactable = canUpgrade;
		// Matches AddHealthAndGo: below 2 used revives the next press still offers an ad, so the
		// label reads continue. At 2, the next press reaches 3 and replays, so the label reads
		// replay.
		if (MainInGameLogic.GetInstance ().reviveUsedCount < MAX_REVIVE_COUNT - 1)
		{
			GetButtonText (continueBut).text = Localization.value("ПРОДОЛЖИТЬ", "");
        }
        else
		{
			GetButtonText (continueBut).text = Localization.value("ПЕРЕИГРАТЬ", "");
		}

        var hardMoneyTxt = Extensions.SearchHierarchyForChild(transform, "HardMoneyText", false);
		var softMoneyTxt = Extensions.SearchHierarchyForChild(transform, "SoftMoneyText", false);
		hardMoneyTxt.GetComponent<Text>().text = Defaults.Prices.priceInHardForRevive.ToString();
		softMoneyTxt.GetComponent<Text>().text = Defaults.Prices.priceInSoftForRevive.ToString();
    }

	private Text GetButtonText(GameObject button)
	{
		Text result;
		try
		{
			// Expects the label on the button's first child; if that lookup throws, the error is
			// logged and null is returned.
			result =  button.transform.GetChild(0).GetComponent<Text>();
        }
		catch
		{
			result = null;
            Debug.LogError("Can't find txt comp in " + button.name);
		}
		return result;
	}

	public void RevHardButPress()
	{
		AppMetrica.LoggedEvent("Воскрешение за хард на уровне " + SceneManager.GetActiveScene().name);
		// Checked again on press because the balance may have changed since the buttons were set
		// up.
		if (cachedGameData.hardMoneyAmount < Defaults.Prices.priceInHardForRevive)
        {
            return;
        }
        Time.timeScale = 1;
		cachedGameData.hardMoneyAmount -= Defaults.Prices.priceInHardForRevive;
		var revHardButton = Extensions.SearchHierarchyForChild (transform, "RevHardButton", false).GetComponent<Button> ();
		revHardButton.interactable = false;
        
        var weaponAbilitiesSet = inGameLogic.mainvariables.weaponAbilitiesSet;
        var characterWeaponsSet = playerCharacterMain.characterWeaponsSet;
        // Each usable weapon except "throwweapon" gets five default clips: a clip volume of 30
        // adds 150 rounds.
        foreach (var weapon in characterWeaponsSet.weaponResources)
        {
            if (!weapon.IsWeaponCanBeUsed()) continue;
            if (weapon.inGameWeaponName == "throwweapon") continue;
            var abilitiesByInGameName = weaponAbilitiesSet.GetAbilitiesByInGameName(weapon.inGameWeaponName);
            int defaultClipVol = abilitiesByInGameName.clipVol;
            weapon.allHavingrounds += defaultClipVol * 5;
        }
        MainController.instance.RenewRoundsDiplaying();

        // Hard revive restores full max health, unlike the 40% ad revive.
        MainProcessLogic.instance.ExecuteThread(playerCharacterConroller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth));
        FadeOut(true);
    }

	public void RevSoftButPress()
	{
        
        AppMetrica.LoggedEvent("Воскрешение за софт на уровне " + SceneManager.GetActiveScene().name);
        Time.timeScale = 1;
		cachedGameData.softMoneyAmount -= Defaults.Prices.priceInSoftForRevive;
		var revSoftButton = Extensions.SearchHierarchyForChild(transform, "RevSoftButton", false).GetComponent<Button>();
		revSoftButton.interactable = false;

        var weaponAbilitiesSet = inGameLogic.mainvariables.weaponAbilitiesSet;
        var characterWeaponsSet = playerCharacterMain.characterWeaponsSet;
        foreach (var weapon in characterWeaponsSet.weaponResources)
        {
            if (!weapon.IsWeaponCanBeUsed()) continue;
            if (weapon.inGameWeaponName == "throwweapon") continue;
            var abilitiesByInGameName = weaponAbilitiesSet.GetAbilitiesByInGameName(weapon.inGameWeaponName);
            int defaultClipVol = abilitiesByInGameName.clipVol;
            // Soft revive adds two default clips per weapon, against five for hard: a clip volume
            // of 30 adds 60 rounds.
            weapon.allHavingrounds += defaultClipVol * 2;
        }
        MainController.instance.RenewRoundsDiplaying();
        MainProcessLogic.instance.ExecuteThread(playerCharacterConroller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth));
        FadeOut(true);
    }

    public void ClickSound()
	{
		MainProcessLogic.GetMainInGameCanvas().GetComponent<InGameMenuElementsLogic> ().ClickSound ();
    }

	void OnDisable()
	{
		// Returns the game state to running whenever the panel is disabled, which includes its
		// destruction.
		MainInGameLogic.GetInstance().gameState = MainInGameLogic.GameState.running;
	}
}
