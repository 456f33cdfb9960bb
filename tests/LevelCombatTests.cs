/*
 * Loads level scenes through World.Load, optionally editing the game data first, and drives them
 * by frames and seconds to check combat: weapons and ammo, bot missions and cover, spawning waves,
 * the player's gang, death and revive panels, and the boss panel. The helpers find bots by clone
 * name and judge a character alive by its controller state. They kill by heavy damage, passing a
 * weapon object as the source of the damage. NextBot is how a test waits for a spawn: it snapshots
 * the bots already present and runs frames until a new one appears. UI strings are compared
 * exactly as the game shows them.
 */
using System.Linq;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// The combat jobs L3 to L8 and L14 on the level scenes built by the example, and the rules they rest on.
/// </summary>
public class LevelCombatTests
{
    /// <summary>
    /// Matches exact object names, so spawned bots are looked up with their (Clone) suffix, for
    /// example Grunt(Clone).
    /// </summary>
    static CharacterMain[] Bots(string _name)
    {
        return Object.FindObjectsOfType<CharacterMain>().Where(c => c.name == _name).ToArray();
    }

    /// <summary>
    /// A character counts as alive and playing only while its controller is in the Active state; a
    /// downed or dead character is in another state.
    /// </summary>
    static bool Active(CharacterMain _character)
    {
        return _character.cachedCharacterController.characterState == CharacterStates.Active;
    }

    static void Kill(CharacterMain _character)
    {
        // 1000 damage is enough to kill each character these tests kill this way; the player's
        // current weapon is passed as the source of the damage.
        _character.GetDamage(1000f, Character("Player").currentWeapon.gameObject);
    }

    /// <summary>
    /// An enemy's shot that kills the player.
    /// </summary>
    static void KillPlayer()
    {
        // 10000 is far above the player's health, which reaches at most 1000 in these tests (after
        // a paid revive).
        Character("Player").GetDamage(10000f, Character("Enemy1").currentWeapon.gameObject);
    }

    [Fact]
    public void WeaponsChangeReloadAimThrowAndLootArePickedUp()
    {
        // The player owns the AK47 with 75 rounds and selects it before the pistol, so the level
        // starts with the AK47 in hand and two grenades in the pack.
        CharacterMain player = Load("level_1002", data =>
        {
            data.weapons["ak47"].isBought = true;
            data.weapons["ak47"].ammo = 75;
            data.selectedWeapons.Add("ak47");
            data.selectedWeapons.Add("gun");
            data.inPackGrenades = 2;
        });
        Assert.Equal("ak47", player.currentWeapon.weaponName);

        Host.Command("click ChangeWeapon");
        Assert.Equal("gun", player.currentWeapon.weaponName);
        Assert.Equal("mixamorig:RightHand", player.currentWeapon.transform.parent.name);
        // The Reload label shows rounds in the magazine / reserve rounds: 12 / 48 for the pistol.
        Assert.Equal("Reload: active, text \"12 / 48\", interactable", Host.Show("Reload"));
        Assert.Equal("gun", Find("WeaponIcon").GetComponent<Image>().sprite.name);
        // One shot leaves 11 in the magazine. Reloading takes one round from the reserve, 48 to
        // 47, to refill the magazine to 12.
        Host.Command("click Shoot");
        Assert.Equal("Reload: active, text \"11 / 48\", interactable", Host.Show("Reload"));
        Host.Command("click Reload");
        Assert.Equal("Reload: active, text \"12 / 47\", interactable", Host.Show("Reload"));
        Host.Command("click ChangeWeapon");
        Assert.Equal("ak47", player.currentWeapon.weaponName);
        // Back on the AK47, the label shows 30 loaded and 45 in reserve: 75 rounds less the 30 in
        // the magazine.
        Assert.Equal("Reload: active, text \"30 / 45\", interactable", Host.Show("Reload"));

        // Aiming shows the aim highlight and hides the joystick; a second click restores both.
        Host.Command("click Aim");
        Assert.True(Find("AimHighlight").activeSelf);
        Assert.False(Find("Joystick").activeSelf);
        Host.Command("click Aim");
        Assert.False(Find("AimHighlight").activeSelf);
        Assert.True(Find("Joystick").activeSelf);

        CharacterMain enemy = Character("Enemy1");
        // Drop rates of 1 make this enemy drop both money and its weapon when it dies.
        enemy.moneyDropRate = 1f;
        enemy.weaponDropRAte = 1f;
        PlayerLoop.Run(1f);
        // The grenade count goes from 2 to 1, and two seconds later the grenade has killed the
        // enemy.
        Host.Command("click Throw");
        Assert.Equal("Throw: active, text \"1\", interactable", Host.Show("Throw"));
        PlayerLoop.Run(2f);
        Assert.False(Active(enemy));

        int money = MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount;
        // Walking forward until the player passes the enemy's z walks over the loot. Money rises,
        // the pistol reserve grows from 47 to 59 (12 more rounds), and no LootItem is left in the
        // scene.
        Host.Set("JoystickY", "1");
        while (player.transform.position.z < enemy.transform.position.z)
            PlayerLoop.Frame();
        Host.Set("JoystickY", "0");
        PlayerLoop.Run(0.1f);
        Assert.True(MainInGameLogic.GetInstance().cachedGameData.softMoneyAmount > money);
        Assert.Equal(59, player.characterWeaponsSet.GetWeaponResource("gun").allHavingrounds);
        Assert.Empty(Object.FindObjectsOfType<LootItem>());
    }

