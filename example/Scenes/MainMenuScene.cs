/*
 * Builds the main menu scene in code. Build makes the persistent root, which here also carries
 * OpenMainMenuMap, then the service canvas, a camera and a canvas for messages, and leaves the
 * menu itself to BuildMenu. BuildMenu puts MainMenuView, MarketView, RealtimeTimer and
 * MainMenuSounds on one MainMenu object, links them to each other and hangs every panel, button
 * and label from their fields. Card turns each pipe-separated weaponCards row into a WeaponObject.
 * Set fills fields that carry a numbered suffix through reflection. The menu tutorial's container
 * is filled last because it draws on objects made earlier in BuildMenu.
 */
using System.Collections.Generic;
using MainMenu;
using MaterialUI;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The scene MainMenu as the Unity editor holds it: the persistent root and service canvas, the
/// menu canvas with MainMenuView, its panels, the market with its nine weapon cards, the modal
/// windows, the debug panel and the menu tutorial. Buttons are wired as in the inspector.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// The market cards in the order of MarketView.getGameDataWeapons: name, display name, category,
    /// unlock level, force, damage, accuracy, distance, buy type, soft cost, hard cost, ammo cost,
    /// ammo bought at once, ammo maximum, infinite ammo.
    /// </summary>
    static readonly string[] weaponCards =
    {
        "gun|Pistol|secondary|1|30|20|60|40|soft|0|0|50|30|300|1",
        "silencer|Silencer|secondary|1|35|25|70|45|soft|1500|0|60|24|240|0",
        "uzi|UZI|secondary|1|25|15|40|30|soft|800|0|80|60|600|0",
        "tes9|TES9|secondary|1|30|18|45|30|soft|500|0|70|40|400|0",
        "m16|M16|main|2|50|35|70|70|soft|2500|0|100|60|600|0",
        "ak47|AK47|main|3|60|40|60|65|soft|4000|0|120|60|600|0",
        "rifle|Sniper rifle|special|4|80|90|95|100|hard|0|20|150|10|100|0",
        "shotgun|Shotgun|main|3|90|70|30|20|soft|3500|0|100|16|160|0",
        "rocketlauncher|Rocket launcher|special|5|100|100|50|80|hard|0|50|300|3|30|0",
    };

    /// <summary>
    /// Looks up MainMenuPresenter on the view's object each time it is called. The Campaign1 button
    /// calls it inside its lambda, so the lookup happens on the click rather than while the scene
    /// is built.
    /// </summary>
    static MainMenuPresenter Presenter(MainMenuView _view)
    {
        return _view.GetComponent<MainMenuPresenter>();
    }

    public static void Build()
    {
        GameObject root = Obj("MainProcessLogic");
        root.AddComponent<MainProcessLogic>();
        root.AddComponent<InAppManager>();
        root.AddComponent<Monetization>();
        root.AddComponent<OpenMainMenuMap>();
        BuildServiceCanvas();

        // Unity's Camera.main looks for the MainCamera tag.
        Camera camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";

        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        // Messages go on this separate Canvas, not on the MainMenu canvas that BuildMenu makes.
        Messages(canvas);

        BuildMenu();
    }

    /// <summary>
    /// The persistent canvas: the loading screen and the network error window.
    /// </summary>
    static void BuildServiceCanvas()
    {
        ServiceCanvas service = Add<ServiceCanvas>("ServiceCanvas");
        // The loading screen starts inactive under the service canvas, and the container holds it.
        service.container = new ServiceCanvas.Container { loadingScreen = UI("LoadingScreen", service.transform, false).AddComponent<LoadingScreen>() };
        NetworkErrorModalWindow network = UI("NetworkErrorWindow", service.transform).AddComponent<NetworkErrorModalWindow>();
        network.modalPanelBackground = UI("NetworkErrorBackground", network.transform, false);
        // Animated builds the panel, inactive here; the window's background also starts hidden.
        network.modalPanelObject = Animated("NetworkErrorPanel", network.transform, false);
        // Loc gives back the Text it localises, so the title field gets the label set to the key
        // no_connection.
        network.title = Loc(Label("NetworkErrorTitle", network.modalPanelObject.transform), "no_connection");
        Button ok = Btn("NetworkErrorButton1", network.modalPanelObject.transform);
        Loc(ok.GetComponentInChildren<Text>(true), "ok");
        // The OK button is the window's only button; Btn is given no action here, so any click
        // handling is left to NetworkErrorModalWindow.
        network.buttons = new[] { ok };
    }

    static void BuildMenu()
    {
        GameObject menu = Obj("MainMenu");
        Transform m = menu.transform;
        menu.AddComponent<Canvas>();
        menu.AddComponent<PromoSDK>();
        MainMenuView view = menu.AddComponent<MainMenuView>();
        MarketView market = menu.AddComponent<MarketView>();
        RealtimeTimer timer = menu.AddComponent<RealtimeTimer>();
        MainMenuSounds sounds = menu.AddComponent<MainMenuSounds>();
        // GetFields returns the public fields, and each one gets a clip named after that field. A
        // new clip field on MainMenuSounds is filled with no change here, but each public field
        // must accept an AudioClip or SetValue throws.
        foreach (var field in typeof(MainMenuSounds).GetFields())
            field.SetValue(sounds, AudioClip.Create(field.Name));
        view.sounds = sounds;
        view.marketView = market;
        view.energyTimer = timer;
        // The timer and the market point at each other, and the view points at both; all three
        // share this one GameObject.
        timer.marketView = market;
        market.realtimeTimer = timer;
        market.weaponUnlockables = new WeaponUnlockables();
        // objects stays empty, while the cards go into weaponObjects once the weapon panel is
        // built.
        market.objects = new WeaponObject[0];
        market.enoughMoneyColor = Color.white;
        market.notEnoughMoneyColor = Color.red;
        market.softIcon = Sprite.Create("SoftIcon");
        market.hardIcon = Sprite.Create("HardIcon");
        // The loading screen prefab is made through PlayerLoop.CreateAsset, not as a child of the
        // menu.
        view.loadingResourcesContainer = new MainMenuView.LoadingResourcesContainer { loadingScreenPrefab = PlayerLoop.CreateAsset("LoadingScreen").AddComponent<LoadingScreen>() };
        var container = new MainMenuView.Container();
        view.container = container;
        view.soundSource = Add<AudioSource>("SoundSource", m);
        view.musicAudio = Add<AudioSource>("Music", m);
        view.background = UI("Background", m).AddComponent<Image>();
        view.background2 = Animated("Background2", m).AddComponent<Image>();
        view.backgroundBlur = Animated("BackgroundBlur", m, false);
        view.characterModel = UI("CharacterModel", m);
        view.freeScreen = UI("FreeScreen", m, false);
        view.loading = UI("Loading", m, false);
        view.energyIcon = Sprite.Create("EnergyIcon");
        view.lootBoxesEnabledColor = Color.white;
        view.lootBoxesDisabledColor = new Color(0.5f, 0.5f, 0.5f);
        // The wait panel starts active and the blank screen inactive; the false flag leaves an
        // object inactive.
        container.waitPanel = UI("WaitPanel", m);
        container.blankScreen = UI("BlankScreen", m, false);

        // Top bar: back, market, money, energy, XP, debug.
        GameObject top = Animated("TopBar", m);
        Transform t = top.transform;
        view.topBar = top;
        Button back = Btn("BackButton", t, view.backButtonPressed);
        view.backButton = back.gameObject;
        view.marketButton = Btn("MarketButton", t, view.marketButtonPressed);
        view.marketButtonNewWeaponLabel = UI("MarketButtonNewLabel", t, false);
        market.softMoneyLabel = Label("SoftMoneyLabel", t);
        market.hardMoneyLabel = Label("HardMoneyLabel", t);
        Btn("SoftCurrencyButton", t, () => view.currencyButtonPressed("soft"));
        Btn("HardCurrencyButton", t, () => view.currencyButtonPressed("hard"));
        Btn("EnergyButton", t, view.energyButtonPressed);
        // The energy slider runs from 0 to 5 and has no callback; the view only sets it.
        view.energySlider = Slide("EnergySlider", t, 0, 5, null, true);
        view.sliderValueLabel = Label("EnergyLabel", t);
        view.energyTimerLabel = Label("EnergyTimerLabel", t);
        view.xpSlider = Slide("XpSlider", t, 0, 1);
        view.xpLevelLabel = Label("XpLevelLabel", t);

        // Main screen: the mode scroller (free mode, play, more), settings, loot boxes. The bottom
        // panel that hideScrollViews hides stays hidden for the session, so it holds no buttons.
        GameObject main = UI("MainScreen", m);
        container.mainScreen = main;
        container.downButtonsMainMenuPanel = UI("DownButtons", main.transform);
        // HorizontalScrollSnap pages through the children of content, so the three mode buttons
        // must be created under it.
        HorizontalScrollSnap snap = UI("ModeScroll", main.transform).AddComponent<HorizontalScrollSnap>();
        snap.content = UI("ModeContent", snap.transform).transform;
        Button free = Btn("FreeModeButton", snap.content, view.freeModeButtonPressed);
        Button play = Btn("PlayButton", snap.content, view.playButtonPressed);
        Loc(play.GetComponentInChildren<Text>(true), "play");
        MainMenuScrollViewController scroll = snap.gameObject.AddComponent<MainMenuScrollViewController>();
        scroll.view = snap;
        // The order of this array follows the order of the children: free, play, then MoreButton,
        // which is created inline here as the third child.
        scroll.buttons = new[] { free.gameObject, play.gameObject, Btn("MoreButton", snap.content, view.moreButtonPressed).gameObject };
        // Buttons are scaled between 0.8 and 1; both pivot bounds are 0.5, so the pivot does not
        // change.
        scroll.minScale = 0.8f;
        scroll.maxScale = 1f;
        scroll.minPivot = 0.5f;
        scroll.maxPivot = 0.5f;
        scroll.transitionSpeed = 5f;
        Btn("SettingsButton", main.transform, view.settingsButtonPressed);
        view.lootBoxOpenButton = Btn("LootBoxOpenButton", main.transform, view.openLootBoxPressed);
        view.lootBoxesCountLabel = Label("LootBoxesCount", main.transform, "0");
        view.newLootBoxesSprite = UI("NewLootBoxes", main.transform);
        view.lootBoxesSprite = UI("LootBoxesSprite", main.transform).AddComponent<Image>();

        // Campaign, level selection, briefing.
        container.campaignSelectionPanel = UI("CampaignSelection", m, false);
        // Only one campaign button is built, and it always asks for campaign 1.
        Btn("Campaign1", container.campaignSelectionPanel.transform, () => Presenter(view).ShowLevelSelectionPanel(1));
        LevelSelectionPanelRoot levels = UI("LevelSelection", m, false).AddComponent<LevelSelectionPanelRoot>();
        // The three level cards get no listeners here; LevelSelectionPanelRoot only receives them
        // as an array.
        levels.cards = new[] { Btn("Level1", levels.transform), Btn("Level2", levels.transform), Btn("Level3", levels.transform) };
        levels.secondCardHighlight = UI("Level2Highlight", levels.transform, false);
        view.levelSelectionView = levels.gameObject.AddComponent<LevelSelectionView>();
        container.levelSelectionPanel = levels.gameObject;
        BriefingScreenPanelRoot briefing = Animated("Briefing", m, false).AddComponent<BriefingScreenPanelRoot>();
        briefing.missionLabel = Label("MissionLabel", briefing.transform);
        // startMission is kept for the tutorial, which points its arrow at this button.
        Button startMission = Btn("StartMission", briefing.transform, briefing.StartMission);
        view.briefingView = briefing.gameObject.AddComponent<BriefingManager>();
        view.briefingView.secondarySlotLabel = Label("SecondarySlot", briefing.transform, "Pistol");
        view.briefingScreen = briefing.gameObject;
        container.briefingScreen = briefing.gameObject;

        // Market: categories, weapon cards, details.
        GameObject marketScreen = UI("MarketScreen", m, false);
        marketScreen.AddComponent<MarketScreenPanelRoot>();
        container.marketScreen = marketScreen;
        Transform ms = marketScreen.transform;
        var categories = new Dictionary<string, Button>();
        // Each category gives a button named from the key with its first letter raised, so main
        // becomes MainCategory. The foreach variable is new on each pass, so each lambda sends its
        // own category. The dictionary keeps the lowercase keys for the tutorial container.
        foreach (string category in new[] { "main", "secondary", "special" })
        {
            string name = char.ToUpper(category[0]) + category.Substring(1);
            categories[category] = Btn(name + "Category", ms, () => view.weaponWheelScreenPressed(category));
        }
        market.mainAvailableLabel = Label("MainAvailableLabel", ms);
        market.secondaryAvailableLabel = Label("SecondaryAvailableLabel", ms);
        market.specialAvailableLabel = Label("SpecialAvailableLabel", ms);
        view.newWeaponLabelMain = UI("MainNewLabel", ms, false);
        view.newWeaponLabelSecondary = UI("SecondaryNewLabel", ms, false);
        view.newWeaponLabelSpecial = UI("SpecialNewLabel", ms, false);

        GameObject weapons = UI("WeaponsPanel", m, false);
        weapons.AddComponent<WeaponsPanelRoot>();
        container.weaponsPanel = weapons;
        // categoryLabel is handed to market.container once the details screen exists.
        Text categoryLabel = Label("CategoryLabel", weapons.transform);
        GameObject scroller = UI("WeaponScroller", weapons.transform);
        market.scrollRect = scroller.AddComponent<ScrollRect>();
        market.detailsButton = Btn("DetailsButton", weapons.transform, market.showDetailsButtonPressed).gameObject;
        var cards = new List<WeaponObject>();
        // Cards are added in the order of weaponCards, and the tutorial takes cards by index:
        // cards[2] is uzi and cards[3] is tes9. Moving rows changes which buttons it points at.
        foreach (string row in weaponCards)
            cards.Add(Card(row.Split('|'), scroller.transform, market));
        market.weaponObjects = cards.ToArray();

        WeaponDetailsPanelRoot details = UI("DetailsScreen", m, false).AddComponent<WeaponDetailsPanelRoot>();
        Transform d = details.transform;
        // This one ammo button is shared by the details container, market.container and
        // ammoButtonwhere.
        Button buyAmmo = Btn("BuyAmmoButton", d, market.buyAmmoClicked);
        details.container = new WeaponDetailsPanelRoot.Container
        {
            BuyAmmoButton = buyAmmo,
            ammoCountText = Label("AmmoLabel", d).gameObject,
            infiniteAmmoIcon = UI("InfiniteAmmoIcon", d, false),
            willBeAvailableOnLevelText = Label("UnlockLevelLabel", d),
            blockPanel = UI("BlockPanel", d, false),
            checkMark = UI("CheckMark", d, false),
            ammoImage = UI("AmmoImage", d),
        };
        market.container = new MarketView.Container { categoryLabel = categoryLabel, detailsScreen = details.gameObject, buyAmmoButton = buyAmmo.gameObject };
        market.ammoButtonwhere = buyAmmo.gameObject;
        market.weaponBuyButtonSoft = Btn("BuySoftButton", d, market.buyButtonSoftClicked).gameObject;
        market.weaponBuyButtonHard = Btn("BuyHardButton", d, market.buyButtonHardClicked).gameObject;
        market.tryButton = Btn("TryButton", d, market.testModePressed).gameObject;
        market.boughtButton = UI("BoughtButton", d, false);
        market.ammoSprite = UI("AmmoSprite", d, false);
        market.weaponName = Label("WeaponName", d);
        market.weaponDetailsImage = UI("WeaponImage", d).AddComponent<Image>();
        market.buySoftCostLabel = Label("BuySoftCost", d);
        market.buyHardCostLabel = Label("BuyHardCost", d);
        market.detailAmmoCostLabel = Label("AmmoCost", d);
        // ammoLabel is the same Text object as the details container's ammoCountText, not a second
        // label.
        market.ammoLabel = details.container.ammoCountText.GetComponent<Text>();
        market.forceLabel = Label("ForceLabel", d);
        market.damageLabel = Label("DamageLabel", d);
        market.accuracyLabel = Label("AccuracyLabel", d);
        market.distanceLabel = Label("DistanceLabel", d);
        // The four stat sliders span 0 to 100, which holds every force, damage, accuracy and
        // distance value in weaponCards (the lowest is 15, the highest 100).
        market.forceSlider = Slide("ForceSlider", d, 0, 100);
        market.damageSlider = Slide("DamageSlider", d, 0, 100);
        market.accuracySlider = Slide("AccuracySlider", d, 0, 100);
        market.distanceSlider = Slide("DistanceSlider", d, 0, 100);
        market.weaponTrialTimer = UI("TrialTimer", d, false);
        // The demo timer label belongs to the view but sits inside the market's trial timer, so it
        // is hidden with it.
        view.weaponDemoTimerLabel = Label("WeaponDemoTimerLabel", market.weaponTrialTimer.transform);

        // Settings.
        GameObject settings = Animated("SettingsScreen", m, false);
        Transform s = settings.transform;
        view.settingsScreen = settings;
        Loc(Label("SettingsTitle", s), "settings");
        view.volumeSlider = Slide("VolumeSlider", s, 0, 1, view.volumeChanged);
        // The sound, music, quality, resolution and difficulty sliders pass the same true flag as
        // the energy slider; quality, resolution and difficulty span 0 to 2.
        view.soundToggle = Slide("SoundToggle", s, 0, 1, view.toggleSoundState, true);
        view.musicToggle = Slide("MusicToggle", s, 0, 1, view.toggleMusicState, true);
        view.qualitySlider = Slide("QualitySlider", s, 0, 2, view.setQualityLevel, true);
        view.resolutionSlider = Slide("ResolutionSlider", s, 0, 2, view.changeResolutionPressed, true);
        view.difficultySlider = Slide("DifficultySlider", s, 0, 2, view.setDifficultyPressed, true);
        view.difficultyLabel = Label("DifficultyLabel", s);
        view.sensitivitySlider = Slide("SensitivitySlider", s, 0, 1, view.setSensitivityPressed);
        // The shadows callback ignores the slider value and only tells the view that it changed.
        view.shadowsToggle = Slide("ShadowsToggle", s, 0, 1, _ => view.setShadowsPressed(), true);
        view.languageToggleGroup = UI("LanguageGroup", s).AddComponent<ToggleGroup>();
        // Each language toggle ignores its bool and sends a fixed code. Giving both toggles the
        // same ToggleGroup lets Unity keep at most one of them on.
        view.russianToggle = Tgl("LanguageRU", view.languageToggleGroup.transform, _ => view.languageChanged("RU"));
        view.englishToggle = Tgl("LanguageEN", view.languageToggleGroup.transform, _ => view.languageChanged("EN"));
        view.russianToggle.group = view.languageToggleGroup;
        view.englishToggle.group = view.languageToggleGroup;
        view.autoAimToggle = Tgl("AutoAimToggle", s, _ => view.autoAimPressed(), true);
        view.resetToDefaultsButton = Btn("RestoreDefaultsButton", s, view.restoreDefaultSettingsPressed).gameObject;
        // The MaterialButton component goes on the same object as the Button, and the view keeps
        // the MaterialButton.
        view.adRemoveButton = Btn("AdRemoveButton", s, view.adRemovePressed).gameObject.AddComponent<MaterialButton>();
        view.languagePopup = Animated("LanguagePopup", s, false);

        // Energy and currency.
        container.energyPanel = UI("EnergyPanel", m, false);
        view.energyBuyButton = Btn("EnergyBuyButton", container.energyPanel.transform, view.energyBuyPressed).gameObject;
        view.energyBuyButton.AddComponent<MaterialButton>();
        Btn("RewardEnergyButton", container.energyPanel.transform, view.RewardEnergyButtonPressed);
        view.currencyScreen = UI("CurrencyScreen", m, false);
        view.currencyScreenContent = (RectTransform)UI("CurrencyContent", view.currencyScreen.transform).transform;
        Transform c = view.currencyScreenContent;
        // The free option always passes 0, and the paid buttons pass 1 to 3.
        Btn("CurrencyFree", c, () => view.currencyBuyPressed(0));
        var icons = new List<Image>();
        // The loop runs i from 1 to 4. Buy buttons and their sprites exist only for 1 to 3, while
        // the receive label, image and icon exist for all four. The field names are put together
        // as text, so the view must have public fields inappBuyLabel1..3,
        // currencyRecieveLabel1..4, currencyImage1..4, currencySpriteSoft1..3 and
        // currencySpriteHard1..3.
        for (int i = 1; i <= 4; i++)
        {
            // A copy of i is taken on each pass because the for variable is shared by all passes;
            // a lambda using i itself would see 5 once the loop ends.
            int index = i;
            if (i < 4)
                Set(view, "inappBuyLabel" + i, Btn("CurrencyBuy" + i, c, () => view.currencyBuyPressed(index)).GetComponentInChildren<Text>(true));
            Set(view, "currencyRecieveLabel" + i, Label("CurrencyReceive" + i, c));
            Set(view, "currencyImage" + i, UI("CurrencyImage" + i, c).AddComponent<Image>());
            icons.Add(UI("CurrencyIcon" + i, c).AddComponent<Image>());
            if (i < 4)
            {
                Set(view, "currencySpriteSoft" + i, Sprite.Create("Soft" + i));
                Set(view, "currencySpriteHard" + i, Sprite.Create("Hard" + i));
            }
        }
        // There are four type icons, one per receive row, including the fourth, which has no buy
        // button.
        view.currencyTypeIcons = icons.ToArray();
        view.currencyTypeIconSoft = Sprite.Create("SoftIcon");
        view.currencyTypeIconHard = Sprite.Create("HardIcon");

        // Level up, loot boxes, offers.
        container.newLevelPanel = UI("NewLevelPanel", m, false).AddComponent<NewLevelPanel>();
        container.newLevelPanel.levelLabel = Label("NewLevelLabel", container.newLevelPanel.transform);
        Btn("NewLevelClose", container.newLevelPanel.transform, container.newLevelPanel.Close);
        container.takeBoxPanel = UI("TakeBoxPanel", m, false).AddComponent<TakeBoxPanel>();
        container.newItemsPanel = UI("NewItemsPanel", m, false).AddComponent<NewItemsPanel>();
        LootBoxController lootBox = UI("LootBoxScreen", m, false).AddComponent<LootBoxController>();
        view.lootBoxScreen = lootBox.gameObject;
        // The loot box screen shows exactly three reward labels.
        lootBox.rewardLabels = new[] { Label("LootReward1", lootBox.transform), Label("LootReward2", lootBox.transform), Label("LootReward3", lootBox.transform) };
        Btn("LootBoxCollect", lootBox.transform, lootBox.collect);
        Btn("LootBoxClose", lootBox.transform, view.closeLootBoxPressed);
        OffersPanels offers = UI("Offers", m).AddComponent<OffersPanels>();
        GameObject goldenGun = UI("GoldenGunOffer", offers.transform, false);
        offers.container = new OffersPanels.Container { goldenGunOffer = goldenGun };
        // The lambda hides the golden gun offer itself, as the panel that holds the close button.
        Btn("GoldenGunOfferClose", goldenGun.transform, () => offers.Hide(goldenGun));

        // Modal windows.
        MainMenuModalWindow buy = Modal<MainMenuModalWindow>("Buy", m, "Купить?");
        // Each modal is made by SceneKit's Modal under the menu; the trial window goes to the
        // market, not to the view.
        view.energyModalWindow = Modal<EnergyErrorWindow>("EnergyError", m);
        view.inAppAdRemovedWindow = Modal<InAppAdRemoved>("AdRemoved", m);
        market.weaponTrialModelWindow = Modal<WeaponTrialModalWindow>("Trial", m);

        // Debug panel, hidden until the debug button.
        MainMenuDebug debug = menu.AddComponent<MainMenuDebug>();
        GameObject panel = UI("DebugPanel", m);
        Transform p = panel.transform;
        // The debug panel is the only object that the debug toggle switches.
        debug.debugObjects = new[] { panel };
        // The debug button sits on the top bar, not inside the panel it toggles.
        Button debugButton = Btn("DebugButton", t, debug.toggleDebug);
        debug.debugButonTransform = debugButton.transform;
        view.debugButton = debugButton.gameObject;
        Btn("AddSoftDebug", p, view.addSoftMoneyDebug);
        Btn("AddHardDebug", p, view.addHardMoneyDebug);
        // Each press adds 500 XP; the energy button below adds 1 energy.
        Btn("AddXpDebug", p, () => view.addXpDebug(500));
        Btn("ResetXpDebug", p, view.resetXp);
        Btn("AddLootBoxDebug", p, view.addLootBox);
        Btn("RemoveLootBoxDebug", p, view.removeLootBox);
        Btn("AddEnergyDebug", p, () => view.addEnergy(1));
        Btn("RemoveEnergyDebug", p, view.removeEnergy);
        Btn("ResetDataDebug", p, view.resetGameDataDebug);
        view.debugXPLabel = Label("XpDebugLabel", p);
        LevelsDebug levelsDebug = panel.AddComponent<LevelsDebug>();
        // The levels debug toggle passes its value straight to LevelsDebug.setDebug.
        Tgl("LevelsDebugToggle", p, levelsDebug.setDebug);

        // The menu tutorial after the first level.
        MainMenuTutorial tutorial = UI("Tutorial", m).AddComponent<MainMenuTutorial>();
        MenuTutorialView tutorialView = tutorial.gameObject.AddComponent<MenuTutorialView>();
        tutorialView.tutorial = tutorial;
        view.tutorial = tutorialView;
        container.mainmenuTutorial = tutorial;
        // The yes and no buttons are button1 and button2 of the Buy modal, so the tutorial can
        // guide the player through a purchase.
        tutorial.container = new MainMenuTutorial.Container
        {
            levelSelectionPanelRoot = levels,
            marketArrow = UI("MarketArrow", tutorial.transform, false),
            toGameButtonFromBriefing = startMission,
            mainWeapCategory = categories["main"],
            secondWeapCategory = categories["secondary"],
            specialWeapCategory = categories["special"],
            marketButton = view.marketButton,
            TES9 = cards[3].buyButton.GetComponent<Button>(),
            UZI = cards[2].buyButton.GetComponent<Button>(),
            backButton = back,
            weaponScroller = scroller,
            backButtonArrow = UI("BackArrow", tutorial.transform, false),
            beginMissionArrow = UI("BeginMissionArrow", tutorial.transform, false),
            marketPanel = marketScreen,
            secondCategoryArrow = UI("SecondCategoryArrow", tutorial.transform, false),
            yesButton = buy.button1,
            noButton = buy.button2,
        };
    }

    /// <summary>
    /// A weapon card Card_NAME: a click selects it and opens its details; Card_NAME_Buy buys it (its label is the cost),
    /// with Card_NAME_Ammo, Card_NAME_New, Card_NAME_Lock and Card_NAME_Frame.
    /// </summary>
    static WeaponObject Card(string[] _row, Transform _parent, MarketView _market)
    {
        // Reads a row by position: 0 name, 1 display name, 2 category, 3 unlock level, 4 to 7 the
        // stats, 8 buy type, 9 and 10 the costs, 11 to 13 ammo cost, amount and maximum, 14
        // infinite ammo. For the uzi row this makes Card_uzi, secondary, cost 800 soft, 60 rounds
        // per purchase up to 600. Enum.Parse needs the category text to match a weaponCategory
        // name exactly, and int.Parse throws on a field that is not a number.
        string name = "Card_" + _row[0];
        WeaponObject card = UI(name, _parent).AddComponent<WeaponObject>();
        card.gameObject.AddComponent<Image>();
        Button select = card.gameObject.AddComponent<Button>();
        // Listeners run in the order they were added, so the card is selected before its details
        // are shown.
        select.onClick.AddPersistentListener(() => _market.weaponSelected(card));
        select.onClick.AddPersistentListener(_market.showDetailsButtonPressed);
        card.weaponName = _row[0];
        card.weaponDisplayName = _row[1];
        card.marketCategory = System.Enum.Parse<WeaponObject.weaponCategory>(_row[2]);
        card.levelToUnlock = int.Parse(_row[3]);
        card.force = int.Parse(_row[4]);
        card.damage = int.Parse(_row[5]);
        card.accuracy = int.Parse(_row[6]);
        card.distance = int.Parse(_row[7]);
        card.weaponBuyTypeString = _row[8];
        card.weaponCostSoft = int.Parse(_row[9]);
        card.weaponCostHard = int.Parse(_row[10]);
        card.ammoCostAmount = int.Parse(_row[11]);
        card.ammoIncreaseAmount = int.Parse(_row[12]);
        card.ammoMaxAmount = int.Parse(_row[13]);
        // Only a last field of 1 means infinite ammo, and such a weapon cannot buy ammo: in the
        // data only gun has it.
        card.isInfiniteAmmo = _row[14] == "1";
        card.canToBuyAmmo = !card.isInfiniteAmmo;
        // The text under the buy button becomes buyCost, which shows the price.
        Button buy = Btn(name + "_Buy", card.transform, () => _market.buyButtonClicked(card));
        card.buyButton = buy.gameObject;
        card.buyCost = buy.GetComponentInChildren<Text>(true);
        card.buyType = UI(name + "_BuyType", card.transform).AddComponent<Image>();
        card.ammoCountLabel = Label(name + "_Ammo", card.transform);
        card.newWeaponLabel = UI(name + "_New", card.transform, false);
        card.lockPanel = UI(name + "_Lock", card.transform, false);
        card.selectionFrame = UI(name + "_Frame", card.transform, false);
        card.normalBuyButtonTexture = Sprite.Create("BuyButton");
        card.boughtBuyButtonTexture = Sprite.Create("BoughtButton");
        // The detail sprite is named after the weapon's name, such as uzi.
        card.detailTexture = Sprite.Create(_row[0]);
        return card;
    }

    /// <summary>
    /// Sets a public instance field by its name. A misspelt or non-public name makes GetField
    /// return null, so the call throws; a value of the wrong type makes SetValue throw.
    /// </summary>
    static void Set(object _target, string _field, object _value)
    {
        _target.GetType().GetField(_field).SetValue(_target, _value);
    }
}
