using System.Linq;
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The combat jobs L3 to L8 on the level scenes built by the example, and the rules they rest on.
/// </summary>
public class LevelCombatTests
{
    static GameObject Find(string _name)
    {
        return PlayerLoop.FindObject(_name);
    }

    static CharacterMain Character(string _name)
    {
        return Find(_name).GetComponent<CharacterMain>();
    }

    static CharacterMain[] Bots(string _name)
    {
        return Object.FindObjectsOfType<CharacterMain>().Where(c => c.name == _name).ToArray();
    }

    static bool Active(CharacterMain _character)
    {
        return _character.cachedCharacterController.characterState == CharacterStates.Active;
    }

    /// <summary>
    /// The level loaded on the save the menu leaves, changed by _change. A sturdy player (its
    /// health as the inspector holds it) outlives the enemies' fire while a job is checked.
    /// </summary>
    static CharacterMain Load(string _level, System.Action<GameData> _change = null, float _playerHealth = 1000f)
    {
        World.StartMenu();
        var files = new Service.GameDataFileWork();
        GameData data = files.LoadGameData();
        if (_change != null)
            _change(data);
        files.SaveGameData(data);
        Host.Command("load " + _level);
        CharacterMain player = Character("Player");
        player.InitialCharacterHealth = _playerHealth;
        PlayerLoop.Run(1f);
        return player;
    }

    static void Kill(CharacterMain _character)
    {
        _character.GetDamage(1000f, Character("Player").currentWeapon.gameObject);
    }

    /// <summary>
    /// An enemy's shot that kills the player.
    /// </summary>
    static void KillPlayer()
    {
        Character("Player").GetDamage(10000f, Character("Enemy1").currentWeapon.gameObject);
    }

    static string Text(string _name)
    {
        return Find(_name).GetComponentInChildren<Text>(true).text;
    }

    [Fact]
    public void DeathOffersAnAdReviveThenTheDeadPanelRevivesForMoneyAndSurrenderSaves()
    {
        CharacterMain player = Load("level_1002");
        KillPlayer();
        PlayerLoop.Run(2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Пройдено 0%", Text("DoNotSurrenderProgress"));
        Assert.Equal("00:09", Text("DoNotSurrenderTimer"));
        Host.Click("DoNotSurrenderAdButton");
        PlayerLoop.Run(3f);
        Assert.Null(Find("DoNotSurrenderPanel(Clone)"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Active(player));
        Assert.Equal(400f, player.characterHealth);
        Assert.True(Find("Controls").GetComponent<CanvasGroup>().interactable);
        PlayerLoop.Run(6f);

        KillPlayer();
        PlayerLoop.Run(13f);
        Assert.Null(Find("DoNotSurrenderPanel(Clone)"));
        Assert.Equal("0% завершено.\nНе сдавайся сейчас.", Text("ProgressText"));
        Assert.Equal("ПРОДОЛЖИТЬ", Text("ContinueBut"));
        Assert.False(Find("RevSoftButton").GetComponent<Button>().interactable);
        Host.Click("RevHardButton");
        PlayerLoop.Run(2f);
        Assert.True(Active(player));
        Assert.Equal(1000f, player.characterHealth);
        Assert.Equal(108, player.characterWeaponsSet.GetWeaponResource("gun").allHavingrounds);
        PlayerLoop.Run(6f);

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
}