    [Fact]
    public void BotsApproachLookAtAndShootTheirTargetAndTakeCover()
    {
        CharacterMain player = Load("level_1002");
        MobAI near = Find("Enemy1").GetComponent<MobAI>();
        MobAI far = Find("Enemy4").GetComponent<MobAI>();
        // The near enemy already targets the player and is shooting, while the far one is still
        // moving toward its target.
        Assert.Equal(player.transform, near.aimTarget);
        Assert.Equal(AIMissionsType.TargetShoot, near.GetCurrentMission().GetMissionType());
        Assert.Equal(AIMissionsType.MoveToTarget, far.GetCurrentMission().GetMissionType());
        float farStart = far.transform.position.z;

        // Runs up to 250 frames, stopping at the first hit on the player.
        for (int i = 0; i < 250 && player.characterHealth == player.maxCharacterHealth; i++)
            PlayerLoop.Frame();
        Assert.True(player.characterHealth < player.maxCharacterHealth);
        // By then the far bot has come more than 3 units closer along z.
        Assert.True(far.transform.position.z < farStart - 3f);
        Vector3 toPlayer = player.transform.position - near.transform.position;
        // The near bot's view points within 10 degrees of the player, measured on the horizontal
        // plane.
        Assert.True(Vector3.Angle(near.GetComponentInChildren<BotViewController>(true).transform.forward, new Vector3(toPlayer.x, 0f, toPlayer.z)) < 10f);
        // A bot stays within 3.5 units of its navigation anchor.
        Assert.True((near.navigationAnchor.transform.position - near.transform.position).magnitude < 3.5f);

        MobAI walking = Bots("Grunt(Clone)")[0].GetComponent<MobAI>();
        Assert.Equal(AIMissionsType.MoveToTarget, walking.GetCurrentMission().GetMissionType());
        // The anchor is moved 20 units sideways, and 2.1 seconds later the walking bot is within
        // 3.5 units of it again.
        walking.navigationAnchor.transform.position += new Vector3(20f, 0f, 0f);
        PlayerLoop.Run(2.1f);
        Assert.True((walking.navigationAnchor.transform.position - walking.transform.position).magnitude < 3.5f);

        // Adding a SearchForHide weight lets the mission manager choose it. Within 300 frames the
        // bot reaches AimFromHide, in the cover named WaveCover.
        near.missionsTypeWeight.Add(new AIMissionManager.MissionsTypeWeight { missionType = AIMissionsType.SearchForHide });
        for (int i = 0; i < 300 && near.GetCurrentMission().GetMissionType() != AIMissionsType.AimFromHide; i++)
            PlayerLoop.Frame();
        Assert.Equal(AIMissionsType.AimFromHide, near.GetCurrentMission().GetMissionType());
        Assert.Equal("WaveCover", near.GetComponent<CharacterMotor>().GetCoverState().Main.name);
    }

