/*
 * Checks the start of a level and shooting on level_1002. A prepared save arms the player, the
 * scene arms its NPCs, shots grant XP, loot and achievements, and the last kill finishes the
 * level, saves it and returns to MainMenu. These tests drive the game through Host commands and
 * PlayerLoop time steps.
 */
using System.Linq;
using ThirdPersonCover;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// L1 level start and L2 shooting, on the scene level_1002 built by the example (level_1001 holds
/// the comic and the tutorial, level_1003 a boss in the line of fire).
/// </summary>
public class LevelTests
{
    [Fact]
    public void LevelStartGivesThePlayerTheSavedWeaponsAndTheEnemiesWeaponsAIAndMarkers()
    {
        // The save buys ak47 with 75 rounds and selects it before gun, with two grenades; the 100f
        // matches the health asserted below.
        Load("level_1002", data =>
        {
            data.weapons["ak47"].isBought = true;
            data.weapons["ak47"].ammo = 75;
            data.selectedWeapons.Add("ak47");
            data.selectedWeapons.Add("gun");
            data.inPackGrenades = 2;
        }, 100f);

        CharacterMain player = Character("Player");
        Assert.Equal(100f, player.characterHealth);
        // The first selected weapon is drawn and held in the right-hand bone.
        Assert.Equal("ak47", player.currentWeapon.weaponName);
        Assert.Equal("mixamorig:RightHand", player.currentWeapon.transform.parent.name);
        Weapon.WeaponResource ak47 = player.characterWeaponsSet.GetWeaponResource("ak47");
        // The 75 rounds split into a magazine of 30 and 45 in reserve, which the Reload label
        // shows as "30 / 45".
        Assert.Equal(30, ak47.rounds);
        Assert.Equal(45, ak47.allHavingrounds);
        // uzi was not bought, so it cannot be used.
        Assert.False(player.characterWeaponsSet.GetWeaponResource("uzi").IsWeaponCanBeUsed());
        Assert.Equal("Reload: active, text \"30 / 45\", interactable", Host.Show("Reload"));
        Assert.Equal("Throw: active, text \"2\", interactable", Host.Show("Throw"));
        Assert.NotNull(player.throwWeapon);

        // Every NPC, the companion too, gets the gun, a navigation anchor and a mission; there are
        // five map markers for these five.
        foreach (string name in new[] { "Enemy1", "Enemy2", "Enemy3", "Enemy4", "Companion" })
        {
            CharacterMain npc = Character(name);
            Assert.Equal("gun", npc.currentWeapon.weaponName);
            Assert.NotNull(npc.GetComponent<MobAI>().navigationAnchor);
            Assert.NotNull(npc.GetComponent<MobAI>().GetCurrentMission());
        }
        Assert.Equal(5, Object.FindObjectsOfType<EnemyNPCMapMarker>().Length);

        // A second player is reported.
        Assert.Contains("Another player found", Log(() => Object.Instantiate(player.gameObject)));
    }

    [Fact]
    public void ShotsKillTheEnemiesWithXPAndLootAndTheLastKillCompletesTheLevel()
    {
        Load("level_1002");
        CharacterMain enemy = Character("Enemy1");
        GameData data = MainInGameLogic.GetInstance().cachedGameData;

        Host.Command("click Shoot");
        Assert.True(enemy.characterHealth < enemy.maxCharacterHealth);
        // Up to 15 more shots 0.4 s apart, ending once the enemy leaves the Active state.
        for (int i = 0; i < 15 && enemy.cachedCharacterController.characterState == CharacterStates.Active; i++)
        {
            PlayerLoop.Run(0.4f);
            Host.Command("click Shoot");
        }
        Assert.Equal(CharacterStates.Dead, enemy.cachedCharacterController.characterState);
        // The body becomes a ragdoll: the root stops colliding and the hips' Rigidbody is left to
        // physics.
        Assert.False(enemy.GetComponent<Rigidbody>().detectCollisions);
        Assert.False(enemy.transform.Find("mixamorig:Hips").GetComponent<Rigidbody>().isKinematic);
        // One kill gives 100 XP, one kill achievement and 10 percent progress; loot appears within
        // 0.5 s.
        Assert.Equal(100, data.xp.getCurrentXp());
        Assert.Equal(1f, MainInGameLogic.GetInstance().mainAchievements.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.DoKills));
        Assert.Equal(10, MainInGameLogic.GetInstance().mainvariables.progressPercent);
        PlayerLoop.Run(0.5f);
        Assert.NotEmpty(Object.FindObjectsOfType<LootItem>());

        // The waves' last bot comes from behind, out of view: the player turns to it.
        for (int i = 0; i < 80 && MainInGameLogic.GetInstance().gameState == MainInGameLogic.GameState.running; i++)
        {
            PlayerLoop.Run(0.4f);
            // CameraPad 180 turns the view round to the flanker; the loop allows up to 80 steps of
            // 0.4 s, 32 s in all.
            if (Find("Flanker(Clone)") != null)
                Host.Set("CameraPad", "180");
            Host.Command("click Shoot");
        }
        Assert.Equal(MainInGameLogic.GameState.finished, MainInGameLogic.GetInstance().gameState);
        Assert.Equal(100, MainInGameLogic.GetInstance().mainvariables.progressPercent);
        // Read from the file itself: the level is completed, 700 XP is stored and the gun has
        // spent ammo.
        GameData saved = new Service.GameDataFileWork().LoadGameData();
        Assert.True(saved.levels["level_1002"].completed);
        Assert.Equal(700, saved.xp.getCurrentXp());
        Assert.True(saved.weapons["gun"].ammo < 60);
        PlayerLoop.Run(3.5f);
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void DamageWithoutASenderOrFromAnUnknownOneStillKills()
    {
        Load("level_1002");
        // A null sender and an unknown object both still kill, but neither grants XP, so it stays
        // 0.
        Character("Enemy1").GetDamage(1000f, null);
        Character("Enemy2").GetDamage(1000f, new GameObject("stray"));
        Assert.Equal(CharacterStates.Dead, Character("Enemy1").cachedCharacterController.characterState);
        Assert.Equal(CharacterStates.Dead, Character("Enemy2").cachedCharacterController.characterState);
        Assert.Equal(0, MainInGameLogic.GetInstance().cachedGameData.xp.getCurrentXp());
    }

    [Fact]
    public void AnAimedShotAtTheHeadKillsAtOnce()
    {
        Load("level_1002", null, 100f);
        CharacterMain enemy = Character("Enemy1");
        Host.Command("click Aim");
        ThirdPersonCamera view = MainController.instance.playerCamera;
        Vector3 toHead = enemy.transform.Find("head").position - view.transform.position;
        // atan2(y, z) is the head's angle above the horizontal in the y-z plane, x ignored: 1 up
        // and 1 ahead gives 45, set as Vertical -45. Frame applies it before the shot.
        view.Vertical = -(float)System.Math.Atan2(toHead.y, toHead.z) * Mathf.Rad2Deg;
        PlayerLoop.Frame();

        Host.Command("click Shoot");

        Assert.Equal(CharacterStates.Dead, enemy.cachedCharacterController.characterState);
        Assert.Equal(1f, MainInGameLogic.GetInstance().mainAchievements.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.DoHeadshots));
    }
}
