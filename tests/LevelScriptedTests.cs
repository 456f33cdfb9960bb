/*
 * Drives the level scenes with scripted input and checks their scripted sequences: the graffiti
 * tutorial, the first level's tutorial steps, the comic intro, the pause menu and the in-game
 * modal window. Each test starts from fresh save data through Load or StartWith. It then
 * alternates Run command strings, which click, set inputs, wait or load scenes, with asserts on
 * scene objects, the game data in memory and the save file. Waits add up, so the order and length
 * of each "wait" decide which step of a sequence an assert lands in.
 */
using System;
using System.IO;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// L9 graffiti, L10 the first level's tutorial, L11 comics, M17 pause menu and the in-game modal
/// window (M15), through the level scenes as the example builds them.
/// </summary>
public class LevelScriptedTests
{
    /// <summary>
    /// Starts from save data changed by _prepare, or left as is when it is null, then lets 0.2 s
    /// pass before loading the scene named by _level.
    /// </summary>
    static void Load(string _level, Action<GameData> _prepare = null)
    {
        StartWith(_prepare ?? (data => { }));
        Run("wait 0.2", "load " + _level);
    }

    /// <summary>
    /// True once the named character's controller reports the Dead state; the tutorial's shooting
    /// loop uses it as its exit test.
    /// </summary>
    static bool Dead(string _name)
    {
        return Character(_name).cachedCharacterController.characterState == CharacterStates.Dead;
    }

    /// <summary>
    /// Runs the command lines and returns the log text captured while they ran.
    /// </summary>
    static string Log(params string[] _lines)
    {
        return World.Log(() => Run(_lines));
    }

    [Fact]
    public void L9_TheGraffitiTutorialLeadsToBothWallsAndIsSavedAsComplete()
    {
        Load("level_1002");
        // A sturdier player (its health as the inspector holds it) outlives the enemies' fire.
        Character("Player").InitialCharacterHealth = 1000f;
        ThirdPersonCamera view = MainController.instance.playerCamera;
        // After 1 s the paint button is still hidden; by 4 s in all it is shown and can be
        // pressed.
        Run("wait 1");
        Assert.False(Active("PaintGraffity"));
        Run("wait 3");
        Assert.True(Interactable("PaintGraffity"));
        // 0.3 s into painting the controls are locked and the camera is partway through its turn,
        // between 5 and 80 degrees.
        Run("click PaintGraffity", "wait 0.3");
        Assert.False(Find<CanvasGroup>("Controls").interactable);
        Assert.InRange(view.Horizontal, 5f, 80f);
        // By 1.1 s the turn has settled near 90 degrees, the painting has grown partway and the
        // spot marker is gone.
        Run("wait 0.8");
        Assert.InRange(view.Horizontal, 83f, 97f);
        Assert.InRange(Find<Transform>("GraffitiPainting1").localScale.x, 0.1f, 0.9f);
        Assert.False(Active("GraffitiSpot1"));
        // About 3.1 s after the click the wall is complete at full scale, one achievement is
        // counted, the controls are back, the player holds the gun and the button stays off until
        // the next wall.
        Run("wait 2");
        Assert.True(Find<GraffityObject>("GraffitiWall1").isCompleted);
        Assert.Equal(1f, Find<Transform>("GraffitiPainting1").localScale.x);
        Assert.Equal(1f, MainInGameLogic.GetInstance().mainAchievements.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.PaintGraffity));
        Assert.True(Find<CanvasGroup>("Controls").interactable);
        Assert.Equal("gun", Character("Player").currentWeapon.weaponName);
        Assert.False(Interactable("PaintGraffity"));

        // Holding the stick left for 1.8 s walks the player to the second wall; the stick is
        // released before the click.
        Run("set JoystickX -1", "wait 1.8", "set JoystickX 0", "wait 0.1", "click PaintGraffity", "wait 3");
        Assert.InRange(view.Horizontal, -7f, 7f);
        Assert.True(Find<GraffityObject>("GraffitiWall2").isCompleted);
        // The second wall sets the tutorial flag in memory; AllEnemiesDead then ends the level,
        // and the flag reaches the save file.
        Assert.True(MainProcessLogic.instance.postBox.gameData.secondLevelTutorComplete);
        MainInGameLogic.GetInstance().AllEnemiesDead();
        Assert.True(Saved().secondLevelTutorComplete);

