/*
 * Runs level scenes to check the in-level UI and world helpers and the debug tools, mostly on
 * level_1001 reached from the menu through LoadLevel. Host takes text commands such as click, set,
 * drag and key, and Log gives back what a block writes to the log so assertions can search it. Two
 * tests work on the Debug and Time types in an empty world instead of a level.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static World;

/// <summary>
/// L12 in-level helpers and L13 debug tools, on the level scenes built by the example.
/// </summary>
public class LevelHelpersTests
{
    /// <summary>
    /// The first level, its opening comic skipped when the scene has one.
    /// </summary>
    static void LoadLevel()
    {
        // Gives the menu a second before the load command, and the level another second after it.
        World.StartMenu();
        PlayerLoop.Run(1f);
        Host.Command("load level_1001");
        // The skip button exists only when the level opens with a comic.
        if (Find("ComicsSkip") != null)
            Host.Command("click ComicsSkip");
        PlayerLoop.Run(1f);
    }

    [Fact]
    public void UiHelpersFadeFlyScaleSlideScrollAndSetTheFrameRate()
    {
        LoadLevel();
        Image black = Find("BlackScreen").GetComponent<Image>();
        // The black screen is partly faded when the level opens and is disabled within half a
        // second.
        Assert.True(black.enabled);
        Assert.InRange(black.color.a, 0.01f, 0.5f);
        PlayerLoop.Run(0.5f);
        Assert.False(black.enabled);

        // Shoots up to five times, 0.4 seconds apart, until the HUD message shows; it then plays
        // StartAnimation.
        for (int i = 0; i < 5 && !Find("HudMessage").activeSelf; i++)
        {
            Host.Command("click Shoot");
            PlayerLoop.Run(0.4f);
        }
        Assert.True(Find("HudMessage").activeSelf);
        Assert.True(Find("HudMessage").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("StartAnimation"));

        Host.Command("click FpsCounter");
        // The field starts at -1. Entering 0 gives a target frame rate of 1, and OK closes the
        // panel.
        Assert.Equal("-1", Find("InputField").GetComponent<InputField>().text);
        Host.Command("set InputField 0");
        Host.Command("click FrameRateOk");
        Assert.Equal(1, Application.targetFrameRate);
        Assert.False(Find("FrameRatePanel").activeSelf);

        // Switching the minimap off shows the Off marker at once while the fill is still nearly
        // full. Within 0.6 seconds both the fill and the minimap's alpha reach 0.
        Host.Command("set MinimapSwitch 0");
        Assert.True(Find("MinimapSwitchOff").activeSelf);
        Assert.False(Find("MinimapSwitchOn").activeSelf);
        RectTransform fill = Find("MinimapSwitch").GetComponent<Slider>().fillRect;
        Assert.InRange(fill.anchorMax.x, 0.9f, 0.99f);
        PlayerLoop.Run(0.6f);
        Assert.Equal(0f, fill.anchorMax.x);
        Assert.Equal(0f, Find("Minimap").GetComponent<CanvasGroup>().alpha);

        // Dragging the button by -40 moves the debug scroll content by the same -40.
        Host.Command("drag AddEnemyButton 0 -40");
        Assert.Equal(-40f, ((RectTransform)Find("DebugScrollContent").transform).anchoredPosition.y);

        // F3 opens the small debug panel scaled to 1.5 and moves it to the last sibling, so it
        // draws above its siblings.
        Host.Command("key F3");
        PlayerLoop.Frame();
        Transform panel = Find("SmallDebugPanel").transform;
        Assert.Equal(1.5f, panel.localScale.x, 3);
        Assert.Equal(panel.parent.childCount - 1, panel.GetSiblingIndex());
    }

    [Fact]
    public void WorldHelpersStepMarkRotateFollowAndTheDummyStopsShots()
    {
        LoadLevel();
        Transform player = Find("Player").transform;
        // Footsteps play through a spawned object's one-shot clip.
        Assert.NotNull(Find("footstepcharacterobject(Clone)").GetComponent<AudioSource>().oneShotClip);
        float farthest = 0f;
        // The farthest enemy map marker lies about 14 units from the player.
        foreach (EnemyNPCMapMarker marker in UnityEngine.Object.FindObjectsOfType<EnemyNPCMapMarker>())
            farthest = Mathf.Max(farthest, (marker.transform.position - player.position).magnitude);
        Assert.InRange(farthest, 13.9f, 14.01f);

        Transform radar = Find("MinimapRadar").transform;
        float angle = radar.eulerAngles.z;
        PlayerLoop.Run(0.5f);
        // The radar turns 45 degrees in half a second and stands still while the game is paused.
        Assert.InRange((radar.eulerAngles.z - angle + 360f) % 360f, 44.9f, 45.1f);
        Host.Command("click PauseToggle");
        angle = radar.eulerAngles.z;
        PlayerLoop.Run(0.5f);
        Assert.Equal(angle, radar.eulerAngles.z);
        Host.Command("click PauseToggle");
        Assert.Equal(1f, Time.timeScale);

        Host.Command("click ProbeFollowButton");
        PlayerLoop.Run(1f);
        Assert.True((Find("DebugProbe").transform.position - player.position).magnitude < 0.01f);

        // Toggling the dummy on registers it as destroyable, turns off its body collider and turns
        // on a separate hit box; its label starts with 7.5. A shot at it then logs no Hud: line,
        // and once it is toggled off a shot within five tries does.
        Host.Command("click DummyToggle");
        PlayerLoop.Run(0.2f);
        GameObject dummy = Find("TrainingDummy");
        Assert.True(MainInGameLogic.GetInstance().mainvariables.destroyableObjects.ContainsKey(dummy));
        Assert.False(dummy.transform.Find("mixamorig:Hips").GetComponent<Collider>().enabled);
        Assert.True(dummy.transform.Find("DummyHitBox").GetComponent<Collider>().enabled);
        Assert.StartsWith("7.5", Find("DummyLabel").GetComponent<TextMesh>().text);
        Assert.DoesNotContain("Hud:", Log(() => Host.Command("click Shoot")));
        Host.Command("click DummyToggle");
        Assert.False(MainInGameLogic.GetInstance().mainvariables.destroyableObjects.ContainsKey(dummy));
        string hits = "";
        for (int i = 0; i < 5 && !hits.Contains("Hud:"); i++)
            hits = Log(() => { PlayerLoop.Run(0.4f); Host.Command("click Shoot"); });
        Assert.Contains("Hud:", hits);
    }

    [Fact]
    public void MusicFollowsTheSettingsAndTheLogoPlaysAtTheNextLoadOnce()
    {
        World.StartMenu();
        PlayerLoop.Run(1f);
        Host.Command("click SettingsButton");
        Host.Command("set VolumeSlider 0.4");
        Host.Command("click BackButton");
        // The type's first use subscribes it, once a run: the tests share one run.
        RuntimeHelpers.RunClassConstructor(typeof(VideoPlayer).TypeHandle);
        SceneManager.sceneLoaded += VideoPlayer.OnSceneLoaded;

        Host.Command("load level_1002");
        // The first load after subscribing shows the flag False; the next load shows something
        // else.
        Assert.Equal("VideoFlag is False", Text("StaticMessage"));
        PlayerLoop.Run(0.5f);
        AudioSource music = Find("AmbientMusic").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        // The 0.4 volume set in the menu carries into the level's music, and turning music off
        // sets the volume to 0 by the next frame.
        Assert.Equal(0.4f, music.volume, 3);
        MainProcessLogic.instance.postBox.gameData.setMusicState(false);
        PlayerLoop.Frame();
        Assert.Equal(0f, music.volume);

        Host.Command("load level_1003");
        Assert.NotEqual("VideoFlag is False", Text("StaticMessage"));
    }

    [Fact]
    public void DebugToolsAddAndCountBotsProbeCollidersAndEditAutoFire()
    {
        LoadLevel();
        // Two add-enemy clicks and one add-ally click leave one foe and one ally counted.
        Host.Command("click AddEnemyButton");
        Host.Command("click AddEnemyButton");
        Host.Command("click AddAllyButton");
        PlayerLoop.Run(0.1f);
        Assert.Equal("1 foes", Text("EnemyCount"));
        Assert.Equal("1 allies", Text("AllyCount"));
        PlayerLoop.Run(3.5f);
        // After 3.5 seconds the spawned ally has its joke clip and follows the player.
        GameObject ally = Find("debug_ally(Clone)");
        Assert.Equal("joke", ally.GetComponent<AudioSource>().oneShotClip.name);
        Assert.Same(Find("Player").transform, ally.GetComponent<MobAI>().globalDefendOrFollowTarget);
        // Destroying the enemy updates the count on the next frame.
        UnityEngine.Object.Destroy(Find("debug_enemy(Clone)"));
        PlayerLoop.Frame();
        Assert.Equal("0 foes", Text("EnemyCount"));

        // F6 logs a collider probe that reports size 1 and the Ground object.
        string log = Log(() => Host.Command("key F6"));
        Assert.Contains("size 1", log);
        Assert.Contains("Ground", log);

        CharacterMain playerMain = Find("Player").GetComponent<CharacterMain>();
        // F1 damages the player, and F4 writes an Info: line.
        Host.Command("key F1");
        Assert.True(playerMain.characterHealth < playerMain.maxCharacterHealth);
        Assert.Contains("Info: ", Log(() => Host.Command("key F4")));

        // The first level's tutorial brings the player's AutoFire; the panel finds it on the player.
        GameObject player = Find("Player");
        AutoFire autoFire = player.GetComponent<AutoFire>() ?? player.AddComponent<AutoFire>();
        // F3 pauses time, and after half a second the panel shows the AutoFire distances 15 and
        // 30. Editing a field writes into the component, and F3 again hides the panel and sets
        // timeScale back to 1.
        Host.Command("key F3");
        Assert.Equal(0f, Time.timeScale);
        PlayerLoop.Run(0.5f);
        Assert.Equal("15", Find("AutoFireNormal").GetComponent<InputField>().text);
        Assert.Equal("30", Find("AutoFireAimed").GetComponent<InputField>().text);
        Host.Command("set AutoFireNormal 20");
        Assert.Equal(20f, autoFire.normalFireDistance);
        Host.Command("key F3");
        Assert.False(Find("SmallDebugPanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void DebugShadowLogsErrorsAndTheTimeShadowDrivesTheClock()
    {
        // Errors and exceptions are logged with an Error: prefix, the exception by its message;
        // warnings are logged too.
        World.Fresh();
        string log = Log(() =>
        {
            Debug.LogError("no panel");
            Debug.LogException(new InvalidOperationException("broken"));
            Debug.LogWarning("careful");
        });
        Assert.Contains("Error: no panel", log);
        Assert.Contains("Error: broken", log);
        Assert.Contains("careful", log);

        // The scale is passed on to UnityEngine.Time. One frame is 0.02 seconds unscaled and 0.01
        // scaled at 0.5, and after Fresh it is frame 1.
        Time.timeScale = 0.5f;
        PlayerLoop.Frame();
        Assert.Equal(0.5f, UnityEngine.Time.timeScale);
        Assert.Equal(0.01f, Time.deltaTime, 4);
        Assert.Equal(0.02f, Time.unscaledDeltaTime, 4);
        Assert.Equal(1, Time.frameCount);
    }

    [Fact]
    public void IntroObjectLogsTheCutSceneAndItsEndInTheFirstLevel()
    {
        World.StartMenu();
        PlayerLoop.Run(1f);
        // Loading level_1001 logs tutorial step 8 and the cut-scene event, and skipping the comic
        // logs step 9.
        string log = Log(() => Host.Command("load level_1001"));
        Assert.Contains("Tutorial [step 8]", log);
        Assert.Contains("AppMetrica: Кат сцена level_1001 уровень", log);
        Assert.Contains("Tutorial [step 9]", Log(() => Host.Command("click ComicsSkip")));
    }

    [Fact]
    public void CubeLogsThePlayerWalkingInAndOutOfItsTrigger()
    {
        LoadLevel();
        // Walking backward for a second takes the player into and out of the cube's trigger. The
        // range check needs both Enter and Exit in the log, with Enter first.
        Run("set JoystickY -1");
        string log = Log(() => PlayerLoop.Run(1f));
        Assert.InRange(log.IndexOf("Enter"), 0, log.IndexOf("Exit") - 1);
    }
}
