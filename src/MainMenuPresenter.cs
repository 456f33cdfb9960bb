/*
 * Presenter between the main menu view and the persisted GameData. Initialize wires the view,
 * market, briefing and loot box parts, loads GameData through a MainMenuInteractor, and applies
 * XP, language, resolution, quality and sound settings before opening the main screen. Most
 * changing methods update gameData, save it through the interactor and refresh the view.
 * Navigation keeps a stack of open panels: opening one hides the current top, and back closes it.
 * backPressed first runs any registered back actions, last registered first.
 */
using AppodealAds.Unity.Api;
using MainMenu;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MainMenuPresenter : MonoBehaviour, IMainMenuPresenter
{

    public IMainMenuView view;
    public IMainMenuInteractor interactor;
    private LootBoxController lootBoxController;
    private MarketView marketView;
    private BriefingManager briefingView;
    private MenuTutorialView tutorialView;
    bool canBack = true;
    private LevelSelectionView levelSelectionView;

    //---------------
    //states
    private List<MainMenuState> menuStatesPool = new List<MainMenuState> { MainMenuState.MainScreen };
    /// <summary>
    /// Read from MainProcessLogic on each access rather than cached.
    /// </summary>
    private InAppManager inAppManager
    { get { return MainProcessLogic.instance.inapManager; } }
    private Rewards.RewardType rewardType;
    public GameData gameData;
    /// <summary>
    /// Presets derived in setupResolutions from the stored initial screen size.
    /// </summary>
    Resolution initialResolution, midResolution, lowResolution, newResolution;
    private string previousScreen;

    private bool isCurrencyScreen;
    private bool isEnergyScreen;
    private bool isFreeScreen;

    //---------------
    //options frame values
    private float gameVolume;
    private int musicState, soundState;

    private string currencyBuyType;
    /// <summary>
    /// Counts qualifying market visits for GoldGunOffer.
    /// </summary>
    private int goldGunCounter = 0;
    const int GOLDGUNINTERVAL = 2;

    /// <summary>
    /// Amounts granted by the soft and hard ad rewards and shown as the base entry on the currency
    /// screen.
    /// </summary>
    private int softReward = 1000;
    private int hardReward = 1;

    /// <summary>
    /// Never removes the last state, so menuState always has something to return.
    /// </summary>
    public void RemoveFromMenuStatePool()
    {
        if (menuStatesPool.Count > 1)
        {
            menuStatesPool.RemoveAt(menuStatesPool.Count - 1);
        }
    }

    /// <summary>
    /// Reading gives the newest state; assigning pushes a new one instead of replacing, so states
    /// pile up until RemoveFromMenuStatePool pops them.
    /// </summary>
    private MainMenuState menuState
    {
        get { return menuStatesPool.Last(); }
        set { menuStatesPool.Add(value); }
    }

    /// <summary>
    /// Stack of panels opened through OpenPanel; the last entry is the one on screen.
    /// </summary>
    private List<GameObject> openWindowsPull = new List<GameObject>();

    public MainMenuState returnMenuState()
    {
        return menuState;
    }

    /// <summary>
    /// gameData is loaded before any step that reads it. The main screen becomes the bottom entry
    /// of the panel stack, which CloseLastPanel never removes.
    /// </summary>
    public void Initialize(IMainMenuView view, MarketView marketView, BriefingManager briefingView, MenuTutorialView tutorial, InAppManager manager, LootBoxController lootBoxController, LevelSelectionView levelSelectionView)
    {
        this.view = view;
        this.marketView = marketView;
        this.briefingView = briefingView;
        tutorialView = tutorial;
        this.lootBoxController = lootBoxController;
        this.levelSelectionView = levelSelectionView;
        interactor = new MainMenuInteractor();
        interactor.Initialize(this);
        gameData = interactor.loadData();
        marketView.initialize(view, this);

        briefingView.initialize(view, this);


        calculateXp();
        setupAppodeal();
        

        Localization.language = gameData.getLanguage();

        setupResolutions();
        checkSettingsValues();

        updateView();
        view.updateEnergyBar(gameData.energy, gameData.energyMax);
        view.checkAdButton(gameData.adDisabled);

        OpenPanel(MainMenuView.instance.container.mainScreen);


        lootBoxController.init(view);

        view.updateAutoAimToggle(gameData.autoAim);
    }

    private void checkNewWeapons()
    {
        // Marks the first market weapon as viewed, which also rechecks all category badges.
        weaponViewed(marketView.weaponObjects[0]);
    }

    /// <summary>
    /// An unwatched weapon lights the market button, its own label and its category badge. A
    /// watched one turns the market button badge off instead.
    /// </summary>
    public void weaponBecameAvailable(WeaponObject weaponObject)
    {
        if (!weaponObject.getWasWatched())
        {
            view.setMarketButtonNewWeaponEnabled();
            weaponObject.newWeaponLableEnable();

            if (weaponObject.marketCategory == WeaponObject.weaponCategory.secondary)
            {
                view.secondaryCategoryNewWeaponEnable();
            }

            if (weaponObject.marketCategory == WeaponObject.weaponCategory.main)
            {
                view.mainCategoryNewWeaponEnable();
            }

            if (weaponObject.marketCategory == WeaponObject.weaponCategory.special)
            {
                view.specialCategoryNewWeaponEnable();
            }
        }
        else
        {
            view.setMarketButtonNewWeaponDisabled();
        }
    }

    /// <summary>
    /// Hides this weapon's label, groups all market weapons by category, and clears a category
    /// badge when every weapon in it is viewed. An empty category counts as all viewed, because
    /// TrueForAll returns true on an empty list. The market button badge clears when every weapon
    /// is viewed.
    /// </summary>
    public void weaponViewed(WeaponObject weaponObject)
    {
        WeaponObject[] weapons = marketView.weaponObjects;

        List<WeaponObject> weaponListSecondary = new List<WeaponObject>();
        List<WeaponObject> weaponListMain = new List<WeaponObject>();
        List<WeaponObject> weaponListSpecial = new List<WeaponObject>();

        weaponObject.newWeaponLableDisable();

        for (int i = 0; i < weapons.Length; i++)
        {
            if (weapons[i].marketCategory == WeaponObject.weaponCategory.secondary)
            {
                weaponListSecondary.Add(weapons[i]);
            }

            if (weapons[i].marketCategory == WeaponObject.weaponCategory.main)
            {
                weaponListMain.Add(weapons[i]);
            }

            if (weapons[i].marketCategory == WeaponObject.weaponCategory.special)
            {
                weaponListSpecial.Add(weapons[i]);
            }

        }

        if (weaponListSecondary.TrueForAll(isWeaponViewed))
        {
            view.secondaryCategoryNewWeaponDisable();
        }

        if (weaponListMain.TrueForAll(isWeaponViewed))
        {
            view.mainCategoryNewWeaponDisable();
        }

        if (weaponListSpecial.TrueForAll(isWeaponViewed))
        {
            view.specialCategoryNewWeaponDisable();
        }


        if (weapons.ToList().TrueForAll(isWeaponViewed))
        {
            view.setMarketButtonNewWeaponDisabled();
        }

    }

    private void resetWeaponObjectsViewed()
    {
        foreach(WeaponObject weapon in marketView.weaponObjects)
        {
            weapon.setWasWatched(false);
        }
    }

    /// <summary>
    /// Follows the label's active state, not the stored watched flag.
    /// </summary>
    private bool isWeaponViewed(WeaponObject obj)
    {
       
        return !obj.newWeaponLabel.activeSelf;
    }

    /// <summary>
    /// Saves before recalculating, so the shown level and the weapon unlocks follow the stored XP.
    /// </summary>
    public void addXp(int value)
    {
        gameData.xp.addXp(value);
        saveCurrentData();   
        calculateXp();
    }

    /// <summary>
    /// Sends level, progress within the level and the raw XP numbers to the view, then unlocks
    /// market weapons up to the current level.
    /// </summary>
    private void calculateXp()
    {
        int currentLevel = gameData.xp.getCurrentLevel();
        float percentClamped = gameData.xp.getPercentInToLevel();

        view.updateXp(percentClamped, currentLevel,
            gameData.xp.getCurrentXp(), gameData.xp.getCurrentXpReq());

        marketView.checkWeaponsAvailabilityByLevel(gameData.xp.getCurrentLevel());
    }

    /// <summary>
    /// Zeroes XP, relocks weapons to the zero-XP level, clears every new-weapon badge and watched
    /// flag, then redraws.
    /// </summary>
    public void resetXp()
    {
        gameData.xp.setXp(0);
        saveCurrentData();

        marketView.resetWeaponAvailabilityByLevel(gameData.xp.getCurrentLevel());
        view.resetWeaponsNewLabel(marketView.weaponObjects);
        view.setMarketButtonNewWeaponDisabled();
        view.secondaryCategoryNewWeaponDisable();
        view.mainCategoryNewWeaponDisable();
        view.specialCategoryNewWeaponDisable();
        resetWeaponObjectsViewed();

        calculateXp();
    }

    public void hideBannerAds()
    {
        
    }

    public void showBannerAds()
    {
        
    }

    void setupAppodeal()
    {
        Appodeal.setRewardedVideoCallbacks(marketView);
    }

    

    /// <summary>
    /// Full refresh of currency, energy, loot boxes, market money, settings, and weapon trial,
    /// watched, level and buy-button states.
    /// </summary>
    public void updateView()
    {
        view.updateCurrency();
        view.updateEnergyBar(gameData.energy, gameData.energyMax);
        view.updateLootBoxesCount(gameData.lootBoxesAmount);
        marketView.getMoneyValues();
        checkSettingsValues();
        marketView.checkAllWeaponsTrialStatus();
        marketView.checkAllWeaponsWatchedStatus();
        marketView.checkWeaponsAvailabilityByLevel(gameData.xp.getCurrentLevel());
        marketView.checkBuyButtons();
    }

    public void addLootBox()
    {
        gameData.lootBoxesAmount++;
        saveCurrentData();
        updateView();
    }

    /// <summary>
    /// Does nothing at zero, so the count never goes below zero.
    /// </summary>
    public void removeLootBox()
    {
        if (gameData.lootBoxesAmount > 0)
        {
            gameData.lootBoxesAmount--;
            saveCurrentData();
            updateView();
        }

    }


    public void addSoftMoneyDebug()
    {
        AddSoftMoney(10000);
    }

    public void addHardMoneyDebug()
    {
        AddHardMoney(500);
    }

    /// <summary>
    /// Re-initializes the market with the default data, then runs resetXp and a full redraw.
    /// </summary>
    public void resetGameDataDebug()
    {
        gameData.resetToDefaults();
        marketView.initialize(view, this);
        resetXp();
        updateView();
    }

    public void saveEnergyTimerLastTimeChecked(double time)
    {
        gameData.energyTimerLastTimeChecked = time;
        saveCurrentData();
    }

    /// <summary>
    /// Writes the same energyTimerLastTimeChecked field that saveEnergyTimerLastTimeChecked writes.
    /// </summary>
    public void saveWeaponDemoTimerLastTimeChecked(double time)
    {
        gameData.energyTimerLastTimeChecked = time;
        saveCurrentData();
    }

    public double getEnergyTimerLastTimeChecked()
    {
        return gameData.energyTimerLastTimeChecked;
    }

    /// <summary>
    /// Turns the stored booleans into the 1/0 flags read by the checkbox views and buttonClicked.
    /// </summary>
    void checkMusicAndSoundStates()
    {
        bool sound = gameData.getSoundState();
        bool music = gameData.getMusicState();
        if (sound)
        {
            soundState = 1;
        }
        else
        {
            soundState = 0;
        }
        if (music)
        {
            musicState = 1;
        }
        else
        {
            musicState = 0;
        }
    }
    
    public void DecrementEnergy()
    {
        // At zero energy nothing is changed, saved or redrawn.
        if (gameData.energy > 0)
        {
            gameData.energy--;
            saveCurrentData();
            view.updateEnergyBar(gameData.energy, gameData.energyMax);
        }
    }
    
    public void addEnergy(int value)
    {
        // Acts only below max, and the sum is capped: energy 4, max 5, value 3 gives 5. The gain
        // sound plays only in that case.
        if (gameData.energy < gameData.energyMax)
        {
            gameData.energy += value;
            if (gameData.energy > gameData.energyMax)
            {
                gameData.energy = gameData.energyMax;
            }

            saveCurrentData();
            view.updateEnergyBar(gameData.energy, gameData.energyMax);
            view.playSound(MainMenuView.SoundType.EnergyGain);
        }
    }
    
    public void restoreDefaultSettings()
    {
        gameData.restoreDefaultSettings();
        saveCurrentData();
        checkSettingsValues();
        view.playSound(MainMenuView.SoundType.RestoreSettings);
    }
    
    /// <summary>
    /// Sound and music flags are refreshed first because the checkboxes read them. Quality is
    /// reapplied on each call, which also schedules hiding the wait panel.
    /// </summary>
    private void checkSettingsValues()
    {
        Debug.Log("checkSettingsValues");
        checkMusicAndSoundStates();
        view.showQualityLevel(gameData.getQualityLevel());
        qualityApply(gameData.getQualityLevel());
        view.showLanguageChanged(Localization.language);
        view.showResolutionLevel(gameData.getResolutionLevel());
        view.showDifficultyLevel(gameData.getDifficultyLevel());
        view.showSensitivityLevel(gameData.getSensitivityLevel());
        view.volumeChanged(gameData.getVolumeData());
        view.showVolumeValue(gameData.getVolumeData());
        view.showMusicStateCheckbox(musicState);
        view.showSoundStateCheckBox(soundState);
    }
    
    public void returnToMainMenu()
    {
        Debug.LogError("return to MainMenu in not allowed");
    }
    
    void saveCurrentData()
    {
        interactor.saveData(gameData);
    }

    //MAIN SCREEN
    public void buttonClicked()
    {
        if (soundState == 1)
        {
            view.clickSound();
        }
    }
    
    void stateChangedOld()
    {
        
    }

    //---------------
    //MAIN SCREEN
    public void marketPressed()
    {
        this.GoldGunOffer();
        OpenPanel(MainMenuView.instance.container.marketScreen);
    }

    /// <summary>
    /// Only after level_1002 is completed and the gun's customization is below 1. The counter rises
    /// on each such call, and the offer shows when its old value is even, so on the 1st, 3rd and
    /// 5th call but not the 2nd or 4th.
    /// </summary>
    public void GoldGunOffer()
    {
        // Reads GameData through MainMenuView's presenter, not through the field.
        GameData gameData = MainMenuView.instance.presenter.getGameData();
        if (gameData.levels["level_1002"].completed && gameData.weapons["gun"].customization < 1)
        {
            if (goldGunCounter++ % GOLDGUNINTERVAL == 0)
            {
                OffersPanels.instance.Show(OffersPanels.instance.container.goldenGunOffer);
            }
           
        }
    }

    public void marketWeaponsPressed()
    {
        Debug.Log("marketweaponsPressed");
    }

    public void characterPressed()
    {
        Debug.LogError("CharacterScreen is not allowed");
    }

    public void ShowCurrencyScreen()
    {
        OpenPanel(MainMenuView.instance.currencyScreen);
    }

    public void ShowDetailsScreen(WeaponObject _weaponObject)
    {
        MainMenuView.instance.marketView.container.detailsScreen.GetComponent<WeaponDetailsPanelRoot>().InitVisualization(_weaponObject);
        OpenPanel(MainMenuView.instance.marketView.container.detailsScreen);
    }

    public void showWeaponWheePressed()
    {
        OpenPanel(MainMenuView.instance.container.weaponsPanel);
    }

    public void marketFromBriefingPressed(WeaponObject weapon)
    {
        // Records the briefing as the previous screen and pushes MarketWeapons onto the state
        // list.
        previousScreen = "Briefing Screen";
        menuState = MainMenuState.MarketWeapons;
        stateChangedOld();
        marketView.showDetailsFromBriefing(weapon);
    }

    public void weaponDetailsScreenPressed(GameObject screen)
    {
        menuState = MainMenuState.WeaponDetails;
        stateChangedOld();
    }

    public void settingsPressed(GameObject screen)
    {
        OpenPanel(MainMenuView.instance.settingsScreen);
    }

    public void autoAimPressed(bool value)
    {
        gameData.autoAim = value;
        saveGameData(gameData);
    }
    public void playPressed(GameObject screen)
    {
        // First play skips campaign selection. It sets up achievements for level 1-1, adds "gun"
        // to the selected weapons, saves through GameDataFileWork, reapplies the resolution and
        // loads level 1-1, with ads unless they are disabled.
        if (!gameData.firstLevelComplete)
        {
            AchievementsGenerator.SetupAchievementsBeforeGameForCurrentGameLevel(gameData, Service.SceneLoader.GenerateLevelName(1, 1));
            gameData.selectedWeapons.Add("gun");
            new Service.GameDataFileWork().SaveGameData(gameData);
            setupResolutions();
            view.loadGame(Service.SceneLoader.GenerateLevelName(1, 1), !gameData.adDisabled);
        }
        else
        {
            OpenPanel(MainMenuView.instance.container.campaignSelectionPanel);
        }


    }

    public void playPressedSaved(GameObject screen)
    {
    }

    public void briefingPressed(GameObject screen)
    {
        // Needs energy and a network connection. With no connection the connection error wins,
        // even at zero energy.
        if (gameData.energy > 0 && Application.internetReachability != NetworkReachability.NotReachable)
        {
            menuState = MainMenuState.Briefing;
            stateChangedOld();
        }
        else if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            view.inAppConnectionFailed();
        }
        else if(gameData.energy == 0)
        {
            view.showEnergyError();
        }
    }

    public void languageChanged(string value)
    {
        // The language is applied and its listeners notified before it is saved.
        Localization.language = value;
        Localization.onLanguageChange.Invoke();
        gameData.setLanguage(value);
        saveGameData(gameData);
    }

    public void ShowLevelSelectionPanel(int _campaignIndex)
    {
        Debug.Log("Selected index" + _campaignIndex);

        MainMenuView.instance.container.levelSelectionPanel.GetComponent<MainMenu.LevelSelectionPanelRoot>()
            .SetCampaignIndex(_campaignIndex);

        OpenPanel(MainMenuView.instance.container.levelSelectionPanel);
    }

    public void LevelSelected(int _campaign, int _levelIndex)
    {
        Debug.Log("Selected level index" + _campaign + " " + _levelIndex);

        MainMenuView.instance.container.briefingScreen.GetComponent<BriefingScreenPanelRoot>().Setup(_campaign, _levelIndex);

        OpenPanel(MainMenuView.instance.container.briefingScreen);
    }

    public void showEnergyPanel()
    {
        isEnergyScreen = true;

        // Buying energy is enabled only with at least 1 hard money and energy below 5.
        if (gameData.getHardMoneyAmount() >= 1 && gameData.energy < 5)
        {
            MainMenuView.instance.energyBuyButton.GetComponent<MaterialUI.MaterialButton>().interactable = true;
        }
        else
        {
            MainMenuView.instance.energyBuyButton.GetComponent<MaterialUI.MaterialButton>().interactable = false;
        }

        OpenPanel(MainMenuView.instance.container.energyPanel);
    }

    public void currencyScreenPressed(string type)
    {
        // The first entry gets no price and shows the ad reward. Entries 1 to 3 show the localized
        // price and amount of the matching in-app product for the chosen currency.
        view.hideScrollViews();
        currencyBuyType = type;

        InAppManager manager = MainProcessLogic.instance.inapManager;
        string price = string.Empty;
        string secondPrice = manager.GetLocalizedPriceById(manager.GetContainerByProduct(GetInapProductByButtonIndex(currencyBuyType,1)).refName);
        string thirdPrice = manager.GetLocalizedPriceById(manager.GetContainerByProduct(GetInapProductByButtonIndex(currencyBuyType,2)).refName);
        string forthPrice = manager.GetLocalizedPriceById(manager.GetContainerByProduct(GetInapProductByButtonIndex(currencyBuyType,3)).refName);

        // 1000 for "soft"; any other type counts as hard and gives 1.
        int baseReward = currencyBuyType == "soft" ? softReward : hardReward;
        int secondCont = manager.GetContainerByProduct(GetInapProductByButtonIndex(currencyBuyType,1)).pAmount;
        int thirdCont = manager.GetContainerByProduct(GetInapProductByButtonIndex(currencyBuyType,2)).pAmount;
        int forthCont = manager.GetContainerByProduct(GetInapProductByButtonIndex(currencyBuyType,3)).pAmount;


        view.showCurrency(price, secondPrice, thirdPrice, forthPrice,
            baseReward, secondCont, thirdCont, forthCont);

        isCurrencyScreen = true;
    }


    public void rewardEnergy()
    {
        // addEnergy already saves when below max; this saves and refreshes again in every case.
        addEnergy(1);
        saveCurrentData();
        updateView();
    }

    public void RewardEnergyButtonPressed()
    {
        // The reward runs only from the ad callback.
        Action rewardAction = delegate
        {
            AppMetrica.LoggedEvent("AD Получена энергия за рекламу");
            addEnergy(1);
            saveCurrentData();
            updateView();
        };

        Monetization.instance.ShowAd(128, rewardAction);
    }

    public void rewardHard()
    {
        Action rewardAction = delegate
        {
            Debug.Log("HArd reward Delegate launched");
            // The amount goes in negated, the same convention AddHardMoney uses.
            gameData.changeHardMoneyValue(-hardReward);
            view.updateCurrency();
            marketView.getMoneyValues();
            saveCurrentData();
        };

        Monetization.instance.ShowAd(128, rewardAction);

        // Runs at once after requesting the ad, before the reward callback, which saves and
        // redraws again itself.
        curencyBuyFinished();
    }

    public void rewardSoft()
    {
        Action rewardAction = delegate
        {
            Debug.Log("reward Soft Delegate launched");
            gameData.changeSoftMoneyValue(-softReward);
            view.updateCurrency();
            saveCurrentData();
        };

        Monetization.instance.ShowAd(128, rewardAction);

        curencyBuyFinished();
    }

    public void RewardEnergy()
    {
        Action rewardAction = delegate
        {
            gameData.energy++;
            view.updateCurrency();
            saveCurrentData();
        };

        Monetization.instance.ShowAd(128, rewardAction);
        curencyBuyFinished();
    }

    /// <summary>
    /// Index 1 to 3 map to the soft or hard product by _buyType, and any type other than "soft"
    /// maps to hard. Index 10 starts an energy ad as a side effect and returns none. Any other
    /// index, 0 included, returns error.
    /// </summary>
    public InAppManager.Products GetInapProductByButtonIndex(string _buyType, int _index)
    {
        InAppManager.Products result = InAppManager.Products.none;

        switch (_index)
        {
            case 1:
                result = _buyType == "soft" ? InAppManager.Products.soft_mone1 : InAppManager.Products.hard_money1;
                break;
            case 2:
                result = _buyType == "soft" ? InAppManager.Products.soft_money2 : InAppManager.Products.hard_money2;
                break;
            case 3:
                result = _buyType == "soft" ? InAppManager.Products.soft_money3 : InAppManager.Products.hard_money3;
                break;
            case 10:
                RewardEnergy();
                break;
            default:
                result = InAppManager.Products.error;
                break;
        }

        return result;
    }

    public void currencyBuyPressed(int inapIndex)
    {
        Action rewardAction = delegate
        {
        };

        // Index 0 is the ad reward for the current type and never reaches the store. A type other
        // than "soft" or "hard" falls through, and index 0 then logs the error.
        if (inapIndex == 0)
        {
            if(currencyBuyType == "soft")
            {
                AppMetrica.LoggedEvent("AD Получено 1500 софт в банке");
                rewardSoft();
                return;
            }
            else if(currencyBuyType == "hard")
            {
                AppMetrica.LoggedEvent("AD Получено 1 хард в банке");
                rewardHard();
                return;
            }
            
        }
        InAppManager.Products product = GetInapProductByButtonIndex(currencyBuyType, inapIndex);

        AppMetrica.LoggedEvent("Нажата кнопка купить " + product);

        if (product == InAppManager.Products.error)
        {
            Debug.LogError("Wrong reward type in presenter");
        }
        else if (product != InAppManager.Products.none)
        {
            inAppManager.BuyProductID(product);
        }
        
    }

    public void showLootBox()
    {
        lootBoxController.generateLootBoxes();
        view.showLootBox();
        view.playSound(MainMenuView.SoundType.OpenCase);
    }

    public void hideLootBox()
    {
        view.hideLootBox();
        view.CheckLevelUp();
    }

    public void collectLootBoxReward(LootBoxTypes.RewardType type)
    {
        updateView();
    }

    public void adRemove()
    {
        inAppManager.BuyProductID(InAppManager.Products.no_ads);
    }

    public void adRemoved()
    {
        // Persists the ad-free flag before updating the window and the ad button.
        gameData.adDisabled = true;
        saveCurrentData();
        view.adRemovedWindow();
        view.checkAdButton(gameData.adDisabled);
        hideBannerAds();
    }

    public void inAppConnectionError()
    {
        view.inAppConnectionFailed();
    }

    public void AddHardMoney(int value)
    {
        // The amount goes to changeHardMoneyValue negated; the sign convention lives in GameData.
        gameData.changeHardMoneyValue(-value);
        view.updateCurrency();
        marketView.getMoneyValues();
        saveCurrentData();
    }

    public void AddSoftMoney(int value)
    {
        gameData.changeSoftMoneyValue(-value);
        view.updateCurrency();
        marketView.getMoneyValues();
        saveCurrentData();
    }

    void curencyBuyFinished()
    {
        saveCurrentData();
        view.updateCurrency();
        view.updateEnergyBar(gameData.energy, gameData.energyMax);
        marketView.getMoneyValues();
    }

    public void StartLevel(int _campaignNum, int _missionNum)
    {
        Debug.Log($"Started {_campaignNum}/{_missionNum}");

        setupResolutions();
        // The chosen campaign and mission are stored and saved before the level loads.
        gameData.lastCampaignSelected = _campaignNum;
        gameData.lastMissionSelected = _missionNum;
        string levelName = Service.SceneLoader.GenerateLevelName(_campaignNum, _missionNum);

        AchievementsGenerator.SetupAchievementsBeforeGameForCurrentGameLevel(gameData, levelName);
        saveCurrentData();
        view.loadGame(levelName, !gameData.adDisabled);
    }

    //---------------
    //Levels
    public void startGameObsolete()
    {
        menuState = MainMenuState.Loading;
        stateChangedOld();
    }
    
    public void freeScreenPressed()
    {
        isFreeScreen = true;
        view.showFree();
    }
    
    public void morePressed(GameObject screen)
    {
        menuState = MainMenuState.More;
        stateChangedOld();
    }

    System.Action backAction;
    public void SetBackAction(Action _action)
    {
        backAction = _action;
    }

    /// <summary>
    /// Takes the last delegate in the multicast list, removes it, then invokes it, so back actions
    /// run one per press, last registered first. Removing first lets the action register a new one.
    /// Once the list is empty the field becomes null, and backPressed falls back to closing panels.
    /// </summary>
    void ExecuteBackAction(ref System.Action _backAction)
    {
        int listenerCount = _backAction.GetInvocationList().Length;
        System.Action lastAction = _backAction.GetInvocationList()[listenerCount - 1] as System.Action;

        _backAction -= lastAction;
        lastAction.Invoke();
    }

    public void backPressed()
    {
        // Only when no back action remains is the top panel closed, data saved and the back sound
        // played.
        if(backAction != null)
        {
            ExecuteBackAction(ref backAction);
            return;
        }

        CloseLastPanel();

        saveCurrentData();

        view.playSound(MainMenuView.SoundType.BackButton);
    }

    //buy currency (soft or hard)

    public void buyCurrency(string type)
    {
        // Soft changes by -1000 and hard by -50, in the same sign convention as AddSoftMoney. Any
        // other type only saves and redraws.
        if (type == "soft")
        {
            gameData.changeSoftMoneyValue(-1000);
        }

        if (type == "hard")
        {
            gameData.changeHardMoneyValue(-50);
        }
        
        interactor.saveData(gameData);
        view.updateCurrency();
    }

    //options layer methods

    public void volumeChanged(float value)
    {
        gameVolume = value;
        // Stored in gameData but not written here; it goes to disk with the next save.
        gameData.setVolumeData(gameVolume);
        view.showVolumeValue(gameVolume);
    }
    
    public void soundStateChanged(int value)
    {
        soundState = value;
        view.showSoundStateCheckBox(soundState);
        if (soundState == 1)
        {
            gameData.setSoundState(true);
        }
        else
        {
            gameData.setSoundState(false);
        }
        interactor.saveData(gameData);
    }
    
    public void musicStateChanged(int value)
    {
        musicState = value;
        view.showMusicStateCheckbox(musicState);
        if (musicState == 1)
        {
            gameData.setMusicState(true);
        }
        else
        {
            gameData.setMusicState(false);
        }
        interactor.saveData(gameData);
    }
    
    public void levelSelected(int index)
    {
        gameData.setLevelIndex(index);
        gameData.getNewAchievements();
        interactor.saveData(gameData);
    }
    
    public void qualityChanged(int value)
    {
        // Stored only: it is neither applied nor saved here.
        gameData.setQualityLevel(value);
    }
    
    public void resolutionChanged(int value)
    {
        // Applied at once but not saved here.
        gameData.setResolutionLevel(value);
        resolutionApply(value);
    }
    
    void setupResolutions()
    {
        initialResolution.width = gameData.initialResolutionWidth;
        initialResolution.height = gameData.initialResolutionHeight;
        Debug.Log(initialResolution.width.ToString());
        Debug.Log(initialResolution.height.ToString());
        // Mid is three quarters and low half of the initial size, using integer division:
        // 1920x1080 gives 1440x810 and 960x540.
        midResolution.height = initialResolution.height * 3 / 4;
        midResolution.width = initialResolution.width * 3 / 4;
        lowResolution.height = initialResolution.height / 2;
        lowResolution.width = initialResolution.width / 2;
        resolutionApply(gameData.getResolutionLevel());
    }
    
    void resolutionApply(int value)
    {
        Resolution newResolution = new Resolution();
        // Levels 0, 1 and 2 pick low, mid and initial; the result is applied fullscreen.
        if (value == 0)
        {
            newResolution = lowResolution;
        }
        if (value == 1)
        {
            newResolution = midResolution;
        }
        if (value == 2)
        {
            newResolution = initialResolution;
        }

        Screen.SetResolution(newResolution.width, newResolution.height, true);
    }

    public void energyBuyPressed()
    {
        // Grants one energy for a change of +1 to hard money, the opposite sign to AddHardMoney.
        // Saving happens in backPressed when no back action is pending.
        AppMetrica.LoggedEvent("Получена энергия за хард");
        gameData.energy++;
        gameData.changeHardMoneyValue(1);
        updateView();
        backPressed();
    }
    
    void qualityApply(int value)
    {
        // Hides the wait panel 0.1 s of game time later.
        MainProcessLogic.instance.StartCoroutine(MainProcessLogic.instance.WaitTime(0.1f, () =>{ MainMenuView.instance.container.waitPanel.SetActive(false); }, TimeType.GameTime)); 

        // Settings 0, 1 and 2 map to quality levels 0, 3 and 5, with the contrast effect off only
        // at 0. Any other value uses level 0 and leaves the effect unchanged.
        int level = 0;
        if (value == 0)
        {
            level = 0;
            view.toggleContrastEffect(false);
        }
        if (value == 1)
        {
            level = 3;
            view.toggleContrastEffect(true);
        }
        if (value == 2)
        {
            level = 5;
            view.toggleContrastEffect(true);
        }
        QualitySettings.SetQualityLevel(level, true);
    }
    
    public void shadowsChanged()
    {
        gameData.setShadowsValue();
    }
    
    public void difficultyChanged(int value)
    {
        gameData.setDifficultyLevel(value);
    }
    
    public void sensitivityChanged(float value)
    {
        gameData.setSensitivityLevel(value);
    }
    
    public GameData getGameData()
    {
        return gameData;
    }
    
    public void saveGameData(GameData data)
    {
        gameData = data;
        saveCurrentData();
    }

    public void OpenPanel(GameObject _panelObject)
    {
        // Hides the current top before pushing and showing the new panel. Opening the panel
        // already on top pushes it twice.
        if(openWindowsPull.Count > 0)
        {
            HidePanel(openWindowsPull.Last());
        }

        openWindowsPull.Add(_panelObject);
        ShowPanel(openWindowsPull.Last());
    }

    public void CloseLastPanel()
    {
        // Never pops the bottom panel; with one panel left, that panel is just shown again.
        if (openWindowsPull.Count > 1)
        {
            HidePanel(openWindowsPull.Last());
            openWindowsPull.RemoveAt(openWindowsPull.Count - 1);
        }

        if(openWindowsPull.Count > 0)
        {
            ShowPanel(openWindowsPull.Last());            
        }    
    }

    void ShowPanel(GameObject _panelObject)
    {
        Debug.Log("show the " + _panelObject.name);
        AbstractMainMenuPanelRoot panelRoot = _panelObject.GetComponent<AbstractMainMenuPanelRoot>();
        // A panel with AbstractMainMenuPanelRoot handles its own showing. A plain object is
        // activated and moved to the last sibling so it draws on top.
        if(panelRoot != null)
        {
            panelRoot.Show();
        }
        else
        {
            _panelObject.SetActive(true);
            _panelObject.transform.SetAsLastSibling();
            
        }
    }

    void HidePanel(GameObject _panelObject)
    {
        Debug.Log("Hide the " + _panelObject.name);
        AbstractMainMenuPanelRoot panelRoot = _panelObject.GetComponent<AbstractMainMenuPanelRoot>();
        if (panelRoot != null)
        {
            panelRoot.Hide();
        }
        else
        {
            _panelObject.SetActive(false);
        }
    }
}