    /// <summary>
    /// Runs frames until a bot of that name is born, and gives it.
    /// </summary>
    static CharacterMain NextBot(string _name)
    {
        // The snapshot means only a character that was not present before counts as born. After
        // 1000 frames without a birth the method gives null.
        CharacterMain[] known = Bots(_name);
        for (int i = 0; i < 1000; i++)
        {
            PlayerLoop.Frame();
            CharacterMain born = Bots(_name).Except(known).FirstOrDefault();
            if (born != null)
                return born;
        }
        return null;
    }

    [Fact]
    public void WavesSpawnAtTheirPointsInTurnEndWithTheirBotsAndATriggerAddsAWave()
    {
        Load("level_1002");
        // The ambush wave is set to two bots, for the ambush part of this test.
        Find("AmbushTrigger").GetComponent<NewWaveEventTrigger>().wave.botsCount = 2;
        // The first wave places its bots in point order, WavePoint1 and then WavePoint2.
        CharacterMain first = NextBot("Grunt(Clone)");
        Assert.Equal(Find("WavePoint1").transform.position, first.transform.position);
        CharacterMain second = NextBot("Grunt(Clone)");
        Assert.Equal(Find("WavePoint2").transform.position, second.transform.position);
        Kill(first);
        PlayerLoop.Run(4f);
        Assert.Equal(2, Bots("Grunt(Clone)").Length);

        // Half a second of walking forward enters the ambush trigger. Its wave then spawns from
        // WavePoint1.
        Host.Set("JoystickY", "1");
        PlayerLoop.Run(0.5f);
        Host.Set("JoystickY", "0");
        CharacterMain ambush = NextBot("Grunt(Clone)");
        Assert.Equal(Find("WavePoint1").transform.position, ambush.transform.position);
        // More bots than points: the points come round again.
        Assert.Equal(Find("WavePoint1").transform.position, NextBot("Grunt(Clone)").transform.position);

        // With both first-wave bots killed, the next wave spawns a Flanker at WavePoint4, while
        // the AmbushTrigger object is still active.
        Kill(second);
        CharacterMain unseen = NextBot("Flanker(Clone)");
        Assert.Equal(Find("WavePoint4").transform.position, unseen.transform.position);
        Assert.True(Find("AmbushTrigger").activeSelf);
        PlayerLoop.Run(0.5f);
        // The AmbushTrigger object is deactivated within 1.2 seconds of the Flanker's death.
        Kill(unseen);
        PlayerLoop.Run(1.2f);
        Assert.False(Find("AmbushTrigger").activeSelf);
    }

    [Fact]
    public void SavedWavesStartAtTheirTriggerWithBotsLoadedByName()
    {
        Load("level_1003");
        // This saved wave of three bots spawns nothing during the first 2 seconds, only after
        // walking into its trigger. With two points, the third bot goes back to SavedPoint1.
        Find("SavedWaves").GetComponent<ScenarioManagerSaved>().Waves[0].botsCount = 3;
        PlayerLoop.Run(2f);
        Assert.Empty(Bots("Grunt(Clone)"));
        Host.Set("JoystickY", "1");
        PlayerLoop.Run(0.8f);
        Host.Set("JoystickY", "0");
        Assert.Equal(Find("SavedPoint1").transform.position, NextBot("Grunt(Clone)").transform.position);
        Assert.Equal(Find("SavedPoint2").transform.position, NextBot("Grunt(Clone)").transform.position);
        Assert.Equal(Find("SavedPoint1").transform.position, NextBot("Grunt(Clone)").transform.position);
    }

