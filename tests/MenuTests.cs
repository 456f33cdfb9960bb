using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Menu;

/// <summary>
/// The main menu's jobs (jobs.md M1 to M16), run from the start as a player runs them.
/// </summary>
public class MenuTests
{
    [Fact]
    public void M1_FirstStartShowsAndSavesDefaults()
    {
        string dir = World.StartMenu();
        Run("wait 1");

        Assert.Equal("1000", Text("SoftMoneyLabel"));
        Assert.Equal("10", Text("HardMoneyLabel"));
        Assert.Equal("5/5", Text("EnergyLabel"));
        Assert.Equal("1", Text("XpLevelLabel"));
        Assert.Equal("0 / 1000", Text("XpDebugLabel"));
        Assert.False(Active("LootBoxesCount"));
        Assert.False(Interactable("LootBoxOpenButton"));
        Assert.True(Active("MainScreen"));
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
        Run("wait 1", "click DebugButton", "click AddSoftDebug");
        Host.Start(dir);
        Assert.Equal("11000", Text("SoftMoneyLabel"));
        Assert.Equal(11000, Saved().getSoftMoneyAmount());
        Assert.Equal(2, Saved().userGameSession);

        File.WriteAllText(Path.Combine(dir, "FileName.dat"), "not a save");
        Host.Start(dir);
        Assert.Equal("1000", Text("SoftMoneyLabel"));
        Assert.True(Saved().created);

        GameData old = Saved();
        old.version = GameData.CURRENT_VERSION + 1;
        old.changeSoftMoneyValue(-5000);
        new Service.GameDataFileWork().SaveGameData(old);
        Host.Start(dir);
        Assert.Equal("1000", Text("SoftMoneyLabel"));
    }
}
