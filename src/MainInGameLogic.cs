using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The logic of a level: its state, the damageable objects, weapon stats, achievements, loot, XP,
/// the player's death and the level's end. Its game data is the persistent root's, re-read from
/// the save file when the level loaded.
/// </summary>
public class MainInGameLogic : MonoBehaviour
{
    public enum GameState
    {
        running,
        paused,
        finished
    }

    public enum WhatToDoAchievement
    {
        none,
        DoKills,
        DoHeadshots,
        ExplodeEnemy,
        KillFromHide,
        KillWithMG,
        KillWithGun,
        KillWithRLAtOneTime,
        KillWithGrenadeAtOneTime,
        PaintGraffity
    }

    public class MainVariables
    {
        public Dictionary<GameObject, I_ThisObjCanGetDamage> destroyableObjects = new Dictionary<GameObject, I_ThisObjCanGetDamage>();
        public Weapon.AbilitiesSet weaponAbilitiesSet;
        public int progressPercent;
    }

    /// <summary>
    /// Current values of the level's achievements, checked against the targets set before the level.
    /// </summary>
    public class Achievements
    {
        readonly Dictionary<WhatToDoAchievement, float> values = new Dictionary<WhatToDoAchievement, float>();
        readonly List<GameData.TargetAchievement> targets;

        public Achievements(List<GameData.TargetAchievement> _targets)
        {
            targets = _targets;
        }

        public float GetcurrentAchievementValue(WhatToDoAchievement _what)
        {
            float value;
            return values.TryGetValue(_what, out value) ? value : 0f;
        }

        public void SetcurrentAchievementValue(WhatToDoAchievement _what, float _value)
        {
            foreach (GameData.TargetAchievement target in targets)
                if (target.what == _what && GetcurrentAchievementValue(_what) < target.targetValue && _value >= target.targetValue)
                    OnScreenMessager.PopupMessage(Localization.value("achievement done") + " " + target.description, Defaults.GreenColor);
            values[_what] = _value;
            Debug.Log("Achievement " + _what + ": " + _value);
        }

        public void AddOneAchievement(WhatToDoAchievement _what)
        {
            SetcurrentAchievementValue(_what, GetcurrentAchievementValue(_what) + 1);
        }

        public bool IsDone(GameData.TargetAchievement _target)
        {
            return GetcurrentAchievementValue(_target.what) >= _target.targetValue;
        }
    }

    /// <summary>
    /// Loot lying in the level; the oldest goes when there is too much.
    /// </summary>
    public class LootManager
    {
        const int MAX_LOOT = 20;
        readonly List<GameObject> items = new List<GameObject>();

        public void AddLootItem(GameObject _item)
        {
            items.RemoveAll(i => i == null);
            items.Add(_item);
            if (items.Count > MAX_LOOT)
            {
                Destroy(items[0]);
                items.RemoveAt(0);
            }
        }
    }

    const int MAX_REVIVE_COUNT = 3;
    const float LEVEL_END_DELAY = 3f;
    const float DEATH_PANEL_DELAY = 1.5f;

    static MainInGameLogic instance;
    public static Impacts impacts = new Impacts();

    public bool Initialized;
    public GameState gameState;
    public MainVariables mainvariables;
    public Achievements mainAchievements;
    public LootManager lootManager = new LootManager();
    public int reviveUsedCount;

    public GameData cachedGameData
    {
        get { return MainProcessLogic.instance.postBox.gameData; }
    }

