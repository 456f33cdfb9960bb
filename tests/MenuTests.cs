/*
 * Plays the main menu's jobs from a fresh start the way a player does. Clicks, slider values, key
 * presses and swipes go through Run, and each test checks labels, panels and the saved game data.
 * StartMenu or StartWith begin from default or prepared save data. Host.Start restarts on the same
 * folder, so tests can check what survives a restart. Figures carry across tests: 1000 soft to
 * start, uzi for 800, 60 rounds for 80.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static World;

/// <summary>
/// The main menu's jobs (jobs.md M1 to M18), run from the start as a player runs them.
/// </summary>
public class MenuTests
{
    [Fact]
    public void M1_FirstStartShowsAndSavesDefaults()
    {
        string dir = World.StartMenu();
        // The first second loads the defaults and writes them: 1000 soft, 10 hard, energy 5 of 5,
        // level 1 with 0 of 1000 XP and no loot boxes to open.
        Run("wait 1");

        Assert.Equal("1000", Text("SoftMoneyLabel"));
        Assert.Equal("10", Text("HardMoneyLabel"));
        Assert.Equal("5/5", Text("EnergyLabel"));
        Assert.Equal("1", Text("XpLevelLabel"));
        Assert.Equal("0 / 1000", Text("XpDebugLabel"));
        Assert.False(Active("LootBoxesCount"));
        Assert.False(Interactable("LootBoxOpenButton"));
        Assert.True(Active("MainScreen"));
        // The save is FileName.dat in the test folder, marked created, first session, gun owned.
        Assert.True(File.Exists(Path.Combine(dir, "FileName.dat")));
        GameData saved = Saved();
        Assert.True(saved.created);
        Assert.Equal(1, saved.userGameSession);
        Assert.True(saved.weapons["gun"].isBought);
    }

    [Fact]
    public void M2_SaveIsReadBackAndDamagedOrOldSavesGiveDefaults()
    {
        string dir = World.StartMenu();
        // AddSoftDebug adds 10000 to 1000; the restart reads 11000 back and counts a second
        // session.
        Run("wait 1", "click DebugButton", "click AddSoftDebug");
        Host.Start(dir);
        Assert.Equal("11000", Text("SoftMoneyLabel"));
        Assert.Equal(11000, Saved().getSoftMoneyAmount());
        Assert.Equal(2, Saved().userGameSession);

        // A file that cannot be read as a save is replaced by defaults.
        File.WriteAllText(Path.Combine(dir, "FileName.dat"), "not a save");
        Host.Start(dir);
        Assert.Equal("1000", Text("SoftMoneyLabel"));
        Assert.True(Saved().created);

        // A save with a version above CURRENT_VERSION is dropped too: the changed money is ignored
        // and 1000 shows.
        GameData old = Saved();
        old.version = GameData.CURRENT_VERSION + 1;
        old.changeSoftMoneyValue(-5000);
        new Service.GameDataFileWork().SaveGameData(old);
        Host.Start(dir);
        Assert.Equal("1000", Text("SoftMoneyLabel"));
    }

    [Fact]
    public void M3_MarketShowsCategoryAndBuysWeaponAndAmmo()
    {
        World.StartMenu();
        Run("wait 1", "click MarketButton");
        // At level 1 all 4 secondary weapons are available and none of the 3 main ones.
        Assert.Equal("4 / 4", Text("SecondaryAvailableLabel"));
        Assert.Equal("0 / 3", Text("MainAvailableLabel"));
        // The secondary list shows uzi but not m16; silencer cannot be bought, and uzi keeps its
        // New badge until its details are opened.
        Run("click SecondaryCategory");
        Assert.True(Active("Card_uzi"));
        Assert.False(Active("Card_m16"));
        Assert.False(Interactable("Card_silencer_Buy"));
        Assert.True(Active("Card_uzi_New"));

        Run("click Card_uzi");
        Assert.Equal("UZI", Text("WeaponName"));
        Assert.Equal("Урон: 15", Text("DamageLabel"));
        Assert.False(Active("Card_uzi_New"));
        // Buying needs a confirm: 1000 less 800 leaves 200, the card is checked, the secondary-gun
        // sound plays and uzi is saved with 180 rounds.
        Run("click BuySoftButton");
        Assert.True(Active("BuyPanel"));
        Run("click BuyButton1");

        Assert.False(Active("BuyPanel"));
        Assert.Equal("200", Text("SoftMoneyLabel"));
        Assert.True(Active("CheckMark"));
        Assert.Equal("GunBuySecondary", Find<MainMenuView>("MainMenu").soundSource.clip.name);
        Assert.True(Saved().weapons["uzi"].isBought);
        Assert.Equal(180, Saved().weapons["uzi"].ammo);

        // One ammo buy adds 60 rounds for 80: 180 to 240, 200 to 120. Back on the list, the owned
        // uzi's buy button is off.
        Run("click BuyAmmoButton");
        Assert.Equal("240", Text("AmmoLabel"));
        Assert.Equal(120, Saved().getSoftMoneyAmount());
        Run("click BackButton");
        Assert.False(Interactable("Card_uzi_Buy"));
    }

    [Fact]
    public void M4_TrialStartsFromRewardedVideoAndDemoTimerEndsIt()
    {
        World.StartMenu();
        // Trying tes9 through the rewarded video starts a trial with 120 rounds and shows its
        // panel and timer.
        Run("wait 1.5", "click MarketButton", "click SecondaryCategory", "click Card_tes9", "click TryButton");
        Assert.True(Active("TrialPanel"));
        Assert.True(Active("TrialTimer"));
        WeaponObject tes9 = Find<WeaponObject>("Card_tes9");
        Assert.True(tes9.isTrial);
        Assert.Equal(120, tes9.ammo);

        // The demo timer counts real seconds: let six pass between two of its ticks.
        Run("wait 0.6");
        Thread.Sleep(6500);
        // After the trial the card shows its soft price of 400, and the save marks tes9 as tested.
        Run("wait 1");

        Assert.False(tes9.isTrial);
        Assert.Equal("400", Text("BuySoftCost"));
        Assert.True(Saved().weapons["tes9"].wasTested);

        // The end of a later trial leaves the bought tes9's ammo as it is.
        Run("click BuySoftButton", "click BuyButton1", "click BuyAmmoButton", "click BackButton", "click Card_uzi", "click TryButton");
        Assert.Equal(160, Saved().weapons["tes9"].ammo);
        Find<RealtimeTimer>("MainMenu").resetWeaponDemoTimer();
        Assert.Equal(160, Saved().weapons["tes9"].ammo);
    }

    [Fact]
    public void M5_SettingsAreSavedAndLanguageChangesTexts()
    {
        string dir = World.StartMenu();
        // Music off, volume 0.4, difficulty 2, sensitivity 0.8, lowest quality, auto-aim toggled
        // off, English.
        Run("wait 1", "click SettingsButton", "set MusicToggle 0", "set VolumeSlider 0.4", "set DifficultySlider 2",
            "set SensitivitySlider 0.8", "set QualitySlider 0", "click AutoAimToggle", "click LanguageEN");
        Assert.Equal("Settings", Text("SettingsTitle"));
        int native = Saved().initialResolutionWidth;
        // Resolution step 1 is three quarters of the saved native width: 1920 gives 1440.
        Run("set ResolutionSlider 1");
        Assert.Equal(native * 3 / 4, Screen.width);
        Run("set ResolutionSlider 2", "click BackButton");
        Assert.Equal("PLAY", Text("PlayButton"));

        // After a restart each setting is read back, sound stays on and the texts stay English.
        Host.Start(dir);
        Assert.Equal(0, Find<UnityEngine.UI.Slider>("MusicToggle").value);
        Assert.Equal(1, Find<UnityEngine.UI.Slider>("SoundToggle").value);
        Assert.Equal(0.4f, Find<UnityEngine.UI.Slider>("VolumeSlider").value);
        Assert.Equal("Сложная", Text("DifficultyLabel"));
        Assert.Equal(0.8f, Find<UnityEngine.UI.Slider>("SensitivitySlider").value);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.False(Find<UnityEngine.UI.Toggle>("AutoAimToggle").isOn);
        Assert.Equal("PLAY", Text("PlayButton"));

        // Restore defaults turns music on and difficulty back to its default; Russian retranslates
        // the title.
        Run("wait 1", "click SettingsButton", "click RestoreDefaultsButton", "click LanguageRU");
        Assert.Equal(1, Find<UnityEngine.UI.Slider>("MusicToggle").value);
        Assert.Equal("Средняя", Text("DifficultyLabel"));
        Assert.Equal("Настройки", Text("SettingsTitle"));
        Assert.True(Saved().getMusicState());
    }

    [Fact]
    public void M6_EnergyRefillsFromSavedTimeAndIsBoughtOrRewarded()
    {
        double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        // One energy, last checked 1500 s ago: the start adds two, to 3 of 5, with five minutes
        // left on the timer.
        StartWith(data => { data.energy = 1; data.energyTimerLastTimeChecked = now - 1500; });
        Run("wait 1");
        Assert.Equal("3/5", Text("EnergyLabel"));
        Assert.StartsWith("05:00", Text("EnergyTimerLabel"));
        Assert.Equal(3, Saved().energy);

        // One energy costs one hard currency, 10 to 9; a rewarded video fills the last slot.
        Run("click EnergyButton", "click EnergyBuyButton");
        Assert.Equal("4/5", Text("EnergyLabel"));
        Assert.Equal("9", Text("HardMoneyLabel"));
        Run("click EnergyButton", "click RewardEnergyButton");
        Assert.Equal("5/5", Text("EnergyLabel"));
        // At 5 of 5 another reward adds nothing and buying is disabled.
        Run("click RewardEnergyButton", "click EnergyButton");
        Assert.Equal(5, Saved().energy);
        Assert.False(Interactable("EnergyBuyButton"));
    }

    [Fact]
    public void M6_BriefingWithoutEnergyOrNetworkShowsItsWindow()
    {
        // Level one done and menu tutorial complete, so the briefing is reached directly; with 0
        // energy the mission cannot start.
        StartWith(data => { data.levels[GameData.FIRST_LEVEL].completed = true; data.mainMenuTutorialComplete = true; data.energy = 0; });
        Run("wait 1", "click PlayButton", "click Campaign1", "click Level1", "click StartMission");
        Assert.True(Active("EnergyErrorPanel"));
        Assert.Equal("Нет энергии", Text("EnergyErrorQuestion"));
        Run("click EnergyErrorButton1");
        Assert.False(Active("EnergyErrorPanel"));

        // Without network the start shows the network window instead, takes no energy and stays in
        // MainMenu.
        Application.internetReachability = NetworkReachability.NotReachable;
        Run("click StartMission");
        Assert.True(Active("NetworkErrorPanel"));
        Assert.Equal(0, Saved().energy);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M7_CurrencyScreenAndStoreStaysUnpaid()
    {
        World.StartMenu();
        Run("wait 1", "click SoftCurrencyButton");
        Assert.Equal("2.99 $", Text("CurrencyBuy2"));
        Assert.Equal("+ 15000", Text("CurrencyReceive3"));

        // The paid offer goes to the store and fails: the network window stops time until its
        // button and fade end, and no money is added.
        Run("click CurrencyBuy2");
        Assert.True(Active("NetworkErrorPanel"));
        Assert.Equal(0f, Time.timeScale);
        Run("click NetworkErrorButton1", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("NetworkErrorPanel"));
        Assert.Equal("1000", Text("SoftMoneyLabel"));

        // The free offer adds 1000 soft; the hard free offer plus the debug add bring hard
        // currency to 511.
        Run("click CurrencyFree");
        Assert.Equal("2000", Text("SoftMoneyLabel"));
        Run("click BackButton", "click HardCurrencyButton", "click CurrencyFree", "click DebugButton", "click AddHardDebug");
        Assert.Equal("511", Text("HardMoneyLabel"));
        Assert.Equal(511, Saved().getHardMoneyAmount());
    }

    [Fact]
    public void M8_LootBoxOpensAndCollects()
    {
        World.StartMenu();
        // Add, add, remove, add leaves 2 boxes.
        Run("wait 1", "click DebugButton", "click AddLootBoxDebug", "click AddLootBoxDebug", "click RemoveLootBoxDebug", "click AddLootBoxDebug");
        Assert.Equal("2", Text("LootBoxesCount"));
        Run("click DebugButton", "click LootBoxOpenButton");
        Assert.True(Active("LootBoxScreen"));
        Assert.StartsWith("+", Text("LootReward1"));

        GameData before = Saved();
        int soft = 0, hard = 0, xp = 0;
        // Each reward label reads "+amount kind"; amounts are summed per kind to predict what
        // collecting adds.
        foreach (string label in new[] { "LootReward1", "LootReward2", "LootReward3" })
        {
            string[] reward = Text(label).Substring(1).Split(' ');
            int amount = int.Parse(reward[0]);
            soft += reward[1] == "softMoney" ? amount : 0;
            hard += reward[1] == "hardMoney" ? amount : 0;
            xp += reward[1] == "xp" ? amount : 0;
        }
        Run("click LootBoxCollect", "click LootBoxClose");

        GameData after = Saved();
        // One box is used; money grows by the summed rewards, XP equals the XP rewards since it
        // began at 0, and energy stays 5.
        Assert.Equal(1, after.lootBoxesAmount);
        Assert.Equal("1", Text("LootBoxesCount"));
        Assert.Equal(before.getSoftMoneyAmount() + soft, after.getSoftMoneyAmount());
        Assert.Equal(before.getHardMoneyAmount() + hard, after.getHardMoneyAmount());
        Assert.Equal(xp, after.xp.getCurrentXp());
        Assert.Equal(5, after.energy);
        Assert.Equal(after.getSoftMoneyAmount().ToString(), Text("SoftMoneyLabel"));
        Assert.Equal(xp + " / 1000", Text("XpDebugLabel"));
        Assert.False(Active("LootBoxScreen"));
    }

    [Fact]
    public void M9_XpRaisesLevelUnlocksWeaponAndShowsNewLevel()
    {
        string dir = World.StartMenu();
        // One AddXpDebug fills half the bar; the second reaches level 2, which unlocks m16 with a
        // New badge while ak47 stays locked.
        Run("wait 1", "click DebugButton", "click AddXpDebug");
        Assert.Equal(0.5f, Find<UnityEngine.UI.Slider>("XpSlider").value);
        Run("click AddXpDebug", "click MarketButton", "click MainCategory");
        Assert.Equal("2", Text("XpLevelLabel"));
        Assert.False(Active("Card_m16_Lock"));
        Assert.True(Active("Card_m16_New"));
        Assert.True(Active("Card_ak47_Lock"));

        Host.Start(dir);
        // The level-up panel shows on the next start with level 2; the debug reset brings back
        // level 1 and 0 XP.
        Assert.True(Active("NewLevelPanel"));
        Assert.Equal("2", Text("NewLevelLabel"));
        Run("click NewLevelClose", "click DebugButton", "click ResetXpDebug");
        Assert.False(Active("NewLevelPanel"));
        Assert.Equal("1", Text("XpLevelLabel"));
        Assert.Equal(0, Saved().xp.getCurrentXp());
    }

    [Fact]
    public void M10_FirstPlayStartsLevelOneAndLaterBriefingStartsTheMission()
    {
        World.StartMenu();
        RegisterLevels();
        // Before level one is completed, Play loads level_1001 directly and saves 3 achievements.
        Run("wait 1", "click PlayButton", "wait 0.1");
        Assert.Equal("level_1001", SceneManager.GetActiveScene().name);
        Assert.Equal(3, Saved().achievements.Count);

        StartWith(data => { data.levels[GameData.FIRST_LEVEL].completed = true; data.mainMenuTutorialComplete = true; });
        RegisterLevels();
        Run("wait 1", "click PlayButton", "click Campaign1");
        // Level one done opens level 2 and keeps 3 locked.
        Assert.True(Interactable("Level2"));
        Assert.False(Interactable("Level3"));
        Run("click Level2");
        Assert.Equal("1 - 2", Text("MissionLabel"));
        // Starting spends one energy, 5 to 4, and saves the mission and the 1000 bonus before
        // level_1002 loads.
        Run("click StartMission");
        GameData saved = Saved();
        Assert.Equal(4, saved.energy);
        Assert.Equal(2, saved.lastMissionSelected);
        Assert.Equal(1000, saved.bonusLevelComplete);
        Run("wait 0.1");
        Assert.Equal("level_1002", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void M11_MenuTutorialRunsAfterLevelOneAndIsSaved()
    {
        StartWith(data => data.levels[GameData.FIRST_LEVEL].completed = true);
        // Menu tutorial pending: Level1 is locked and Level2 highlighted.
        Run("wait 1", "click PlayButton", "click Campaign1", "wait 2");
        Assert.False(Interactable("Level1"));
        Assert.True(Active("Level2Highlight"));
        // In the market the tutorial locks the main category and has the player buy tes9.
        Run("click Level2", "wait 1", "click MarketButton", "click SecondaryCategory", "wait 2");
        Assert.False(Interactable("MainCategory"));
        Run("click Card_tes9_Buy", "click BuyButton1", "wait 1", "click BackButton", "click BackButton", "wait 0.1");

        // Back at the briefing, StartMission is open; the save holds the finished tutorial with
        // tes9 bought, selected and in the secondary slot.
        Assert.True(Active("StartMission"));
        Assert.True(Interactable("StartMission"));
        GameData saved = Saved();
        Assert.True(saved.mainMenuTutorialComplete);
        Assert.True(saved.weapons["tes9"].isBought);
        Assert.Contains("tes9", saved.selectedWeapons);
        Assert.Equal("TES9", Text("SecondarySlot"));
    }

    [Fact]
    public void M12_GoldenGunOfferOnEverySecondMarketVisit()
    {
        StartWith(data => { data.levels["level_1002"].completed = true; data.levels[GameData.FIRST_LEVEL].completed = true; data.mainMenuTutorialComplete = true; });
        // The offer shows on the first market visit, not the second, and again on the third.
        Run("wait 1", "click MarketButton");
        Assert.True(Active("GoldenGunOffer"));
        Run("click GoldenGunOfferClose", "click BackButton", "click MarketButton");
        Assert.False(Active("GoldenGunOffer"));
        Run("click BackButton", "click MarketButton");
        Assert.True(Active("GoldenGunOffer"));
    }

    [Fact]
    public void M13_BackButtonAndEscapeCloseTheLastPanel()
    {
        World.StartMenu();
        // BackButton and Escape each close the top panel: details, weapons, market; the last press
        // plays the back sound.
        Run("wait 1", "click MarketButton", "click SecondaryCategory", "click Card_gun");
        Run("click BackButton");
        Assert.True(Active("WeaponsPanel"));
        Assert.False(Active("DetailsScreen"));
        Run("key Escape");
        Assert.True(Active("MarketScreen"));
        Run("click BackButton", "click BackButton");
        Assert.True(Active("MainScreen"));
        Assert.Equal("BackButton", Find<MainMenuView>("MainMenu").soundSource.clip.name);
    }

    [Fact]
    public void M14_AdRemovalGoesToTheStoreUnpaid()
    {
        World.StartMenu();
        // The ad-removal purchase fails like other store calls: network window, ads still on,
        // button still usable.
        Run("wait 1", "click SettingsButton", "click AdRemoveButton");
        Assert.True(Active("NetworkErrorPanel"));
        Assert.False(Saved().adDisabled);
        Assert.True(Interactable("AdRemoveButton"));
    }

    [Fact]
    public void M16_DebugPanelLevelsDebugAndModeScroller()
    {
        StartWith(data => { data.levels[GameData.FIRST_LEVEL].completed = true; data.mainMenuTutorialComplete = true; });
        // Play unlocks 1 s after the start; free mode stays locked.
        Assert.False(Interactable("PlayButton"));
        Run("wait 1");
        Assert.True(Interactable("PlayButton"));
        Assert.False(Interactable("FreeModeButton"));
        Assert.False(Active("DebugPanel"));
        Run("click DebugButton");
        Assert.True(Active("DebugPanel"));
        // The levels debug toggle unlocks Level3 on the campaign screen.
        Run("set LevelsDebugToggle true", "click DebugButton", "click PlayButton", "click Campaign1");
        Assert.False(Active("DebugPanel"));
        Assert.True(Interactable("Level3"));
        // LevelsDebug.enabled is static, so it is reset for the tests that follow.
        LevelsDebug.enabled = false;
    }

    [Fact]
    public void M18_SwipesPageTheModeScrollerToFreeModeAndMore()
    {
        World.StartMenu();
        // Two 300-wide right swipes page to free mode, where Play is off and the character model
        // hidden.
        Run("wait 1", "drag ModeScroll 300 0", "drag ModeScroll 300 0", "wait 0.1", "click PlayButton", "click FreeModeButton");
        Assert.True(Active("FreeScreen"));
        Assert.False(Active("CharacterModel"));
        Assert.False(Interactable("PlayButton"));
        // Three swipes back leave the free mode button locked; More logs the promotion page
        // request.
        Run("drag ModeScroll -300 0", "drag ModeScroll -300 0", "drag ModeScroll -300 0", "wait 0.1");
        Assert.False(Interactable("FreeModeButton"));
        Assert.Contains("open promotion page for Menu", Log(() => Run("click MoreButton")));
    }
}
