/*
 * Drives the in-game weapon market screen: it loads saved weapon records from the presenter's
 * GameData, mirrors them onto the scene's WeaponObject components, and keeps buy, ammo, trial and
 * details widgets in step with money and availability. weaponObjects and gameDataWeapons are
 * paired strictly by index, so the inspector order of weaponObjects must match the fixed key order
 * built in getGameDataWeapons. State flows one way on load (GameData to weaponObjects) and back on
 * saveGameData (weaponObjects to GameData, then presenter). initialize must run before any other
 * public method, because the category arrays, gameDataWeapons and modalWindow are only set there.
 * Purchases go through a two-button modal, and trials are unlocked by a finished Appodeal rewarded
 * video.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Also acts as the rewarded video listener; the onRewardedVideo callbacks at the end of the class
/// are that interface's members.
/// </summary>
public class MarketView : MonoBehaviour, IRewardedVideoAdListener
{

    [System.Serializable]
    public class Container : AbstractComponentContainer
    {
        public Text categoryLabel;
        public GameObject detailsScreen;      //информация и детали оружия
        public GameObject buyAmmoButton;      //кнопка купить барабан на экране информации и деталей оружия
        public Container()
        {

        }
    }


    /// <summary>
    /// Both references are set in initialize; the gameData property dereferences presenter, so
    /// nothing may touch gameData before that call.
    /// </summary>
    private IMainMenuView view;
    private IMainMenuPresenter presenter;

    public MarketView.Container container;

    /// <summary>
    /// Inspector defaults only; getMoneyValues overwrites both with the GameData balances.
    /// checkBuyButtons compares against these cached values, so they lag GameData until
    /// getMoneyValues runs again.
    /// </summary>
    public int softMoneyAmount = 50000;
    public int hardMoneyAmount = 500;

    public Color notEnoughMoneyColor;
    public Color enoughMoneyColor;
    public Color softCostColor;
    public Color hardCostColor;

    public ScrollRect scrollRect;

    public GameObject weaponBuyButtonSoft;
    public GameObject weaponBuyButtonHard;

    public GameObject detailsButton;

    public GameObject marketScreenButton;
    public GameObject characterScreenButton;

    public GameObject marketScreen;
    public GameObject weaponWheelScreen;
    public GameObject characterScreen;

    public GameObject detailsScreen2;

    /// <summary>
    /// Must hold exactly one entry per key in getGameDataWeapons, in the same order: index i here
    /// is index i of gameDataWeapons. A length mismatch throws IndexOutOfRangeException in loops
    /// that walk one array and index the other.
    /// </summary>
    public WeaponObject[] weaponObjects;
    /// <summary>
    /// Per-category views of weaponObjects built by PlaceWeaponsToTypes; they stay null until
    /// initialize runs.
    /// </summary>
    private GameObject[]  secondaryWeaponObjects;
    private GameObject[]  mainWeaponObjects;
    private GameObject[]  specialWeaponObjects;

    public GameObject boughtButton;
    public GameObject buySoftButton;
    public GameObject buyHardButton;
    public GameObject tryButton;

    public GameObject ammoButtonwhere;
    public GameObject buyLabel;
    public GameObject anavailableLabel;
    public GameObject ammoSprite;

    public Sprite marketScreenDisabledSprite;
    public Sprite marketScreenEnabledSprite;

    public Sprite characterScreenDisabledSprite;
    public Sprite characterScreenEnabledSprite;

    public Text buySoftCostLabel;
    public Text buyHardCostLabel;

    public Text weaponName;
    /// <summary>
    /// Weapon the details screen, buy buttons and trial act on; it stays null until weaponSelected,
    /// buyButtonClicked or showDetailsFromBriefing sets it.
    /// </summary>
    private WeaponObject selectedWeapon;
    private WeaponObject testedWeapon;

    public GameObject characterModel;

    public Image weaponDetailsImage;

    public Text forceLabel;
    public Text damageLabel;
    public Text accuracyLabel;
    public Text distanceLabel;
    public Text ammoLabel;

    public Text detailAmmoCostLabel;
    public Text ammoCartridgesLabel;

    public Slider forceSlider;
    public Slider damageSlider;
    public Slider accuracySlider;
    public Slider distanceSlider;

    public Text softMoneyLabel;
    public Text hardMoneyLabel;

    MainMenuModalWindow modalWindow;

    public WeaponTrialModalWindow weaponTrialModelWindow;
    public GameObject weaponTrialTimer;

    UnityAction weaponTrialOkAction;
    UnityAction yesPurchaseAction;
    UnityAction noPurchaseAction;

    /// <summary>
    /// Set to "soft" or "hard" just before the confirm modal opens and read by purchaseYes when the
    /// player confirms.
    /// </summary>
    string purchaseType;

    /// <summary>
    /// Category name matched case-insensitively against the marketCategory enum names in
    /// showWeapons.
    /// </summary>
    public  string weaponWheelType;

    public Text secondaryAvailableLabel;
    public Text mainAvailableLabel;
    public Text specialAvailableLabel;

    public  WeaponUnlockables weaponUnlockables;

    public  RealtimeTimer realtimeTimer;

    /// <summary>
    /// Weapons unlocked by the last checkWeaponsAvailabilityByLevel call;
    /// resetWeaponAvailabilityByLevel clears their flags and empties it.
    /// </summary>
    public  WeaponObject[] objects;

    /// <summary>
    /// Weapon records in the fixed order from getGameDataWeapons; each entry's name is the key used
    /// to write back into gameData.weapons.
    /// </summary>
    GameData.Weapon[] gameDataWeapons;

    public Sprite softIcon;
    public Sprite hardIcon;

    /// <summary>
    /// Read through the presenter on every access rather than cached.
    /// </summary>
    private GameData gameData
    {
        get
        {
            return presenter.getGameData();
        }
    }

    //инициализация маркета
    public void initialize(IMainMenuView view, IMainMenuPresenter presenter)
    {
        // Assigned first because every step below reads gameData through presenter.
        this.view = view;
        this.presenter = presenter;
        // Must precede showWeaponsAvailableLabels, which counts over the category arrays built
        // here.
        PlaceWeaponsToTypes();

        //загружаем данные об оружии
        getGameDataWeapons();
        //конвертируем полученные данные об оружии в данные оружия из маркета
        convertWeapons();
        //обновляем значения денег
        getMoneyValues();
        //проверяем все оружие на статус куплено
        checkAllWeaponBoughtStatus();
        //проверяем все оружие на статус просмотрено
        checkAllWeaponsWatchedStatus();
        //проверяем все оружие на статус доступности
        checkAllWeaponAvailableStatus();
        //проверяем все оружие на патроны
        checkAllWeaponAmmo();
        //проверяем все оружие на статус просмотрено
        checkAllWeaponsWatchedStatus();
        //сообщаем доступное оружие
        showWeaponsAvailableLabels();

        // Fetched last; buy flows use it through modalWindowActivate, so purchases before
        // initialize would fail.
        modalWindow = MainMenuModalWindow.Instance();
    }

	public void showMarketScreen()
    {

        // Counts are recomputed on each visit, so unlocks since the last visit show up.
        showWeaponsAvailableLabels();
        detailsButton.SetActive(false);
        marketScreen.SetActive(true);
        characterScreen.SetActive(false);
        hideWeaponsWheelScreen();
        marketScreenButton.GetComponent<Image>().sprite = marketScreenEnabledSprite;
        characterScreenButton.GetComponent<Image>().sprite = characterScreenDisabledSprite;
    }

    public void showCharacterScreen()
    {
        marketScreen.SetActive(false);
        characterScreen.SetActive(true);
        marketScreenButton.GetComponent<Image>().sprite = marketScreenDisabledSprite;
        characterScreenButton.GetComponent<Image>().sprite = characterScreenEnabledSprite;
        // Both tab buttons are hidden once their sprites are swapped.
        marketScreenButton.SetActive(false);
        characterScreenButton.SetActive(false);
        characterModel.SetActive(true);
    }

    /// <summary>
    /// Clears isAvailable on every currently unlocked weapon, then empties objects, so a second
    /// call does nothing until checkWeaponsAvailabilityByLevel refills it.
    /// </summary>
    public void resetWeaponAvailabilityByLevel(int level)
    {
        for(int i = 0; i< objects.Length; i++)
        {
            objects[i].isAvailable = false;
        }
        objects = new WeaponObject[0];
    }

    //проверяем оружие на доступность по расписанию
    public void checkWeaponsAvailabilityByLevel(int level)
    {
        // Set only by weapons that switch from unavailable to available here and were never
        // watched. Example: with two unlocked weapons, one already available and one newly
        // unlocked but unwatched, the flag becomes true and the menu shows the new-weapon marker.
        bool unwatchedWeapon = false;
        objects = weaponUnlockables.getCurrentUnlockedWeapons(weaponObjects,level);
        for(int i = 0; i < objects.Length; i++)
        {
            if(!objects[i].isAvailable)
            {
                objects[i].isAvailable = true;
                if(!objects[i].getWasWatched())
                {
                    unwatchedWeapon = true;
                }
            }
        }
        if (unwatchedWeapon)
        {
            view.setMarketButtonNewWeaponEnabled();
        }
        else
        {
            view.setMarketButtonNewWeaponDisabled();
        }
        // The view refresh also saves, so newly granted availability is persisted.
        checkAllWeaponAvailableStatus();
        showWeaponsAvailableLabels();
        checkBuyButtons();
    }

    //сообщаем доступное оружие
    public void showWeaponsAvailableLabels()
    {
        // A weapon counts when it is available or already bought. Example: three secondary
        // weapons, one bought and one available, gives "2 / 3".
        int availableSecondaryCounter = 0;
        int availableMainCounter = 0;
        int availableSpecialCounter = 0;

        for(int i=0; i<secondaryWeaponObjects.Length; i++)
        {
            if(secondaryWeaponObjects[i].GetComponent<WeaponObject>().isAvailable ||secondaryWeaponObjects[i].GetComponent<WeaponObject>().bought)
            {
                availableSecondaryCounter ++;
            }
        }
        for (int i = 0; i < mainWeaponObjects.Length; i++)
        {
            if (mainWeaponObjects[i].GetComponent<WeaponObject>().isAvailable || mainWeaponObjects[i].GetComponent<WeaponObject>().bought)
            {
                availableMainCounter++;
            }
        }
        for (int i = 0; i < specialWeaponObjects.Length; i++)
        {
            if (specialWeaponObjects[i].GetComponent<WeaponObject>().isAvailable || specialWeaponObjects[i].GetComponent<WeaponObject>().bought)
            {
                availableSpecialCounter++;
            }
        }

        secondaryAvailableLabel.text = availableSecondaryCounter.ToString() + " / " + secondaryWeaponObjects.Length;
        mainAvailableLabel.text = availableMainCounter.ToString() + " / " + mainWeaponObjects.Length;
        specialAvailableLabel.text = availableSpecialCounter.ToString() + " / " + specialWeaponObjects.Length;
    }

    //вкладка магазин
    public void showWeapons()
    {
		// Lowercased weaponWheelType must be one of these three keys; anything else throws
		// KeyNotFoundException before the list is filtered.
		Dictionary<string,string> names = new Dictionary<string, string>
		{
			{"main", "category_main"},
			{"secondary", "category_secondary"},
			{"special", "category_special"},
		};
		container.categoryLabel.text = Localization.value(names[weaponWheelType.ToLower()]);
        // Bought flags and buy-button views are refreshed before the list is shown, so costs and
        // affordability match the current balance.
        checkAllWeaponBoughtStatus();
        fillInfoPanel();
        // Shows only weapons whose category enum name, lowercased, equals the selected type; the
        // rest are deactivated.
        foreach (WeaponObject obj in weaponObjects)
        {
            if (weaponWheelType.ToLower() == obj.marketCategory.ToString().ToLower())
            {
                obj.gameObject.SetActive(true);
            }
            else 
            {
                obj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Splits weaponObjects by marketCategory while keeping inspector order; a category outside the
    /// three cases is left out of every array.
    /// </summary>
    void PlaceWeaponsToTypes()
    {
        List<GameObject> mainWeaponsList = new List<GameObject>();
        List<GameObject> secondaryWeaponsList = new List<GameObject>();
        List<GameObject> specialWeaponsList = new List<GameObject>();
        foreach (WeaponObject obj in weaponObjects)
        {
            switch(obj.marketCategory)
            {
                case WeaponObject.weaponCategory.main:
                    mainWeaponsList.Add(obj.gameObject);
                    break;
                case WeaponObject.weaponCategory.secondary:
                    secondaryWeaponsList.Add(obj.gameObject);
                    break;
                case WeaponObject.weaponCategory.special:
                    specialWeaponsList.Add(obj.gameObject);
                    break;
            }
        }
        mainWeaponObjects = mainWeaponsList.ToArray();
        secondaryWeaponObjects = secondaryWeaponsList.ToArray();
        specialWeaponObjects = specialWeaponsList.ToArray();
    }

    public void fillInfoPanel()
    {
        // Each weapon fills its own info panel from the shared GameData.
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].fillWeaponInfo(gameData);
        }
    }

    public void hideWeaponsWheelScreen()
    {
        weaponWheelScreen.SetActive(false);
    }

    public void testModePressed()
    {
        // Only requests the rewarded video; the trial itself starts in onRewardedVideoFinished
        // when the video completes.
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    /// <summary>
    /// Needs selectedWeapon set. The trial grants three refills of ammo, for example
    /// ammoIncreaseAmount 10 gives 30 rounds, and does not save at this point.
    /// </summary>
    public void testModeActivate()
    {
        weaponTrialModalWindowActivate();
        realtimeTimer.startWeaponDemo();
        if (weaponTrialTimer)
        {
            weaponTrialTimer.SetActive(true);
        }
        selectedWeapon.isTrial = true;
        selectedWeapon.ammo = selectedWeapon.ammoIncreaseAmount * 3;
        checkBuyButtons();
    }

    /// <summary>
    /// checkTrialedWeapons first turns any weapon still in trial into tested. The loop then ends
    /// the trial on each tested but unbought weapon, refills its ammo to three refills and applies
    /// its discount, and the result is persisted.
    /// </summary>
    public void testModeFinished()
    {
        checkTrialedWeapons();
        foreach (WeaponObject obj in weaponObjects)
        {
            if(obj.wasTested && !obj.bought)
            {
                obj.isTrial = false;
                obj.ammo = obj.ammoIncreaseAmount * 3;
                obj.wasTested = true;
                obj.discountCost();
            }
        }
        checkAllWeaponsWatchedStatus();
        checkBuyButtons();
        setDetailsValues();

        saveGameData();
    }

    //проверяем забытое пробное оружие
    void checkTestedWeapons()
    {
        // Calls testModeFinished once for each tested, unbought weapon it finds.
        foreach (WeaponObject obj in weaponObjects)
        {
            if (obj.wasTested && !obj.bought)
            {
                testModeFinished();
            }
        }
    }

    //делаем проверку на использованные пробным оружием моды
    void checkTrialedWeapons()
    {
        foreach (WeaponObject obj in weaponObjects)
        {
            // Only weapons in trial that are not yet marked tested are converted, so a weapon
            // moves from trial to tested once.
            if (!obj.wasTested && obj.isTrial)
            {
                obj.isTrial = false;
                obj.wasTested = true;
            }
        }
    }

    /// <summary>
    /// The window gets a single OK action that does nothing, so closing it only dismisses the
    /// window.
    /// </summary>
    void weaponTrialModalWindowActivate()
    {
        weaponTrialOkAction = new UnityAction(weaponOkAction);
        weaponTrialModelWindow.choice1ButtonSimple(weaponTrialOkAction);
    }

    void weaponOkAction()
    {
    }

    public void showDetailsButtonPressed()
    {
        showDetailsScreen();
    }

    public void showDetailsScreen()
    {

        // Ammo count, ammo icon and the bought marker appear only for owned weapons.
        if (selectedWeapon.bought)
        {
            ammoLabel.gameObject.SetActive(true);
            ammoSprite.SetActive(true);
            boughtButton.SetActive(true);
            ammoLabel.gameObject.SetActive(true);
        }
        else
        {
            ammoLabel.gameObject.SetActive(false);
            ammoSprite.SetActive(false);
            boughtButton.SetActive(false);
            ammoLabel.gameObject.SetActive(false);
        }

        // Needs selectedWeapon set; with no selection this line throws before any widget is
        // refreshed.
        detailAmmoCostLabel.text = selectedWeapon.ammoCostAmount.ToString();
        checkBuyButtons();
        checkAmmoButton();

        hideDetailsButton();
        setDetailsValues();
        
        // The presenter and view are told after all widgets are filled, and the view records the
        // weapon as viewed.
        presenter.ShowDetailsScreen(selectedWeapon);
        view.weaponViewed(selectedWeapon);
    }

    private void hideDetailsButton()
    {
        detailsButton.SetActive(false);
    }

    public void hideDetailsScreen()
    {
        // Statuses are rebuilt before the wheel fades back in, so purchases made on the details
        // screen show in the list.
        checkAllWeaponBoughtStatus();
        checkAllWeaponAvailableStatus();
        UIAnimations.weaponListFadeIn(weaponWheelScreen);
    }
    
    private void FillLabels()
    {
        // Each line is the localized label text followed directly by the stat value.
        forceLabel.text = GetLocalizedLabel.getLabel("Force") + selectedWeapon.force.ToString();
        damageLabel.text = GetLocalizedLabel.getLabel("Damage") + selectedWeapon.damage.ToString();
        accuracyLabel.text = GetLocalizedLabel.getLabel("Accuracy") + selectedWeapon.accuracy.ToString();
        distanceLabel.text = GetLocalizedLabel.getLabel("Distance") + selectedWeapon.distance.ToString();
    }

    void setDetailsValues()
    {
        FillLabels();
        // Sliders take the raw stat values, so each slider's range must cover the weapon stat
        // range to display correctly.
        ammoLabel.text = selectedWeapon.ammo.ToString();
        forceSlider.value = selectedWeapon.force;
        damageSlider.value = selectedWeapon.damage;
        accuracySlider.value = selectedWeapon.accuracy;
        distanceSlider.value = selectedWeapon.distance;
        weaponName.text = selectedWeapon.weaponDisplayName.ToString();
        buySoftCostLabel.text = selectedWeapon.weaponCostSoft.ToString();
        buyHardCostLabel.text = selectedWeapon.weaponCostHard.ToString();
        weaponDetailsImage.sprite = selectedWeapon.detailTexture;
    }

    public void showDetailsFromBriefing(WeaponObject weapon)
    {
		this.selectedWeapon = weapon;
        this.showDetailsScreen();
        Debug.Log("details");
    }

    //выбираем оружие для отображения
    public void weaponSelected(WeaponObject selectedWeapon)
    {
        // Every weapon is unselected first, so only one highlight stays active.
        this.selectedWeapon = selectedWeapon;
        for(int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].weaponUnselected();
        }
        this.selectedWeapon.weaponSelected();
        detailsButton.GetComponent<Button>().interactable = true;
    }

    public void getMoneyValues()
    {
        // Refreshes the cached balances used by checkBuyButtons; the labels are updated only when
        // both label references are assigned.
        softMoneyAmount = gameData.getSoftMoneyAmount();
        hardMoneyAmount = gameData.getHardMoneyAmount();
        
        if(softMoneyLabel!=null && hardMoneyLabel!=null)
        {
            softMoneyLabel.text = softMoneyAmount.ToString();
            hardMoneyLabel.text = hardMoneyAmount.ToString();
        }
    }

    //проверяем не хватает ли денег на покупку
    public void checkBuyButtons()
    {
        // Without a selection the buttons are left as they are.
        if(this.selectedWeapon==null)
        {
            return;
        }

        // Every button starts hidden and disabled, and each branch below turns on only what
        // applies, so no button from a previous selection stays visible.
        container.buyAmmoButton.SetActive(false);
        weaponBuyButtonSoft.SetActive(false);
        weaponBuyButtonHard.SetActive(false);
        container.buyAmmoButton.GetComponent<Button>().interactable=false;
        weaponBuyButtonSoft.GetComponent<Button>().interactable=false;
        weaponBuyButtonHard.GetComponent<Button>().interactable=false;

        // Unavailable weapons keep all buttons hidden. Bought weapons show the ammo button;
        // unbought ones show the button for their buy type, enabled only if affordable. Example: a
        // soft weapon costing 300 with 250 soft money shows the soft button but leaves it
        // disabled.
        if (selectedWeapon.isAvailable)
        {
            if(selectedWeapon.bought)
            {
                container.buyAmmoButton.SetActive(true);
                if(selectedWeapon.ammoCostAmount <= softMoneyAmount)
                {
                    container.buyAmmoButton.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                if(selectedWeapon.weaponBuyTypeString == "soft")
                {
                    weaponBuyButtonSoft.SetActive(true);
                    if(selectedWeapon.weaponCostSoft <= softMoneyAmount)
                    {
                        weaponBuyButtonSoft.GetComponent<Button>().interactable = true;
                    }
                }
                if(selectedWeapon.weaponBuyTypeString == "hard")
                {
                    weaponBuyButtonHard.SetActive(true);
                    if(selectedWeapon.weaponCostHard <= hardMoneyAmount)
                    {
                        weaponBuyButtonHard.GetComponent<Button>().interactable = true;
                    }
                }
            }
        }

    }

    void checkAmmoButton()
    {
        // Reads the live GameData balance, not the cached field. Ammo can be bought only when it
        // is affordable and the weapon is below ammoMaxAmount; for example, 8 of 10 rounds with
        // enough money enables the button.
        if (selectedWeapon.ammoCostAmount <= gameData.getSoftMoneyAmount() && selectedWeapon.ammo < selectedWeapon.ammoMaxAmount)
        {
            setWeaponBuyButtonInteractable(ammoButtonwhere.GetComponent<Button>());
        }
        else
        {
            setWeaponBuyButtonUninteractable(ammoButtonwhere.GetComponent<Button>());
        }
    }

    // блокируем возможность сдвигать список пушек
    public void disableWeapons()
    {
        // Stops the list from scrolling and turns off raycasts on each weapon's Image so taps no
        // longer reach the weapons.
        scrollRect.enabled = false;
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            weaponObjects[i].GetComponent<Image>().raycastTarget=false;
        }
    }

    void modalWindowActivate()
    {
        // Fresh actions are created on each call and handed to the shared modal window.
        yesPurchaseAction = new UnityAction(purchaseYes);
        noPurchaseAction = new UnityAction(purchaseNo);
        modalWindow.choice2Buttons(yesPurchaseAction, noPurchaseAction);
    }

    void purchaseYes()
    {
        // Only the currency named by purchaseType is changed by the weapon's matching cost. The
        // purchase uses whatever selectedWeapon is when the player confirms.
        if (purchaseType == "soft")
        {
            gameData.changeSoftMoneyValue(selectedWeapon.weaponCostSoft);
        }
        if (purchaseType == "hard")
        {
            gameData.changeHardMoneyValue(selectedWeapon.weaponCostHard);
        }
        // weaponBought saves the purchase, and the reloads after it pull ammo and bought flags
        // back from gameDataWeapons.
        weaponBought();
        checkAmmoButton();
        checkAllWeaponAmmo();
        checkAllWeaponBoughtStatus();
    }

    void purchaseNo()
    {
    }

    /// <summary>
    /// Routes to the soft or hard confirm flow only for available, unbought weapons; any other buy
    /// type string does nothing.
    /// </summary>
    public void buyButtonClicked(WeaponObject weapon)
    {
        selectedWeapon = weapon;
        if (selectedWeapon.isAvailable && !selectedWeapon.bought)
        {
            if (selectedWeapon.weaponBuyTypeString == "soft")
            {
                buyButtonSoftClicked();
            }
            else if (selectedWeapon.weaponBuyTypeString == "hard")
            {
                buyButtonHardClicked();
            }
        }
    }

    public void buyButtonSoftClicked()
    {
        purchaseType = "soft";
        modalWindowActivate();
    }

    public void buyButtonHardClicked()
    {
        purchaseType = "hard";
        modalWindowActivate();
    }

    public void buyAmmoClicked()
    {
        // Adds one refill and charges ammoCostAmount in soft money, then saves before refreshing
        // the button, label and balances.
        selectedWeapon.ammo += selectedWeapon.ammoIncreaseAmount;
        gameData.changeSoftMoneyValue(selectedWeapon.ammoCostAmount);
        saveGameData();
        checkAmmoButton();
        ammoLabel.text = selectedWeapon.ammo.ToString();
        getMoneyValues();
        view.playSound(MainMenuView.SoundType.BuyAmmo);
    }

    void weaponBought()
    {
        AppMetrica.LoggedEvent("Куплено оружие " + selectedWeapon.weaponName, false);
        // Buying marks the weapon watched and sets its ammo to three refills, replacing any trial
        // ammo.
        selectedWeapon.bought = true;
        selectedWeapon.setWasWatched(true);
        selectedWeapon.ammo = selectedWeapon.ammoIncreaseAmount * 3;
        saveGameData();
        getMoneyValues();
        //заправляем визуальную часть
        checkBuyButtons();
        checkAmmoButton();
        // Reaches the details panel through the static MainMenuView instance rather than this
        // object's own container.
        MainMenuView.instance.marketView.container.detailsScreen.GetComponent<WeaponDetailsPanelRoot>().InitVisualization(selectedWeapon);
        presenter.saveGameData(gameData);
        // Picks the purchase sound by category; a category outside the three cases plays nothing.
        switch (selectedWeapon.marketCategory)
        {
            case WeaponObject.weaponCategory.secondary:
                view.playSound(MainMenuView.SoundType.GunBuySecondary);
                break;
            case WeaponObject.weaponCategory.main:
                view.playSound(MainMenuView.SoundType.GunBuyMain);
                break;
            case WeaponObject.weaponCategory.special:
                view.playSound(MainMenuView.SoundType.GunBuySpecial);
                break;
        }
    }

    void setWeaponBoughtView(WeaponObject weapon)
    {
        //кнопка купить 
        weapon.buyButton.GetComponent<Image>().sprite = weapon.boughtBuyButtonTexture;
        // The first child of the buy button is hidden and the button stays visible but disabled,
        // with the currency icon turned off.
        weapon.buyButton.transform.GetChild(0).gameObject.SetActive(false);
        weapon.buyButton.gameObject.SetActive(true);
        weapon.buyButton.GetComponent<Button>().interactable = false;
        weapon.buyType.enabled = false;
    }

    void setWeaponNotBoughtView(WeaponObject weapon)
    {
        //кнопка купить 
        weapon.buyButton.GetComponent<Image>().sprite = weapon.normalBuyButtonTexture;
        // The first child is shown again. Any buy type other than "soft" is shown as hard currency
        // here, and affordability is checked against live GameData balances.
        weapon.buyButton.transform.GetChild(0).gameObject.SetActive(true);
        if (weapon.isAvailable)
        {
            weapon.buyButton.gameObject.SetActive(true);
            weapon.buyType.enabled = true;
            if (weapon.weaponBuyTypeString == "soft")
            {
                weapon.buyCost.text = weapon.weaponCostSoft.ToString();
                weapon.buyType.sprite = softIcon;

                //если мягких денег не хватает на покупку
                if (weapon.weaponCostSoft > gameData.getSoftMoneyAmount())
                {
                    weapon.buyButton.GetComponent<Button>().interactable = false;
                }
                else
                {
                    weapon.buyButton.GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                weapon.buyCost.text = weapon.weaponCostHard.ToString();
                weapon.buyType.sprite = hardIcon;

                //если жесткихх денег не хватает на покупку
                if (weapon.weaponCostHard > gameData.getHardMoneyAmount())
                {
                    weapon.buyButton.GetComponent<Button>().interactable = false;
                }
                else
                {
                    weapon.buyButton.GetComponent<Button>().interactable = true;
                }
            }
        }
        else
        {
            // Unavailable weapons get no buy button and no currency icon.
            weapon.buyType.enabled = false;
            weapon.buyButton.gameObject.SetActive(false);
        }

    }

    //проверяем статус оружия
    void checkAllWeaponBoughtStatus()
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            // weaponObjects.Length drives this loop, so gameDataWeapons must be at least as long.
            weaponObjects[i].bought = gameDataWeapons[i].isBought;
        }
        for(int i = 0; i < weaponObjects.Length; i++)
        {
            if(weaponObjects[i].bought)
            {
                setWeaponBoughtView(weaponObjects[i]);
                // A bought weapon is always treated as watched.
                weaponObjects[i].setWasWatched(true);
            }
            else
            {
                setWeaponNotBoughtView(weaponObjects[i]);
            }
        }

    }

    void checkAllWeaponAvailableStatus()
    {
        for(int i = 0; i < weaponObjects.Length; i++)
        {
            // Available weapons get the available view. Unavailable, unbought ones get the locked
            // view. Bought ones stay shown as available even when not unlocked, and are marked
            // watched.
            if(weaponObjects[i].isAvailable)
            {
                weaponObjects[i].setWeaponAvailableView();
            }
            else if(!weaponObjects[i].bought)
            {
                weaponObjects[i].setWeaponUnavailableView();
            }
            else if (weaponObjects[i].bought)
            {
                weaponObjects[i].setWasWatched(true);
                weaponObjects[i].setWeaponAvailableView();
            }
        }
        // Every call persists state, so callers such as initialize and hideDetailsScreen also
        // save.
        saveGameData();

    }

    void checkAllWeaponAmmo()
    {
        // gameDataWeapons.Length drives this loop, so weaponObjects must be at least as long.
        for (int i = 0; i < gameDataWeapons.Length; i++)
        {
            weaponObjects[i].ammo = gameDataWeapons[i].ammo;
        }
    }

    public void saveGameData()
    {
        for (int i = 0; i < gameDataWeapons.Length; i++)
        {
            // Records are written by name key, so each weapon's five persisted fields go to the
            // record its index is paired with.
            gameData.weapons[gameDataWeapons[i].name].isBought = weaponObjects[i].bought;
            gameData.weapons[gameDataWeapons[i].name].ammo = weaponObjects[i].ammo;
            gameData.weapons[gameDataWeapons[i].name].wasWatched = weaponObjects[i].getWasWatched();
            gameData.weapons[gameDataWeapons[i].name].isTrial = weaponObjects[i].isTrial;
            gameData.weapons[gameDataWeapons[i].name].wasTested = weaponObjects[i].wasTested;
        }
        // Sends the updated GameData to the presenter after all weapons are written.
        presenter.saveGameData(gameData);
    }

    public void checkAllWeaponsWatchedStatus()
    {
        // Loads watched flags from gameDataWeapons, replacing any flag set on the WeaponObject in
        // memory.
        for(int i = 0; i< gameDataWeapons.Length; i++)
        {
            weaponObjects[i].setWasWatched(gameDataWeapons[i].wasWatched);
        }
    }

    public void checkAllWeaponsTrialStatus()
    {
        for(int i = 0; i < gameDataWeapons.Length; i++)
        {
            weaponObjects[i].isTrial = gameDataWeapons[i].isTrial;
            weaponObjects[i].wasTested = gameDataWeapons[i].wasTested;
        }
    }

    /// <summary>
    /// True as soon as any record has isTrial set; with no records it returns false.
    /// </summary>
    public bool isTrialModeActive()
    {
        foreach(GameData.Weapon w in gameDataWeapons)
        {
            if(w.isTrial)
            {
                return true;
            }
        }
        return false;
    }


    private void getGameDataWeapons()
    {
        // The insertion order of these nine keys defines the index pairing with weaponObjects;
        // reordering either list moves every weapon's state onto a different weapon.
        List<GameData.Weapon> gameDataWeaponsList = new List<GameData.Weapon>(0);

        gameDataWeaponsList.Add(gameData.weapons["gun"]);
        gameDataWeaponsList.Add(gameData.weapons["silencer"]);
        gameDataWeaponsList.Add(gameData.weapons["uzi"]);
        gameDataWeaponsList.Add(gameData.weapons["tes9"]);
        gameDataWeaponsList.Add(gameData.weapons["m16"]);
        gameDataWeaponsList.Add(gameData.weapons["ak47"]);
        gameDataWeaponsList.Add(gameData.weapons["rifle"]);
        gameDataWeaponsList.Add(gameData.weapons["shotgun"]);
        gameDataWeaponsList.Add(gameData.weapons["rocketlauncher"]);

        gameDataWeapons = gameDataWeaponsList.ToArray();
    }

    private void convertWeapons()
    {
        for (int i = 0; i < weaponObjects.Length; i++)
        {
            // Looks each record up by name in gameData.weapons, then copies its five fields onto
            // the paired WeaponObject.
            weaponObjects[i].bought = gameData.weapons[gameDataWeapons[i].name].isBought;
            weaponObjects[i].ammo = gameData.weapons[gameDataWeapons[i].name].ammo;
            weaponObjects[i].setWasWatched(gameData.weapons[gameDataWeapons[i].name].wasWatched);
            weaponObjects[i].isTrial = gameData.weapons[gameDataWeapons[i].name].isTrial;
            weaponObjects[i].wasTested = gameData.weapons[gameDataWeapons[i].name].wasTested;
        }
    }

    void setWeaponBuyButtonInteractable(Button button)
    {
        // Does nothing when the button is inactive or disabled, so it never reveals a hidden
        // button; otherwise it enables it and tints every Text and Image under it, including the
        // button's own Image, with enoughMoneyColor.
        if(button.IsActive())
        {
        Debug.Log("int");

            button.gameObject.SetActive(true);
            button.interactable = true;
            Text[] texts = button.GetComponentsInChildren<Text>();
            Image[] images = button.GetComponentsInChildren<Image>();
            for(int i=0; i<texts.Length; i++)
            {
                texts[i].color = enoughMoneyColor;
            }
            for(int i=0; i<images.Length; i++)
            {
                images[i].color = enoughMoneyColor;
            }
        }
    }

    void setWeaponBuyButtonUninteractable(Button button)
    {
        // Same inactive-button guard as the method above; it disables the button and tints all
        // child Text and Image with notEnoughMoneyColor.
        if(button.IsActive())
        {
            button.gameObject.SetActive(true);
            button.interactable = false;
            Text[] texts = button.GetComponentsInChildren<Text>();
            Image[] images = button.GetComponentsInChildren<Image>();
            for(int i=0; i<texts.Length; i++)
            {
                texts[i].color = notEnoughMoneyColor;
            }
            for(int i=0; i<images.Length; i++)
            {
                images[i].color = notEnoughMoneyColor;
            }
        }
    }

    public void onRewardedVideoLoaded()
    {
    }

    public void onRewardedVideoFailedToLoad()
    {
        // A failed ad load is reported through the view's energy error display.
        view.showEnergyError();
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoFinished(int amount, string name)
    { 
        // A completed rewarded video starts the trial for the currently selected weapon; the
        // amount and name arguments are not used.
        testModeActivate();
    }

    public void onRewardedVideoClosed(bool _finished)
    {
    }

}
