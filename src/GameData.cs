/*
 * A serializable save record built on IngameMoneyWeaponsData, whose money, grenade, gang and
 * weapons fields resetToDefaults fills together with its own. The settings fields are private and
 * reached through paired get and set methods. XP keeps one raw total and derives the level and
 * in-level progress from it. firstLevelComplete reads the levels dictionary and depends on it
 * holding FIRST_LEVEL, which resetToDefaults guarantees through Defaults.scenesNamesFromIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved game: money, weapons, XP, levels, energy, settings, achievements and tutorial flags.
/// MainMenuInteractor writes it to the save file; resetToDefaults gives the first-launch values.
/// </summary>
[Serializable]
public class GameData : IngameMoneyWeaponsData
{
    public const int CURRENT_VERSION = 1;
    /// <summary>
    /// This must match a scene name in Defaults.scenesNamesFromIndex; otherwise firstLevelComplete
    /// throws KeyNotFoundException.
    /// </summary>
    public const string FIRST_LEVEL = "level_1001";

    /// <summary>
    /// The save state of one weapon, keyed by name in the inherited weapons dictionary. A new
    /// Weapon starts with every flag false and zero ammo and customization.
    /// </summary>
    [Serializable]
    public class Weapon
    {
        public string name;
        public bool isBought;
        public int ammo;
        public bool wasWatched;
        public bool isTrial;
        public bool wasTested;
        public int customization;

        public Weapon(string _name)
        {
            name = _name;
        }
    }

    [Serializable]
    public class Level
    {
        public bool completed;
    }

    /// <summary>
    /// Every level takes XP_PER_LEVEL points: level = xp / XP_PER_LEVEL + 1.
    /// </summary>
    [Serializable]
    public class XP
    {
        public const int XP_PER_LEVEL = 1000;
        /// <summary>
        /// The running total over all levels, not the progress within one. For example, 2500 gives
        /// level 3, 500 current points and a progress of 0.5.
        /// </summary>
        int xp;
        public bool newLevel;

        public int getCurrentLevel() { return xp / XP_PER_LEVEL + 1; }
        public int getCurrentXp() { return xp % XP_PER_LEVEL; }
        public int getCurrentXpReq() { return XP_PER_LEVEL; }
        /// <summary>
        /// The result lies in 0..1 and never reaches 1, because xp % 1000 is always below 1000.
        /// </summary>
        public float getPercentInToLevel() { return (float)getCurrentXp() / XP_PER_LEVEL; }

        /// <summary>
        /// The level is compared before and after the gain, so a jump over one or several
        /// boundaries sets newLevel once, and it stays set until setXp runs. For example, 900 + 250
        /// = 1150 moves level 1 to level 2. A negative value can lower the level without touching
        /// the flag.
        /// </summary>
        public void addXp(int _value)
        {
            int level = getCurrentLevel();
            xp += _value;
            if (getCurrentLevel() > level)
                newLevel = true;
        }

        /// <summary>
        /// This overwrites the total and clears newLevel whether or not the level changes.
        /// </summary>
        public void setXp(int _value)
        {
            xp = _value;
            newLevel = false;
        }
    }

    /// <summary>
    /// One mission goal with its soft and XP rewards, kept in achievements.
    /// </summary>
    [Serializable]
    public class TargetAchievement
    {
        public MainInGameLogic.WhatToDoAchievement what;
        public float targetValue;
        public string description;
        public int softReward;
        public int xpReward;
    }

    public bool created;
    public int userGameSession;
    public int version = CURRENT_VERSION;

    public XP xp = new XP();
    public Dictionary<string, Level> levels = new Dictionary<string, Level>();
    public List<string> selectedWeapons = new List<string>();
    public List<TargetAchievement> achievements = new List<TargetAchievement>();
    public int bonusLevelComplete;

    /// <summary>
    /// BriefingScreenPanelRoot.StartMission refuses to start a level while this is 0.
    /// </summary>
    public int energy;
    public int energyMax;
    public double energyTimerLastTimeChecked;
    public int lootBoxesAmount;
    public bool adDisabled;
    public bool autoAim;

    public bool mainMenuTutorialComplete;
    public bool secondLevelTutorComplete;
    public int medKitTutorCount;
    public int lastCampaignSelected;
    public int lastMissionSelected;
    int levelIndex;

    public int initialResolutionWidth;
    public int initialResolutionHeight;
    float volume;
    bool soundState;
    bool musicState;
    int qualityLevel;
    int resolutionLevel;
    int difficultyLevel;
    float sensitivityLevel;
    bool shadows;
    string language;

    public bool firstLevelComplete
    {
        get { return levels[FIRST_LEVEL].completed; }
    }

    /// <summary>
    /// This assigns new collections instead of clearing the old ones. Any reference held elsewhere
    /// to the previous weapons, levels, selectedWeapons or achievements no longer reflects this
    /// record.
    /// </summary>
    public void resetToDefaults()
    {
        created = true;
        version = CURRENT_VERSION;
        softMoneyAmount = 1000;
        hardMoneyAmount = 10;
        inPackGrenades = 3;
        gangSelected = 0;
        gangAmmount = 0;

        weapons = new Dictionary<string, Weapon>();
        // All ten weapons get an entry, but only the gun starts bought, with 60 ammo, and marked
        // as watched.
        foreach (string name in new[] { "gun", "silencer", "uzi", "tes9", "m16", "ak47", "rifle", "shotgun", "rocketlauncher", "grenade" })
            weapons.Add(name, new Weapon(name));
        weapons["gun"].isBought = true;
        weapons["gun"].ammo = 60;
        weapons["gun"].wasWatched = true;

        xp = new XP();
        levels = new Dictionary<string, Level>();
        // Levels come from the scene table minus MainMenu, so any scene added to Defaults gets a
        // Level on the next reset. The current table yields level_1001 to level_1003.
        foreach (string scene in Defaults.scenesNamesFromIndex.Values)
            if (scene != "MainMenu")
                levels.Add(scene, new Level());
        selectedWeapons = new List<string>();
        achievements = new List<TargetAchievement>();
        bonusLevelComplete = 0;

        energyMax = 5;
        energy = energyMax;
        energyTimerLastTimeChecked = 0d;
        lootBoxesAmount = 0;
        adDisabled = false;
        autoAim = true;
        mainMenuTutorialComplete = false;
        secondLevelTutorComplete = false;
        medKitTutorCount = 0;
        lastCampaignSelected = 1;
        lastMissionSelected = 1;
        levelIndex = 0;

        // This captures the screen size at the moment of the reset.
        initialResolutionWidth = Screen.width;
        initialResolutionHeight = Screen.height;
        language = "RU";
        // This runs last. The option defaults also live in the public restoreDefaultSettings, so
        // they can be restored alone.
        restoreDefaultSettings();
    }

    /// <summary>
    /// This leaves language, autoAim and the captured initial resolution untouched.
    /// </summary>
    public void restoreDefaultSettings()
    {
        volume = 1f;
        soundState = true;
        musicState = true;
        qualityLevel = 2;
        resolutionLevel = 2;
        difficultyLevel = 1;
        sensitivityLevel = 0.5f;
        shadows = true;
    }

    public int getSoftMoneyAmount() { return softMoneyAmount; }
    public int getHardMoneyAmount() { return hardMoneyAmount; }

    /// <summary>
    /// Takes _value away: a price to pay, or a negative amount to add.
    /// </summary>
    public void changeSoftMoneyValue(int _value) { softMoneyAmount -= _value; }
    /// <summary>
    /// This follows the same sign rule as changeSoftMoneyValue: positive spends and negative adds.
    /// No lower bound is applied here.
    /// </summary>
    public void changeHardMoneyValue(int _value) { hardMoneyAmount -= _value; }

    public bool IsWeaponInSlot(string _menuWeaponName) { return selectedWeapons.Contains(_menuWeaponName); }

    public float getVolumeData() { return volume; }
    public void setVolumeData(float _value) { volume = _value; }
    public bool getSoundState() { return soundState; }
    public void setSoundState(bool _value) { soundState = _value; }
    public bool getMusicState() { return musicState; }
    public void setMusicState(bool _value) { musicState = _value; }
    public int getQualityLevel() { return qualityLevel; }
    public void setQualityLevel(int _value) { qualityLevel = _value; }
    public int getResolutionLevel() { return resolutionLevel; }
    public void setResolutionLevel(int _value) { resolutionLevel = _value; }
    public int getDifficultyLevel() { return difficultyLevel; }
    public void setDifficultyLevel(int _value) { difficultyLevel = _value; }
    public float getSensitivityLevel() { return sensitivityLevel; }
    public void setSensitivityLevel(float _value) { sensitivityLevel = _value; }
    /// <summary>
    /// This flips the value instead of taking one, so two calls restore the original state.
    /// </summary>
    public void setShadowsValue() { shadows = !shadows; }
    public string getLanguage() { return language; }
    public void setLanguage(string _value) { language = _value; }
    public int getLevelIndex() { return levelIndex; }
    public void setLevelIndex(int _value) { levelIndex = _value; }

    /// <summary>
    /// This also zeroes bonusLevelComplete, so both start again together.
    /// </summary>
    public void ClearAchievements()
    {
        achievements.Clear();
        bonusLevelComplete = 0;
    }

    public void AddTargetAchievement(MainInGameLogic.WhatToDoAchievement _what, float _targetValue, string _description, int _softReward, int _xpReward)
    {
        achievements.Add(new TargetAchievement { what = _what, targetValue = _targetValue, description = _description, softReward = _softReward, xpReward = _xpReward });
    }

    /// <summary>
    /// This returns the live list, not a copy, so callers that change it change the saved data.
    /// </summary>
    public List<TargetAchievement> getNewAchievements()
    {
        return achievements;
    }
}