    [Fact]
    public void TheGangFollowsThePlayerLosesItsDeadAndTheCompanionRevives()
    {
        // gangSelected 3 with gangAmmount 3 spawns three gangsters, the third near AllyPoint3, all
        // following the player.
        CharacterMain player = Load("level_1002", data => { data.gangSelected = 3; data.gangAmmount = 3; });
        CharacterMain[] gang = Bots("Gangster(Clone)");
        Assert.Equal(3, gang.Length);
        Assert.True(Vector3.Distance(Find("AllyPoint3").transform.position, gang[2].transform.position) < 1f);
        Assert.All(gang, ally => Assert.Equal(player.transform, ally.GetComponent<MobAI>().globalDefendOrFollowTarget));

        // One gangster's death lowers both counts in the cached game data from 3 to 2.
        gang[0].GetDamage(1000f, Character("Enemy1").currentWeapon.gameObject);
        GameData data = MainInGameLogic.GetInstance().cachedGameData;
        Assert.Equal(2, data.gangSelected);
        Assert.Equal(2, data.gangAmmount);

        CharacterMain companion = Character("Companion");
        // The companion is downed rather than dead: its state is Inactive and a popup is shown. It
        // is still down after 15 seconds and active again with full health 2 seconds later.
        companion.GetDamage(1000f, Character("Enemy1").currentWeapon.gameObject);
        Assert.Equal(CharacterStates.Inactive, companion.cachedCharacterController.characterState);
        Assert.Equal("Союзник ранен", Find("PopupMessage").GetComponent<Text>().text);
        PlayerLoop.Run(15f);
        Assert.False(Active(companion));
        PlayerLoop.Run(2f);
        Assert.True(Active(companion));
        Assert.Equal(companion.maxCharacterHealth, companion.characterHealth);
    }

    [Fact]
    public void TheGangIsSixAtMostAndItsCountDropsWithEachDeath()
    {
        // gangSelected 9 spawns only six gangsters. After all six die, gangSelected is 3 (9 less
        // 6), and gangAmmount is 0: it started at 2 and did not go below zero.
        Load("level_1002", data => { data.gangSelected = 9; data.gangAmmount = 2; });
        CharacterMain[] gang = Bots("Gangster(Clone)");
        Assert.Equal(6, gang.Length);
        foreach (CharacterMain ally in gang)
            ally.GetDamage(1000f, Character("Enemy1").currentWeapon.gameObject);
        GameData data = MainInGameLogic.GetInstance().cachedGameData;
        Assert.Equal(3, data.gangSelected);
        Assert.Equal(0, data.gangAmmount);
    }

