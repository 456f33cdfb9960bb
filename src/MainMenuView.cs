/*
 * Main menu screen as a Unity component that forwards most user actions to a presenter and exposes
 * methods the presenter can call back to redraw widgets, play sounds and switch screens. Awake
 * adds a MainMenuPresenter to the same GameObject and initializes it with this view and the
 * market, briefing, tutorial, loot box and level selection views. It then starts the energy timer
 * from the presenter's stored last-check time, so the presenter exists before any button handler
 * can run. Start checks the two inspector containers, handles a pending level-up or the menu
 * tutorial, and sends a first-launch analytics event at most once per process. Screens are
 * switched by toggling GameObjects and calling UIAnimations helpers, and a static instance gives
 * other code access to the view.
 */
using MainMenu;
using MaterialUI;
using System;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public partial class MainMenuView : MonoBehaviour, IMainMenuView
{
    #region Containers
    /// <summary>
    /// Holds the first view that ran Awake. The instance property fills it lazily when no view has
    /// woken yet.
    /// </summary>
    private static MainMenuView _instance = null;

    /// <summary>
    /// Inspector slots checked in Start through CheckMembers; a false result makes Start log an
    /// error naming this GameObject.
    /// </summary>
    [System.Serializable]
    public class LoadingResourcesContainer : AbstractComponentContainer
    {
        public LoadingScreen loadingScreenPrefab;
    }

    /// <summary>
    /// Panel references checked in Start the same way as the loading container; several are used
    /// directly by the methods below.
    /// </summary>
    [System.Serializable]
    public class Container : AbstractComponentContainer
    {
        public NewLevelPanel newLevelPanel;
        public TakeBoxPanel takeBoxPanel;
        public NewItemsPanel newItemsPanel;
        public GameObject downButtonsMainMenuPanel;
        public GameObject campaignSelectionPanel;
        public GameObject mainScreen;
        public GameObject marketScreen;
        public GameObject weaponsPanel;
        public GameObject energyPanel;
        public GameObject waitPanel;
        public GameObject levelSelectionPanel;
        public GameObject briefingScreen;
        public GameObject blankScreen;
        /// <summary>
        /// While this tutorial reports running, Update ignores the Escape key.
        /// </summary>
        public MainMenuTutorial mainmenuTutorial;
    }
    #endregion

    #region ExposedVariables

    public LoadingResourcesContainer loadingResourcesContainer;
    public Container container;

    // Canvas
    public MarketView marketView;
    public BriefingManager briefingView;
    public Dropdown dropdown;
    public Canvas mainCanvas;

    /// <summary>
    /// Filled in Awake with a component added at runtime, so any inspector value is replaced before
    /// use.
    /// </summary>
    public IMainMenuPresenter presenter;

    public Image background;
    public Image background2;
    public Button marketButton;
    public GameObject topBar;
    public GameObject loading;
    public GameObject backgroundBlur;
    public GameObject languagePopup;
    public GameObject resetToDefaultsButton;
    /// <summary>
    /// Initialized in Awake with this view and the presenter's last-checked time, after the
    /// presenter has been created.
    /// </summary>
    public RealtimeTimer energyTimer;
    public Text energyTimerLabel;
    public Text weaponDemoTimerLabel;
    public GameObject briefingScreen;
    public GameObject settingsScreen;
    public GameObject moreScreen;
    public GameObject levelSelectionScreen;
    public GameObject currencyScreen;
    public GameObject freeScreen;
    public LevelSelectionView levelSelectionView;


    // Settings
    public Text qualityLevelLabel;
    public Text difficultyLabel;
    public Slider energySlider;
    public MaterialButton adRemoveButton;
    public Text sliderValueLabel;
    public Slider shadowsToggle;
    public Slider difficultySlider;
    public Slider sensitivitySlider;
    public Slider qualitySlider;
    public Slider resolutionSlider;
    public Slider volumeSlider;
    public Slider soundToggle;
    public Slider musicToggle;
    public Slider xpSlider;
    public Text xpLevelLabel;
    // Sound
    public AudioSource soundSource;
    public AudioSource musicAudio;

    public MenuTutorialView tutorial;
    #region ModalWindows
    public EnergyErrorWindow energyModalWindow;
    public InAppConnectionFailedWindow inAppConnectionFailedWindow;
    public InAppAdRemoved inAppAdRemovedWindow;

    public Sprite energyIcon;
    public Sprite networkErrorSprite;

    private UnityAction okEnergyErrorAction;
    private UnityAction okInAppConnectionErrorAction;
    /// <summary>
    /// Rebuilt every time the ad-removed window is opened and passed as that window's single button
    /// action.
    /// </summary>
    private UnityAction okAdRemovedAction;
    #endregion

    public GameObject characterModel;

    // Currency
    public Text currencyCostLabel1;
    public Sprite currencySpriteSoft1;
    public Sprite currencySpriteSoft2;
    public Sprite currencySpriteSoft3;
    public Sprite currencySpriteHard1;
    public Sprite currencySpriteHard2;
    public Sprite currencySpriteHard3;

    public Image currencyImage1;
    public Image currencyImage2;
    public Image currencyImage3;
    public Image currencyImage4;


    public Text currencyRecieveLabel1;
    public Text currencyRecieveLabel2;
    public Text currencyRecieveLabel3;
    public Text currencyRecieveLabel4;

    public GameObject backButton;

    public GameObject marketButtonNewWeaponLabel;

    public Text debugXPLabel;
    public BloomAndFlares bloom;
    public ContrastEnhance contrast;

    public GameObject newWeaponLabelSecondary;
    public GameObject newWeaponLabelMain;
    public GameObject newWeaponLabelSpecial;

    // LootBox
    public GameObject lootBoxScreen;
    public GameObject newLootBoxesSprite;
    public Text lootBoxesCountLabel;
    public Button lootBoxOpenButton;

    public Color lootBoxesDisabledColor;
    public Color lootBoxesEnabledColor;
    public Image lootBoxesSprite;

    /// <summary>
    /// Calls GetComponent on the loot box screen on every read instead of caching, and returns null
    /// if that screen has no LootBoxController. Awake reads it once to hand it to the presenter.
    /// </summary>
    public LootBoxController lootBoxController
    {
        get
        {
            return lootBoxScreen.GetComponent<LootBoxController>();
        }
    }

    /// <summary>
    /// All of these are switched together to the soft or hard currency icon in
    /// currencyButtonPressed.
    /// </summary>
    public Image[] currencyTypeIcons;
    public Sprite currencyTypeIconSoft;
    public Sprite currencyTypeIconHard;


    public Text inappBuyLabel1;
    public Text inappBuyLabel2;
    public Text inappBuyLabel3;


    // Language
    public Toggle russianToggle;
    public Toggle englishToggle;
    public Toggle autoAimToggle;

    public ToggleGroup languageToggleGroup;
    public ToggleGroup autoAimToggleGroup;

    public RectTransform currencyScreenContent;
    /// <summary>
    /// Scroll position of the currency list captured in Awake. showCurrency restores it so the list
    /// reopens at its starting position.
    /// </summary>
    private Vector3 currencyContentAnchoredPosition;

    public MainMenuSounds sounds;


    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Order matters here: the presenter must be created and initialized before the energy timer
    /// reads its last-checked time from it.
    /// </summary>
    private void Awake()
    {
        // AddComponent attaches a new presenter each time Awake runs, on the same GameObject as
        // this view.
        presenter = this.gameObject.AddComponent<MainMenuPresenter>();
        presenter.Initialize(
            this,
            marketView,
            briefingView,
            tutorial,
            null,
            lootBoxController,
            levelSelectionView
        );

        // инициализация таймера с минимальными обьектами
        energyTimer.init(this, presenter.getEnergyTimerLastTimeChecked());

        // Only the first view to wake is kept. A later one leaves the static field pointing at the
        // earlier view.
        if (_instance == null)
        {
            _instance = this;
        }

        // Stored as a Vector3 from the Vector2 anchored position, with z set to zero.
        currencyContentAnchoredPosition = currencyScreenContent.anchoredPosition;
    }

    void Start()
    {
        bool errors = false;

        // Keeps errors unchanged when the check passes and forces it to true when it fails. Once
        // true it stays true. Example: the loading container passes and the container fails, so
        // errors ends true.
        errors = loadingResourcesContainer.CheckMembers() ? errors : true;
        errors = container.CheckMembers() ? errors : true;

        // Runs before the error is logged, so the level-up panel or tutorial still starts when
        // some slots are unassigned.
        CheckLevelUp();

        if (errors)
            Debug.LogError("Not All Containers was initized in " + this.gameObject.name, false);

        ReportFstLaunch();
    }


    public IMainMenuPresenter getMainMenuPresenter()
    {
        return presenter;
    }

    /// <summary>
    /// Escape works as the back button, and Unity also reports the Android back key as Escape. The
    /// key is ignored while the menu tutorial runs.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !(container.mainmenuTutorial.running))
        {
            backButtonPressed();
        }
    }

    #endregion


    public void hideBannerAds()
    {
        presenter.hideBannerAds();
    }

    public void showBannerAds()
    {
        presenter.showBannerAds();
    }

    /// <summary>
    /// Clears the new marker on each weapon in order. An empty array does nothing.
    /// </summary>
    public void resetWeaponsNewLabel(WeaponObject[] weapons)
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].newWeaponLableDisable();
        }
    }

    /// <summary>
    /// This method and the five below each set one weapon category's new marker directly, without
    /// going through the presenter.
    /// </summary>
    public void secondaryCategoryNewWeaponEnable()
    {
        this.newWeaponLabelSecondary.SetActive(true);
    }
    public void mainCategoryNewWeaponEnable()
    {
        this.newWeaponLabelMain.SetActive(true);
    }
    public void specialCategoryNewWeaponEnable()
    {
        this.newWeaponLabelSpecial.SetActive(true);
    }

    public void secondaryCategoryNewWeaponDisable()
    {
        this.newWeaponLabelSecondary.SetActive(false);
    }
    public void mainCategoryNewWeaponDisable()
    {
        this.newWeaponLabelMain.SetActive(false);
    }
    public void specialCategoryNewWeaponDisable()
    {
        this.newWeaponLabelSpecial.SetActive(false);
    }

    public void weaponBecameAvailable(WeaponObject weaponObject)
    {
        presenter.weaponBecameAvailable(weaponObject);
    }

    public void weaponViewed(WeaponObject weaponObject)
    {
        presenter.weaponViewed(weaponObject);
    }

    public void setMarketButtonNewWeaponEnabled()
    {
        this.marketButtonNewWeaponLabel.SetActive(true);
    }

    public void setMarketButtonNewWeaponDisabled()
    {
        this.marketButtonNewWeaponLabel.SetActive(false);
    }

    public void buttonPressed()
    {
        presenter.buttonClicked();
    }

    public void addSoftMoneyDebug()
    {
        presenter.addSoftMoneyDebug();
    }

    public void addHardMoneyDebug()
    {
        presenter.addHardMoneyDebug();
    }

    public void resetGameDataDebug()
    {
        presenter.resetGameDataDebug();
    }

    #region XP
    public void addXpDebug(int value)
    {
        presenter.addXp(value);
    }

    public void resetXp()
    {
        presenter.resetXp();
    }

    /// <summary>
    /// xpValue is assigned straight to the slider, so it must fit the slider's range. The debug
    /// label reads current over required, for example 150 / 400.
    /// </summary>
    public void updateXp(float xpValue, int levelValue, int xpCur, int xpReq)
    {
        xpSlider.value = xpValue;
        xpLevelLabel.text = levelValue.ToString();
        debugXPLabel.text = xpCur + " / " + xpReq;
    }
    #endregion

    #region LootBox
    public void addLootBox()
    {
        presenter.addLootBox();
    }

    public void removeLootBox()
    {
        presenter.removeLootBox();
    }

    /// <summary>
    /// Only a count of exactly zero disables the open button, hides the badge and count label and
    /// dims the icon. Any other value, negative included, enables them and shows the number.
    /// Example: 3 gives the label "3" and the enabled color.
    /// </summary>
    public void updateLootBoxesCount(int count)
    {
        if (count == 0)
        {
            lootBoxOpenButton.interactable = false;
            newLootBoxesSprite.SetActive(false);
            lootBoxesCountLabel.gameObject.SetActive(false);
            lootBoxesSprite.color = lootBoxesDisabledColor;
        }
        else
        {
            lootBoxOpenButton.interactable = true;
            newLootBoxesSprite.SetActive(true);
            lootBoxesCountLabel.gameObject.SetActive(true);
            lootBoxesCountLabel.text = count.ToString();
            lootBoxesSprite.color = lootBoxesEnabledColor;
        }
    }

    public void showLootBox()
    {
        lootBoxScreen.SetActive(true);
    }

    public void hideLootBox()
    {
        lootBoxScreen.SetActive(false);
    }

    // Buttons
    public void openLootBoxPressed()
    {
        presenter.showLootBox();
    }

    public void closeLootBoxPressed()
    {
        presenter.hideLootBox();
    }


    public void collectLootBoxReward(LootBoxTypes.RewardType type)
    {

        presenter.collectLootBoxReward(type);
    }
    #endregion

    /// <summary>
    /// Updates only the label. The weapon-demo variant below also forwards its value to the
    /// presenter.
    /// </summary>
    public void saveEnergyTimerLastTimeChecked(double value, string universalTime)
    {
        energyTimerLabel.text = universalTime;
    }

    public void saveWeaponDemoTimerLastTimeChecked(double value, string universalTime)
    {
        weaponDemoTimerLabel.text = universalTime;

        presenter.saveWeaponDemoTimerLastTimeChecked(value);
    }

    //Этот метод на у меня на кнопке, «восстановить настройки по умолчанию»
    public void restoreDefaultSettingsPressed()
    {
        presenter.restoreDefaultSettings();
    }

    /// <summary>
    /// The button is interactable exactly when value is false.
    /// </summary>
    public void checkAdButton(bool value)
    {
        if (value)
        {
            adRemoveButton.interactable = false;
        }
        else
        {
            adRemoveButton.interactable = true;
        }

    }

    public void adRemovedWindow()
    {
        adRemovedModalWindowActivate();
    }

    public void inAppConnectionFailed()
    {
        inAppConnectionErrorModalWindowActivate();
    }

    public void adRemovePressed()
    {
        presenter.adRemove();
    }

    //Этот метод, каждый раз, когда игрок получает энергию.
    public void addEnergy(int value)
    {
        presenter.addEnergy(value);
    }

    //Этот метод, когда игрок нажимает на кнопку купить энергии.
    public void energyBuyPressed()
    {
        presenter.energyBuyPressed();
    }

    public void removeEnergy()
    {
        presenter.DecrementEnergy();
    }

    public void updateEnergyBar(int value, int valueMax)
    {
        energySlider.value = value;
        sliderValueLabel.text = value.ToString() + "/" + valueMax.ToString();
    }

    public void updateWeaponDemoTimer(int value, int valueMax)
    {
        weaponDemoTimerLabel.text = value.ToString();
    }

    /// <summary>
    /// Opens the no-energy window with a null button action.
    /// </summary>
    public void showEnergyError()
    {
        showEnergyError(null);
    }

    public void showEnergyError(UnityAction _action)
    {

        energyErrorModalWindowActivate(_action);
    }

    #region ModalWindows
    /// <summary>
    /// Uses the energy icon and the localized "no_energy" text for the one-button window.
    /// </summary>
    void energyErrorModalWindowActivate(UnityAction _action)
    {
        energyModalWindow.choice1Button(_action, energyIcon, GetLocalizedLabel.getLabel("no_energy"));
    }

    void energyOkAction()
    {
    }

    /// <summary>
    /// Shows the shared network error window with one button, an empty title and
    /// inAppConnectionOkAction as its action.
    /// </summary>
    void inAppConnectionErrorModalWindowActivate()
    {
        AbstractModalWindow.ButtonElement[] _btnElement = new AbstractModalWindow.ButtonElement[] {
            new AbstractModalWindow.ButtonElement() { title = string.Empty, action = inAppConnectionOkAction }
        };

        NetworkErrorModalWindow.Show(string.Empty, _btnElement, false);
    }

    void inAppConnectionOkAction()
    {

    }

    void adRemovedModalWindowActivate()
    {
        okAdRemovedAction = new UnityAction(adRemovedAction);
        inAppAdRemovedWindow.choice1ButtonSimple(
            okAdRemovedAction
            );
    }

    void adRemovedAction()
    {

    }
    #endregion

    #region Localization
    public void languageChanged(string value)
    {
        presenter.languageChanged(value);
    }

    /// <summary>
    /// Only "RU" and "EN" are handled, and a toggle is set only when it is off. Any other code
    /// leaves both toggles as they are.
    /// </summary>
    public void showLanguageChanged(string value)
    {

        if (value == "RU" && !russianToggle.isOn)
        {
            russianToggle.isOn = true;
        }
        else if (value == "EN" && !englishToggle.isOn)
        {
            englishToggle.isOn = true;
        }
    }

    /// <summary>
    /// hidePopup is invoked by name after 2 seconds, which gives the unload animation time to play
    /// before the popup is deactivated. Renaming hidePopup breaks that delayed call.
    /// </summary>
    void hideLanguagePopup()
    {
        UIAnimations.unloadScreen(languagePopup);
        Invoke("hidePopup", 2.0f);
    }
    void hidePopup()
    {
        languagePopup.SetActive(false);
    }
    #endregion

    #region Sound
    /// <summary>
    /// Plays through the same source as playSound, so it cuts off any clip still playing there.
    /// </summary>
    public void clickSound()
    {
        soundSource.clip = sounds.Click;
        soundSource.Play();
    }

    /// <summary>
    /// Maps each SoundType to the MainMenuSounds clip of the same name. A value with no case keeps
    /// the previous clip and plays it again.
    /// </summary>
    public void playSound(SoundType type)
    {
        switch (type)
        {
            case SoundType.EnergyGain:
                soundSource.clip = sounds.EnergyGain;
                break;
            case SoundType.LevelUp:
                soundSource.clip = sounds.LevelUp;
                break;
            case SoundType.OpenCase:
                soundSource.clip = sounds.OpenCase;
                break;
            case SoundType.GainReward:
                soundSource.clip = sounds.GainReward;
                break;
            case SoundType.BackButton:
                soundSource.clip = sounds.BackButton;
                break;
            case SoundType.RestoreSettings:
                soundSource.clip = sounds.RestoreSettings;
                break;
            case SoundType.GunBuySecondary:
                soundSource.clip = sounds.GunBuySecondary;
                break;
            case SoundType.GunBuyMain:
                soundSource.clip = sounds.GunBuyMain;
                break;
            case SoundType.GunBuySpecial:
                soundSource.clip = sounds.GunBuySpecial;
                break;
            case SoundType.BuyAmmo:
                soundSource.clip = sounds.BuyAmmo;
                break;
            case SoundType.ModalWindow:
                soundSource.clip = sounds.ModalWindow;
                break;
            case SoundType.BuyGrenade:
                soundSource.clip = sounds.BuyGrenade;
                break;
        }

        soundSource.Play();
    }
    #endregion

    public void backButtonPressed()
    {
        presenter.backPressed();
    }

    public void freeModeButtonPressed()
    {
        presenter.freeScreenPressed();
    }

    public void marketButtonPressed()
    {

        presenter.marketPressed();
    }

    public void marketWeaponsPressed()
    {
        presenter.marketWeaponsPressed();
    }

    public void characterPressed()
    {
        presenter.characterPressed();
    }

    /// <summary>
    /// The wheel type is set on the market view before the presenter is notified, so the presenter
    /// finds it already in place.
    /// </summary>
    public void weaponWheelScreenPressed(string type)
    {
        marketView.weaponWheelType = type;
        presenter.showWeaponWheePressed();
    }

    // НАЗАД В МАРКЕТ ИЗ БРИФИНГА
    public void marketFromBriefingPressed(WeaponObject weapon)
    {
        presenter.marketFromBriefingPressed(weapon);
    }

    // Вызов доступных мини-игр
    public void moreButtonPressed()
    {
        showMore();
    }


    public void briefingButtonPressed()
    {
        presenter.briefingPressed(briefingScreen);
    }

    /// <summary>
    /// Sends the first-press analytics event before asking the presenter to play, passing no screen
    /// object.
    /// </summary>
    public void playButtonPressed()
    {
        ReportFstTimePlayButton();
        presenter.playPressed(null);
    }

    public void settingsButtonPressed()
    {
        presenter.settingsPressed(settingsScreen);
    }

    public void toggleBloomEffect(bool value)
    {

    }

    public void toggleContrastEffect(bool value)
    {

    }

    public void hideScrollViews()
    {

        container.downButtonsMainMenuPanel.SetActive(false);

    }

    // Back Button
    public void backToMenu()
    {
        showMainScreen();
        backgroundBlur.SetActive(false);
        hideMarketScreen();
        hideSettingsScreen();
        hideLoading();
    }

    /// <summary>
    /// The outline is shown only while the button is disabled. GetComponentInChildren also searches
    /// the button's own GameObject.
    /// </summary>
    public void toggleMarketButton(bool value)
    {
        marketButton.interactable = value;
        marketButton.transform.GetComponentInChildren<Outline>().enabled = !value;
    }
    public void showMarket()
    {
        showMarketScreen();
        hideBriefingScreen();
        HideCampaignSelectionScreen();
        hideMainScreen();
    }

    /// <summary>
    /// Opens the promo browser from the first PromoSDK found in the scene. FindObjectOfType returns
    /// null when there is none.
    /// </summary>
    public void showMore()
    {
        PromoSDK promo = FindObjectOfType<PromoSDK>();
        promo.OpenBrowser("Menu");
    }

    public void showBriefing()
    {
        showBriefingScreen();
    }

    /// <summary>
    /// Turning the reset button off and then on again within one call makes its components receive
    /// OnDisable and OnEnable again.
    /// </summary>
    public void showSettings()
    {
        showSettingsScreen();

        marketButton.gameObject.SetActive(false);
        hideMainScreen();
        resetToDefaultsButton.SetActive(false);
        resetToDefaultsButton.SetActive(true);
    }

    /// <summary>
    /// Flips the object's own active state.
    /// </summary>
    public void testModalVindow(GameObject go)
    {
        if (go.active)
        {
            go.SetActive(false);
        }
        else
        {
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Sends the toggle's current state, so it must be wired to run after the toggle has changed.
    /// </summary>
    public void autoAimPressed()
    {
        presenter.autoAimPressed(autoAimToggle.isOn);
    }

    public void updateAutoAimToggle(bool value)
    {
        if (value)
        {
            autoAimToggle.isOn = true;
        }
        else
        {
            autoAimToggle.isOn = false;
        }
    }

    #region Energy
    public void ShowCampaignSelection()
    {
    }

    public void showLevelSelection()
    {
    }

    public void energyButtonPressed()
    {
        presenter.showEnergyPanel();
    }
    #endregion


    #region Currency
    /// <summary>
    /// Prices for buttons 1 to 3 come from the presenter's product lookup for this type. With no
    /// network, all three show the localized "buyMarket" text instead. The fourth image reuses the
    /// third sprite. A type other than "soft" or "hard" leaves the sprites unchanged but is still
    /// passed to the presenter.
    /// </summary>
    public void currencyButtonPressed(string type)
    {

        InAppManager inappManager = MainProcessLogic.instance.inapManager;


        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            inappBuyLabel1.text = GetLocalizedLabel.getLabel("buyMarket");
            inappBuyLabel2.text = GetLocalizedLabel.getLabel("buyMarket");
            inappBuyLabel3.text = GetLocalizedLabel.getLabel("buyMarket");
        }
        else
        {
            inappBuyLabel1.text = inappManager.GetLocalizedPriceById(this.presenter.GetInapProductByButtonIndex(type, 1));
            inappBuyLabel2.text = inappManager.GetLocalizedPriceById(this.presenter.GetInapProductByButtonIndex(type, 2));
            inappBuyLabel3.text = inappManager.GetLocalizedPriceById(this.presenter.GetInapProductByButtonIndex(type, 3));
        }


        if (type == "soft")
        {
            currencyImage1.sprite = currencySpriteSoft1;
            currencyImage2.sprite = currencySpriteSoft2;
            currencyImage3.sprite = currencySpriteSoft3;
            currencyImage4.sprite = currencySpriteSoft3;

            foreach (Image img in currencyTypeIcons)
            {
                img.sprite = currencyTypeIconSoft;
            }
        }

        if (type == "hard")
        {
            currencyImage1.sprite = currencySpriteHard1;
            currencyImage2.sprite = currencySpriteHard2;
            currencyImage3.sprite = currencySpriteHard3;
            currencyImage4.sprite = currencySpriteHard3;

            foreach (Image img in currencyTypeIcons)
            {
                img.sprite = currencyTypeIconHard;
            }
        }

        presenter.currencyScreenPressed(type);
    }

    public void freeScreenPressed()
    {
        presenter.freeScreenPressed();
    }

    /// <summary>
    /// Hides the character model. hideFree does not show it again.
    /// </summary>
    public void showFree()
    {
        freeScreen.SetActive(true);
        // Челик на экране
        characterModel.SetActive(false);
    }

    public void hideFree()
    {
        freeScreen.SetActive(false);
    }

    public void rewardSoft()
    {

        presenter.rewardSoft();

    }
    public void rewardHard()
    {
        presenter.rewardHard();
    }

    /// <summary>
    /// Goes through the presenter's currency purchase path with a fixed amount of 10.
    /// </summary>
    public void rewardEnergy()
    {
        presenter.currencyBuyPressed(10);
    }


    public void RewardEnergyButtonPressed()
    {
        presenter.RewardEnergyButtonPressed();
    }

    /// <summary>
    /// Resets the list scroll and fills the four amount labels. Only the first one has no "+ "
    /// prefix; for example, recieve2 of 500 shows "+ 500".
    /// </summary>
    public void showCurrency(string cost1, string cost2, string cost3, string cost4, int recieve1, int recieve2, int recieve3, int recieve4)
    {
        currencyScreenContent.anchoredPosition = currencyContentAnchoredPosition;

        currencyRecieveLabel1.text = recieve1.ToString();
        currencyRecieveLabel2.text = "+ " + recieve2.ToString();
        currencyRecieveLabel3.text = "+ " + recieve3.ToString();
        currencyRecieveLabel4.text = "+ " + recieve4.ToString();

        showCurrencyScreen();
    }

    // вызывается при нажатии кнопки купить конкретного кол-ва валюты

    public void currencyBuyPressed(int amount)
    {

        presenter.currencyBuyPressed(amount);
    }
    public void buyCurrencyPressed(string type)
    {
        presenter.buyCurrency(type);
    }

    public void updateCurrency()
    {
        marketView.getMoneyValues();
    }

    public void loadFreeMode()
    {

    }

    #endregion
    /// <summary>
    /// Both overloads pass the level to the loading screen held by the ServiceCanvas singleton, one
    /// by scene name and one by index.
    /// </summary>
    public void loadGame(string _levelName, bool isAdsEnabled)
    {
        ServiceCanvas.instance.container.loadingScreen.loadLevel(_levelName, isAdsEnabled);
    }

    public void loadGame(int levelIndex, bool isAdsEnabled)
    {
        LoadingScreen loadingScreen = ServiceCanvas.instance.container.loadingScreen;

        loadingScreen.loadLevel(levelIndex, isAdsEnabled);
    }

    public void hideLoading()
    {
        loading.SetActive(false);
    }

    /// <summary>
    /// Hides the briefing screen and slides out the top bar.
    /// </summary>
    public void showLoading()
    {
        hideBriefingScreen();
        hideBackButton();
    }

    /// <summary>
    /// The slider value is truncated to an int, so 0.9 becomes 0 and 1 stays 1.
    /// </summary>
    public void toggleSoundState(float value)
    {
        int state = (int)value;

        presenter.soundStateChanged(state);
    }

    public void toggleMusicState(float value)
    {

        int state = (int)value;

        presenter.musicStateChanged(state);
    }

    public void levelSelected(int index)
    {
        presenter.levelSelected(index);
    }

    public void startGameObsolete()
    {
        presenter.startGameObsolete();
    }

    /// <summary>
    /// Hides every screen this view manages, including the top bar.
    /// </summary>
    public void hideAllScreens()
    {
        hideBackButton();
        hideBriefingScreen();
        hideCurrencyScreen();
        hideFree();
        HideCampaignSelectionScreen();
        hideMainScreen();
        hideMarketScreen();
        hideSettingsScreen();
    }

    public void volumeChanged(float value)
    {
        presenter.volumeChanged(value);
    }

    /// <summary>
    /// Sets the global AudioListener volume and the effects source, then moves the slider to match.
    /// </summary>
    public void showVolumeValue(float value)
    {
        AudioListener.volume = value;
        soundSource.volume = value;
        volumeSlider.gameObject.GetComponent<Slider>().value = value;
    }

    /// <summary>
    /// Truncates the slider value to a whole quality level before passing it to the presenter.
    /// </summary>
    public void setQualityLevel(float value)
    {
        int qualityLevel = (int)value;
        presenter.qualityChanged(qualityLevel);
    }

    public void changeResolutionPressed(float value)
    {
        int resolutionLevel = (int)value;
        presenter.resolutionChanged(resolutionLevel);
    }

    public void setShadowsPressed()
    {
        Debug.Log("Shadows changed");

        presenter.shadowsChanged();
    }

    public void setDifficultyPressed(float value)
    {
        int level = (int)value;
        presenter.difficultyChanged(level);
    }

    public void setSensitivityPressed(float value)
    {
        presenter.sensitivityChanged(value);
    }

    public void showResolutionLevel(int value)
    {
        resolutionSlider.value = value;
    }

    public void showQualityLevel(int value)
    {
        qualitySlider.value = value;
    }

    /// <summary>
    /// The slider is inverted: true puts it at 0 and false puts it at 1.
    /// </summary>
    public void showShadowsCheckbox(bool value)
    {
        if (value)
        {
            shadowsToggle.value = 0;
        }

        if (!value)
        {
            shadowsToggle.value = 1;
        }
    }

    /// <summary>
    /// Only 0, 1 and 2 change the label text. Other values move the slider but keep the previous
    /// text.
    /// </summary>
    public void showDifficultyLevel(int value)
    {
        difficultySlider.value = value;
        if (value == 0)
        {
            difficultyLabel.text = "Низкая";
        }

        if (value == 1)
        {
            difficultyLabel.text = "Средняя";
        }

        if (value == 2)
        {
            difficultyLabel.text = "Сложная";
        }
    }

    public void showSensitivityLevel(float value)
    {
        sensitivitySlider.value = value;
    }

    /// <summary>
    /// A state of 1 sets the effects source to full volume and any other value mutes it. This
    /// overrides the volume set in showVolumeValue.
    /// </summary>
    public void showSoundStateCheckBox(int value)
    {
        if (value == 1)
        {
            soundSource.volume = 1f;
            soundToggle.value = 1;
        }
        else
        {
            soundSource.volume = 0f;
            soundToggle.value = 0;
        }
    }

    /// <summary>
    /// Music is switched by enabling or disabling the AudioSource component, not by changing its
    /// volume.
    /// </summary>
    public void showMusicStateCheckbox(int value)
    {
        if (value == 1)
        {
            musicToggle.value = 1;
            musicAudio.enabled = true;
        }
        else
        {
            musicToggle.value = 0;
            musicAudio.enabled = false;
        }
    }

    #region Screens
    /// <summary>
    /// Suppressed while the tutorial is active. ShowTopPanel does not check this.
    /// </summary>
    void showBackButton()
    {
        if (!tutorial.isTutorial)
            UIAnimations.topBarSlideIn(topBar.gameObject);
    }

    /// <summary>
    /// SetAsLastSibling draws the top bar above its sibling UI before it slides in.
    /// </summary>
    public void ShowTopPanel(bool _state)
    {
        if (_state)
        {
            topBar.transform.SetAsLastSibling();
            UIAnimations.topBarSlideIn(topBar.gameObject);
        }
        else
        {
            UIAnimations.topBarSlideOut(topBar.gameObject);
        }
    }


    public void hideBackButton()
    {
        UIAnimations.topBarSlideOut(topBar.gameObject);
    }

    void showSettingsScreen()
    {
        languagePopup.SetActive(false);

        backgroundBlur.SetActive(true);

        showBackButton();
        UIAnimations.loadScreen2(settingsScreen);
        Debug.Log("Settings shown");
    }

    /// <summary>
    /// The screen is deactivated before its unload animation is requested.
    /// </summary>
    void hideSettingsScreen()
    {
        backgroundBlur.SetActive(false);
        settingsScreen.SetActive(false);
        hideBackButton();
        UIAnimations.unloadScreen2(settingsScreen);
    }

    /// <summary>
    /// Fades in the second background, fades the blur out, restores the bottom buttons and hides
    /// the top bar.
    /// </summary>
    void showMainScreen()
    {
        HideCampaignSelectionScreen();
        UIAnimations.objectFadeInAlpha(background2.gameObject);
        UIAnimations.backgroundBlackFadeOut(backgroundBlur.gameObject);
        container.downButtonsMainMenuPanel.SetActive(true);

        hideBackButton();
    }

    void hideMainScreen()
    {
        UIAnimations.objectFadeOutAlpha(background2.gameObject);
        UIAnimations.backgroundBlackFadeIn(backgroundBlur.gameObject);
        container.downButtonsMainMenuPanel.SetActive(false);


    }

    void showMarketScreen()
    {
        HideCampaignSelectionScreen();
        showBackButton();

        marketButton.gameObject.SetActive(false);
    }

    void hideMarketScreen()
    {
    }

    void marketGameObjectDisable()
    {
    }

    void HideCampaignSelectionScreen()
    {
    }

    void hideLevelSelectionScreenOld()
    {
        UIAnimations.unloadScreen(levelSelectionScreen);
        levelSelectionScreen.SetActive(false);
    }

    /// <summary>
    /// Starts the load animation and then makes sure the screen is active.
    /// </summary>
    public void showBriefingScreen()
    {
        hideMarketScreen();
        HideCampaignSelectionScreen();
        UIAnimations.loadScreen(briefingScreen);
        briefingScreen.SetActive(true);
    }

    void briefingScreenGameObjectDisable()
    {
        briefingScreen.SetActive(false);
    }

    public void hideBriefingScreen()
    {
        briefingScreen.SetActive(false);
    }

    /// <summary>
    /// The presenter decides how the currency screen is opened.
    /// </summary>
    void showCurrencyScreen()
    {
        presenter.ShowCurrencyScreen();

    }

    /// <summary>
    /// Hides the screen and the blur directly, without an animation.
    /// </summary>
    void hideCurrencyScreen()
    {
        backgroundBlur.SetActive(false);
        currencyScreen.SetActive(false);
    }

    #endregion

    #region CheckLevelUp
    /// <summary>
    /// A pending new level shows the level-up panel. Otherwise the map flag is set, if
    /// OpenMainMenuMap exists, and the menu tutorial may start. So the tutorial is only checked
    /// when no level-up is pending.
    /// </summary>
    public void CheckLevelUp()
    {
        var xp = presenter.getGameData().xp;
        if (xp.newLevel)
        {
            container.newLevelPanel.NewLevel(presenter.getGameData());
        }
        else
        {
            OpenMainMenuMap openMainMenuMap = MainProcessLogic.instance.GetComponent<OpenMainMenuMap>();
            if (openMainMenuMap != null) openMainMenuMap.activateFlag = true;
            FireMainTutorialScript();
        }
    }
    #endregion


    /// <summary>
    /// When no view has woken yet, looks up the GameObject named "MainMenu" and gets its view
    /// through GetAddComponent. GameObject.Find returns null when that object is missing or
    /// inactive.
    /// </summary>
    public static MainMenuView instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.Find("MainMenu").GetAddComponent<MainMenuView>();
            }

            return _instance;
        }
    }
    /// <summary>
    /// The tutorial starts only when the first level is complete and the menu tutorial is not, and
    /// it sets tutorialRun. An error is logged when no tutorial is in the scene.
    /// </summary>
    void FireMainTutorialScript()
    {
        MainMenuTutorial mainmenututor = FindObjectOfType<MainMenuTutorial>();

        if (mainmenututor != null)
        {
            var gd = presenter.getGameData();
            if (gd.firstLevelComplete && !(gd.mainMenuTutorialComplete))
            {
                tutorialRun = true;
                mainmenututor.StartTutorial();
            }
        }
        else
        {
            Debug.LogError("no tutor on mainMenuScene", true);
        }
    }

    public bool tutorialRun;
    /// <summary>
    /// Static, so these flags survive scene reloads within one run, and each event is reported at
    /// most once per process.
    /// </summary>
    static bool fstLaunchFlagShown;
    static bool playButFlagShown;

    static UnityAction apf;
    /// <summary>
    /// Reports only while the session counter is below 2.
    /// </summary>
    void ReportFstLaunch()
    {
        if (!fstLaunchFlagShown)
        {
            fstLaunchFlagShown = true;

            if (MainProcessLogic.instance.userGameSession < 2)
            {
                AppMetrica.FstSessionLogedEvent("First Session [step 2] Игра запущена");
            }
        }
    }

    /// <summary>
    /// Same once-per-process rule and session limit as ReportFstLaunch, for the first press of
    /// play.
    /// </summary>
    void ReportFstTimePlayButton()
    {
        if (!playButFlagShown)
        {
            playButFlagShown = true;

            if (MainProcessLogic.instance.userGameSession < 2)
            {
                AppMetrica.FstSessionLogedEvent("First Session [step 3] Нажата кнопка плей");
            }
        }
    }

    public void ToPlayMenu()
    {
        playButtonPressed();
    }

    /// <summary>
    /// The blank screen is moved to the front only when it is being shown.
    /// </summary>
    public void BlankScreen(bool _state)
    {
        if(_state)
            container.blankScreen.transform.SetAsLastSibling();

        container.blankScreen.SetActive(_state);
    }

    public GameObject energyBuyButton;
    public GameObject debugButton;

}