        // On a reload with the flag saved, the paint button shows and the tutorial's first marker
        // stays hidden.
        Run("load level_1002", "wait 4");
        Assert.True(Active("PaintGraffity"));
        Assert.False(Active("GraffitiMarker1"));
    }

    [Fact]
    public void L9_PaintingIsCancelledWhenThePlayerDies()
    {
        // The flag is set beforehand, so the button can be used after 0.5 s; 1 s of painting
        // leaves a nonzero scale.
        Load("level_1002", data => data.secondLevelTutorComplete = true);
        Run("wait 0.5", "click PaintGraffity", "wait 1");
        Assert.True(Find<Transform>("GraffitiPainting1").localScale.x > 0f);

        Character("Player").GetDamage(1000f, Character("Enemy1").currentWeapon.gameObject);
        Run("wait 1.5");

        // The kill rolls the paint back: scale 0, spot shown again, wall not complete and no
        // achievement counted.
        Assert.Equal(0f, Find<Transform>("GraffitiPainting1").localScale.x);
        Assert.True(Active("GraffitiSpot1"));
        Assert.False(Find<GraffityObject>("GraffitiWall1").isCompleted);
        Assert.Equal(0f, MainInGameLogic.GetInstance().mainAchievements.GetcurrentAchievementValue(MainInGameLogic.WhatToDoAchievement.PaintGraffity));
    }

    [Fact]
    public void L10_TutorialStepsRunInOrderAndTurnTheControlsOnStepByStep()
    {
        Load("level_1001");
        // Skipping the comic starts the tutorial; 3 s later only shooting is open, and the minimap
        // and joystick ignore touches.
        Run("wait 0.1", "click ComicsSkip", "wait 3");
        Assert.False(Active("Aim"));
        Assert.False(Active("ChangeWeapon"));
        Assert.False(Active("Throw"));
        Assert.False(Find<Image>("MinimapButton").raycastTarget);
        Assert.False(Find<Image>("Joystick").raycastTarget);
        Assert.True(Active("Arrow1"));
        // Up to ten shots 0.4 s apart, stopping as soon as the first enemy dies; the second enemy
        // must survive this step.
        for (int i = 0; i < 10 && !Dead("Enemy1"); i++)
            Run("click Shoot", "wait 0.4");
        Assert.False(Dead("Enemy2"));

        Run("wait 3.5");
        Assert.False(Active("Arrow1"));
        Assert.True(Active("CoverMarker"));
        Assert.False(Active("Hide"));
        // The cover step holds Hide back until the player moves: 1 s of diagonal stick reaches
        // cover, and the click on Hide removes the marker.
        Run("set JoystickX 1", "set JoystickY 1", "wait 1", "set JoystickX 0", "set JoystickY 0", "click Hide");
        Assert.False(Active("CoverMarker"));
        Run("wait 2");
        Assert.True(Active("Aim"));
        Assert.True(Active("Arrow2"));
        Assert.True(Active("Enemy3"));

        // An aimed shot kills the second enemy; 4.5 s later the throw step swaps Aim for Throw,
        // turns auto fire off, brings two enemies and removes the cover place.
        Run("click Aim", "wait 2");
        Assert.True(Dead("Enemy2"));
        Run("wait 4.5");
        Assert.False(Active("Aim"));
        Assert.True(Active("Throw"));
        Assert.False(Find<AutoFire>("Player").enabled);
        Assert.True(Active("Enemy4") && Active("Enemy5"));
        Assert.Null(PlayerLoop.FindObject("CoverPlace"));

        // One throw kills both; Aim, auto fire and the gun come back, and the last aimed shot
        // saves the level as completed.
        Run("click Throw", "wait 2.5");
        Assert.True(Dead("Enemy4") && Dead("Enemy5"));
        Assert.False(Active("Throw"));
        Assert.True(Active("Aim"));
        Assert.True(Find<AutoFire>("Player").enabled);
        Assert.Equal("gun", Character("Player").currentWeapon.weaponName);

        Run("click Aim", "wait 2");
        Assert.True(Saved().levels["level_1001"].completed);
    }

    [Fact]
    public void L10_TheTutorialKeepsThePlayersHealthAtHalfAndOneGrenade()
    {
        Load("level_1001");
        Run("click ComicsPlay", "wait 0.5");
        CharacterMain player = Character("Player");
        Weapon.WeaponResource grenades = player.characterWeaponsSet.GetWeaponResource("throwweapon");

        // In one frame, health 10 and zero grenades are raised to half the initial health and one
        // grenade, and the Throw label follows.
        player.characterHealth = 10f;
        grenades.rounds = 0;
        grenades.allHavingrounds = 0;
        PlayerLoop.Frame();
        Assert.Equal(player.InitialCharacterHealth / 2, player.characterHealth);
        Assert.Equal(1, grenades.allHavingrounds);
        Assert.Equal("1", Text("Throw"));

        // 60 health and two grenades are left as they are.
        player.characterHealth = 60f;
        grenades.allHavingrounds = 2;
        PlayerLoop.Frame();
        Assert.Equal(60f, player.characterHealth);
        Assert.Equal(2, grenades.allHavingrounds);
    }

    [Fact]
    public void L11_TheComicPausesAndSwapsCameraAndCanvasUntilPlayOrSkip()
    {
        StartWith(data => { });
        // Half a second in, the comic holds time at 0 with its own canvas and camera; the main UI,
        // the player camera with its listener and the tutorial are off.
        string log = Log("wait 0.2", "load level_1001", "wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("ComicsCanvas") && Active("ComicsCamera"));
        Assert.False(Active("Main"));
        Assert.False(Find<Camera>("PlayerCamera").enabled);
        Assert.False(Find<AudioListener>("PlayerCamera").enabled);
        Assert.False(Active("Tutorial"));
        Assert.Contains("Tutorial [step 8]", log);

        // Skip shows an ad, logs its message and moves the tutorial from step 8 to step 9, then
        // restores time and the player camera and destroys the comic.
        log = Log("click ComicsSkip");
        Assert.Contains("ad 256 shown", log);
        Assert.Contains("Комикс пропущен", log);
        Assert.Contains("Tutorial [step 9]", log);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("Main"));
        Assert.True(Find<Camera>("PlayerCamera").enabled && Find<AudioListener>("PlayerCamera").enabled);
        Assert.Null(PlayerLoop.FindObject("Comics"));
        Assert.True(Active("Tutorial"));

        Run("load level_1001", "wait 0.1");
        // Playing the comic to the end logs its own message and hands over the same way.
        log = Log("click ComicsPlay");
        Assert.Contains("Комикс досмотрен", log);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active("Main"));
        Assert.True(Active("Tutorial"));
    }

    [Fact]
    public void M17_ThePauseMenuPausesShowsSettingsResumesAndLeavesForTheMainMenu()
    {
        Load("level_1003");
        // Pause stops time; the settings panel replaces the menu and its back button returns to
        // it, with time still stopped until Resume.
        Run("wait 0.5", "click PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("GameMenuPanel"));
        Run("click GameSettingsButton");
        Assert.True(Active("GameSettingsPanel"));
        Assert.False(Active("GameMenuPanel"));
        Run("click GameSettingsBack");
        Assert.True(Active("GameMenuPanel"));
        Assert.Equal(0f, Time.timeScale);
        Run("click ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Active("GameMenuPanel") || Active("GameSettingsPanel"));

        // Leaving asks through the modal window: its second button keeps the level, its first
        // loads MainMenu with time running again.
        Run("click PauseButton", "click ToMainMenuButton", "click InGameModalButton2");
        Assert.Equal("level_1003", SceneManager.GetActiveScene().name);
        Run("click ToMainMenuButton", "click InGameModalButton1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void M15_TheInGameModalWindowAsksHidesWithFadeAndClicks()
    {
        Load("level_1002");
        Run("wait 0.5");
        InGameGUIModalWindow window = InGameGUIModalWindow.Instance();
        Assert.Same(Find<InGameGUIModalWindow>("InGameModalWindow"), window);
        int yes = 0;
        // The first button counts yes, the second does nothing, and the third stays hidden.
        window.choice2Buttons("Sure?", () => yes++, () => { });
        Assert.True(Active("InGameModalPanel") && Active("InGameModalBackground"));
        Assert.Equal("Sure?", Text("InGameModalQuestion"));
        Assert.False(Active("InGameModalButton3"));

        Run("click InGameModalButton1");
        Assert.Equal(1, yes);
        Assert.False(Active("InGameModalPanel") || Active("InGameModalBackground"));
        Assert.True(Find<Animator>("InGameModalPanel").GetCurrentAnimatorStateInfo(0).IsName("MainMenu_fade_out"));

        // Once another level loads, Instance returns that scene's window and not the one from
        // level_1002.
        Run("load level_1003", "wait 0.1");
        Assert.Same(Find<InGameGUIModalWindow>("InGameModalWindow"), InGameGUIModalWindow.Instance());
    }
}
