using System;
using System.IO;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Menu;

/// <summary>
/// M17 pause menu and the in-game modal window (M15), through the level scenes as the example
/// builds them.
/// </summary>
public class LevelScriptedTests
{
    static void Load(string _level, Action<GameData> _prepare = null)
    {
        StartWith(_prepare ?? (data => { }));
        Run("wait 0.2", "load " + _level);
    }

    static CharacterMain Character(string _name)
    {
        return Find<CharacterMain>(_name);
    }

    static bool Dead(string _name)
    {
        return Character(_name).cachedCharacterController.characterState == CharacterStates.Dead;
    }

    static string Log(params string[] _lines)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Run(_lines); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void M17_ThePauseMenuPausesShowsSettingsResumesAndLeavesForTheMainMenu()
    {
        Load("level_1003");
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
        window.choice2Buttons("Sure?", () => yes++, () => { });
        Assert.True(Active("InGameModalPanel") && Active("InGameModalBackground"));
        Assert.Equal("Sure?", Text("InGameModalQuestion"));
        Assert.False(Active("InGameModalButton3"));

        Run("click InGameModalButton1");
        Assert.Equal(1, yes);
        Assert.False(Active("InGameModalPanel") || Active("InGameModalBackground"));
        Assert.True(Find<Animator>("InGameModalPanel").GetCurrentAnimatorStateInfo(0).IsName("MainMenu_fade_out"));

        Run("load level_1003", "wait 0.1");
        Assert.Same(Find<InGameGUIModalWindow>("InGameModalWindow"), InGameGUIModalWindow.Instance());
    }
}