    [Fact]
    public void DeathOffersAnAdReviveThenTheDeadPanelRevivesForMoneyAndSurrenderSaves()
    {
        CharacterMain player = Load("level_1002");
        // Two seconds after death the game is paused (timeScale 0), and the ad-revive offer shows
        // 0 percent progress and a 9-second countdown.
        KillPlayer();
        PlayerLoop.Run(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Пройдено 0%", Text("DoNotSurrenderProgress"));
        Assert.Equal("00:09", Text("DoNotSurrenderTimer"));
        // The ad revive removes the panel, resumes time, brings the player back at 400 health and
        // makes the controls interactable again.
        Host.Click("DoNotSurrenderAdButton");
        PlayerLoop.Run(3f);
        Assert.Null(Find("DoNotSurrenderPanel(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active(player));
        Assert.Equal(400f, player.characterHealth);
        Assert.True(Find("Controls").GetComponent<CanvasGroup>().interactable);
        PlayerLoop.Run(6f);

        KillPlayer();
        // If the offer is left unanswered, after 13 seconds it is gone and the dead panel shows
        // instead, with its soft-money revive button usable.
        PlayerLoop.Run(13f);
        Assert.Null(Find("DoNotSurrenderPanel(Clone)"));
        Assert.Equal("0% завершено.\nНе сдавайся сейчас.", Text("ProgressText"));
        Assert.Equal("ПРОДОЛЖИТЬ", Text("ContinueBut"));
        Assert.True(Find("RevSoftButton").GetComponent<Button>().interactable);
        // The hard-money revive restores 1000 health and brings the pistol reserve to 108.
        Host.Click("RevHardButton");
        PlayerLoop.Run(2f);
        Assert.True(Active(player));
        Assert.Equal(1000f, player.characterHealth);
        Assert.Equal(108, player.characterWeaponsSet.GetWeaponResource("gun").allHavingrounds);
        PlayerLoop.Run(6f);

        // Closing the offer and surrendering returns to MainMenu. The game data saved to file then
        // reads 5 hard money.
        KillPlayer();
        PlayerLoop.Run(2f);
        Host.Click("DoNotSurrenderClose");
        PlayerLoop.Run(2f);
        Host.Click("SurrenderButton");
        PlayerLoop.Run(1f);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(5, new Service.GameDataFileWork().LoadGameData().getHardMoneyAmount());
    }

    [Fact]
    public void AfterThreeAdRevivesADeathOpensTheDeadPanelWhoseContinueReplays()
    {
        Load("level_1002");
        // Three ad revives, each followed by 9 seconds of play. The fourth death skips the offer,
        // and the dead panel's button then replays; replaying resets reviveUsedCount to 0 and the
        // player is active again.
        for (int i = 0; i < 3; i++)
        {
            KillPlayer();
            PlayerLoop.Run(2f);
            Host.Click("DoNotSurrenderAdButton");
            PlayerLoop.Run(9f);
        }
        Assert.Equal(3, MainInGameLogic.GetInstance().reviveUsedCount);
        KillPlayer();
        PlayerLoop.Run(2f);
        Assert.Null(Find("DoNotSurrenderPanel(Clone)"));
        Assert.Equal("ПЕРЕИГРАТЬ", Text("ContinueBut"));
        Host.Click("ContinueBut");
        PlayerLoop.Run(1f);
        Assert.Equal(0, MainInGameLogic.GetInstance().reviveUsedCount);
        Assert.True(Active(Character("Player")));
    }

    [Fact]
    public void TheBossPanelFollowsTheBossHealthAndGoesAtItsDeathAndTheBarsFollowTheirValues()
    {
        CharacterMain player = Load("level_1003");
        // 300 damage sets the health bar's left offset to -210, checked to one decimal place.
        player.GetDamage(300f, Character("Enemy1").currentWeapon.gameObject);
        PlayerLoop.Run(0.5f);
        Assert.Equal(-210f, Find("HealthBar").GetComponent<RectTransform>().offsetMin.x, 1);

        CharacterMain boss = Character("Boss");
        // The boss arrival shows a message, the boss name and a BossHealth slider whose maximum is
        // 300.
        Assert.Equal("Появился босс!", Text("InfoMessage"));
        Assert.Equal("Босс", Text("BossName"));
        Slider bar = Find("BossHealth").GetComponent<Slider>();
        Assert.Equal(300f, bar.maxValue);
        // After 50 and then 100 damage the slider reads 150 at once, while the mask width reads
        // 200 only after another second.
        boss.GetDamage(50f, player.currentWeapon.gameObject);
        PlayerLoop.Run(0.1f);
        boss.GetDamage(100f, player.currentWeapon.gameObject);
        Assert.Equal(150f, bar.value);
        PlayerLoop.Run(1f);
        Assert.Equal(200f, Find("BossHealthMask").GetComponent<RectTransform>().rect.width, 1);

        // The boss panel is gone within one frame of the boss's death.
        Kill(boss);
        PlayerLoop.Frame();
        Assert.Null(Find("BossInfoPanel(Clone)"));
    }

    [Fact]
    public void L14_TheBossHealthTriggerFiresOnceBelowItsMarginAndMakesTheBossInvulnerable()
    {
        CharacterMain player = Load("level_1003");
        CharacterMain boss = Character("Boss");
        // 150 and then 60 damage bring the boss to 90, and the next 50 is ignored. After 6.1
        // seconds damage counts again: 90 less 50 is 40, then 40 less 20 is 20, without the boss
        // becoming invulnerable a second time.
        boss.GetDamage(150f, player.currentWeapon.gameObject);
        PlayerLoop.Frame();
        boss.GetDamage(60f, player.currentWeapon.gameObject);
        PlayerLoop.Frame();
        boss.GetDamage(50f, player.currentWeapon.gameObject);
        Assert.Equal(90f, Find("BossHealth").GetComponent<Slider>().value);
        PlayerLoop.Run(6.1f);
        boss.GetDamage(50f, player.currentWeapon.gameObject);
        PlayerLoop.Frame();
        boss.GetDamage(20f, player.currentWeapon.gameObject);
        Assert.Equal(20f, boss.characterHealth);
    }

    [Fact]
    public void BotsFollowTheirTargetKeepTheirDistanceAndUseACoverAgainOnlyLater()
    {
        CharacterMain player = Load("level_1002");
        MobAI companion = Find("Companion").GetComponent<MobAI>();
        // With a sense distance of 1 the companion notices no enemy, so it has no aim target and
        // moves toward the player.
        companion.senseDistance = 1f;
        companion.GetComponent<CharacterMain>().accuracy = 0f;
        PlayerLoop.Run(1f);
        Assert.Null(companion.aimTarget);
        Assert.Equal(AIMissionsType.MoveToTarget, companion.GetCurrentMission().GetMissionType());
        Assert.Equal(player.transform, companion.GetCurrentMission().target);

        MobAI bot = Find("Enemy1").GetComponent<MobAI>();
        // With AimFromHide chosen before the bot has sought a cover, it is not in one.
        bot.missionsTypeWeight.Add(new AIMissionManager.MissionsTypeWeight { missionType = AIMissionsType.AimFromHide });
        PlayerLoop.Run(1f);
        Assert.Equal(AIMissionsType.AimFromHide, bot.GetCurrentMission().GetMissionType());
        Assert.False(bot.GetComponent<CharacterMotor>().IsInCover);

        // Switching the weight to SearchForHide makes the bot go into cover.
        bot.missionsTypeWeight[0].missionType = AIMissionsType.SearchForHide;
        for (int i = 0; i < 300 && !bot.GetComponent<CharacterMotor>().IsInCover; i++)
            PlayerLoop.Frame();
        PlayerLoop.Run(0.1f);
        Assert.True(bot.GetComponent<CharacterMotor>().IsInCover);
        // After being moved away from its cover, the bot does not head back to WaveCover for 220
        // frames, and does within the next 500.
        bot.transform.position = new Vector3(0f, 0f, 10f);
        System.Func<bool> toCover = () => bot.GetCurrentMission() != null && bot.GetCurrentMission().target != null && bot.GetCurrentMission().target.name == "WaveCover";
        for (int i = 0; i < 220; i++, PlayerLoop.Frame())
            Assert.False(toCover());
        for (int i = 0; i < 500 && !toCover(); i++)
            PlayerLoop.Frame();
        Assert.True(toCover());

        // Next to the player, the companion idles at a distance of 3 to 6.
        Assert.Equal(AIMissionsType.Idle, companion.GetCurrentMission().GetMissionType());
        Assert.InRange(Vector3.Distance(companion.transform.position, player.transform.position), 3f, 6f);
    }

    [Fact]
    public void TheKillTargetCountsAlwaysWavesAtOnceWhenBornedBotsAtBirthAndNeverNone()
    {
        Load("level_1002");
        ScenarioManager waves = Find("Waves").GetComponent<ScenarioManager>();
        // Under the default condition, the Waves manager counts its 3 foes before any has spawned,
        // and 0 friendly. Under Never it counts none, and the Ambush manager counts none before
        // its trigger.
        Assert.Equal(3, waves.GetBotsCount(Fraction.Foe));
        Assert.Equal(0, waves.GetBotsCount(Fraction.Friendly));
        waves.countMobsForEndOfGame = ScenarioManager.CountCondition.Never;
        Assert.Equal(0, waves.GetBotsCount(Fraction.Foe));
        Assert.Equal(0, Find("Ambush").GetComponent<ScenarioManager>().GetBotsCount(Fraction.Foe));
        CharacterMain[] wave = { NextBot("Grunt(Clone)"), NextBot("Grunt(Clone)") };

        Host.Set("JoystickY", "1");
        PlayerLoop.Run(0.5f);
        Host.Set("JoystickY", "0");
        CharacterMain ambush = NextBot("Grunt(Clone)");
        PlayerLoop.Run(0.5f);
        foreach (string enemy in new[] { "Enemy1", "Enemy2", "Enemy3", "Enemy4" })
            Kill(Character(enemy));
        Kill(ambush);
        // After the four placed enemies and the ambush bot die, progress reads 60. Killing the
        // wave bots, which no longer count under Never, leaves the game running.
        Assert.Equal(60, MainInGameLogic.GetInstance().mainvariables.progressPercent);
        Kill(wave[0]);
        Kill(wave[1]);
        Assert.Equal(MainInGameLogic.GameState.running, MainInGameLogic.GetInstance().gameState);
    }
}