    public static MainInGameLogic GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        MainProcessLogic.instance.mainIngameLogicInstance = this;
        mainvariables = new MainVariables
        {
            weaponAbilitiesSet = new Weapon.AbilitiesSet(Resources.Load<TextAsset>("weapons").text)
        };
    }

    /// <summary>
    /// Runs after the scene load re-read the saved data, so the targets are this level's.
    /// </summary>
    void Start()
    {
        mainAchievements = new Achievements(cachedGameData.achievements);
        gameState = GameState.running;
        Initialized = true;
    }

    /// <summary>
    /// An NPC's health grows by a quarter for each level after the first.
    /// </summary>
    public float HealthLevelMultiplier(float _health)
    {
        int level = 1;
        foreach (var scene in Defaults.scenesNamesFromIndex)
            if (scene.Value == SceneManager.GetActiveScene().name)
                level = scene.Key;
        return _health * (1f + 0.25f * (level - 1));
    }

    public void AddXP(int _xp)
    {
        cachedGameData.xp.addXp(_xp);
        Debug.Log("XP +" + _xp + ", level " + cachedGameData.xp.getCurrentLevel() + " " + cachedGameData.xp.getCurrentXp() + "/" + cachedGameData.xp.getCurrentXpReq());
    }

    /// <summary>
    /// The player's rounds and grenades go back to the saved weapons, then the data is saved.
    /// </summary>
    public void SaveGameData()
    {
        GameObject player = MainProcessLogic.GetPlayer(false);
        Weapon.WeaponResourceSet weapons = player == null ? null : player.GetComponent<CharacterMain>().characterWeaponsSet;
        if (weapons != null)
        {
            foreach (Weapon.WeaponResource weapon in weapons.weaponResources)
            {
                if (weapon.wtypeName == Weapon.weaponnames.throwweapon)
                    cachedGameData.inPackGrenades = weapon.rounds + weapon.allHavingrounds;
                else if (cachedGameData.weapons.ContainsKey(weapon.menuWeaponName))
                    cachedGameData.weapons[weapon.menuWeaponName].ammo = weapon.rounds + weapon.allHavingrounds;
            }
        }
        new Service.GameDataFileWork().SaveGameData(cachedGameData);
    }

    /// <summary>
    /// The level is won: it is marked completed, the bonus and the rewards of the achievements
    /// reached are paid, the data saved, and the menu loads.
    /// </summary>
    public void AllEnemiesDead()
    {
        if (gameState == GameState.finished)
            return;
        gameState = GameState.finished;
        GameData data = cachedGameData;
        string level = SceneManager.GetActiveScene().name;
        if (!data.levels.ContainsKey(level))
            data.levels.Add(level, new GameData.Level());
        data.levels[level].completed = true;
        int reward = data.bonusLevelComplete;
        foreach (GameData.TargetAchievement achievement in data.achievements)
        {
            if (mainAchievements.IsDone(achievement))
            {
                reward += achievement.softReward;
                data.xp.addXp(achievement.xpReward);
            }
        }
        data.changeSoftMoneyValue(-reward);
        SaveGameData();
        new Service.InGameControls().TurnGameControlls(false);
        OnScreenMessager.InfoMessage(Localization.value("level complete") + " +" + reward, false);
        AppMetrica.LoggedEvent("Уровень пройден " + level);
        this.WaitTimeSimple(LEVEL_END_DELAY, () => ServiceCanvas.instance.container.loadingScreen.loadLevel(0, false), TimeType.RealTime);
    }

    /// <summary>
    /// The player died: the game stops and a death panel opens.
    /// </summary>
    public void CharacterDead()
    {
        gameState = GameState.paused;
        new Service.InGameControls().TurnGameControlls(false);
        StartCoroutine(CharacterDie(reviveUsedCount >= MAX_REVIVE_COUNT));
    }

    /// <summary>
    /// After a moment the game pauses under a panel: the dead panel (revive for money, replay,
    /// surrender) or, while revives for an ad remain, the do-not-surrender panel.
    /// </summary>
    public IEnumerator CharacterDie(bool _showDeadPanel)
    {
        yield return new WaitForSecondsRealtime(DEATH_PANEL_DELAY);
        Time.timeScale = 0f;
        string path = _showDeadPanel ? "gui/panels/deadmodelpanel" : "gui/panels/donotsurrenderpanel";
        GameObject prefab = ResourceManager.instance.GetResourceItemAsObject(path) as GameObject;
        if (prefab == null)
        {
            Debug.LogError("No panel " + path);
            yield break;
        }
        GameObject panel = Instantiate(prefab, MainProcessLogic.GetMainInGameCanvas());
        if (!_showDeadPanel)
            panel.GetComponent<DoNotSurrenderPanel>().Show(mainvariables.progressPercent);
    }
}
