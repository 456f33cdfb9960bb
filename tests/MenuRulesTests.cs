/*
 * Checks the rules the menu's jobs rest on, mostly by calling presenters, windows and data types
 * directly. A purchase is charged once, energy stays between 0 and 5, and XP levels up every 1000
 * points. The panel stack obeys back presses and back actions, and modal windows handle time and
 * choice buttons. Most tests start the menu with World.StartMenu and read the save back through
 * Saved.
 */
using System;
using UnityEngine;
using Xunit;
using static World;

/// <summary>
/// The rules the menu's jobs rest on: one payment a purchase, the energy cap, XP levels, the panel
/// stack, and the modal windows (M15).
/// </summary>
public class MenuRulesTests
{
    [Fact]
    public void PurchaseIsPaidOnceHoweverOftenItIsAskedFor()
    {
        World.StartMenu();
        // Extra buy presses and a confirm charge uzi once: 1000 starting money less 800 leaves
        // 200.
        Run("wait 1", "click MarketButton", "click SecondaryCategory", "click Card_uzi", "click BuySoftButton", "click BuySoftButton", "click BuyButton1");
        Assert.Equal(200, Saved().getSoftMoneyAmount());

        // A second confirm and a direct buyButtonClicked on the bought card neither reopen the
        // panel nor charge again.
        Run("click BuyButton1");
        Find<MarketView>("MainMenu").buyButtonClicked(Find<WeaponObject>("Card_uzi"));
        Assert.False(Active("BuyPanel"));
        Run("click BuySoftButton");
        Assert.Equal("200", Text("SoftMoneyLabel"));
        Assert.Equal(200, Saved().getSoftMoneyAmount());
    }

    [Fact]
    public void EnergyNeverPassesItsMaximumNorGoesBelowZero()
    {
        // now - 7200 puts the last check two hours back, so a refill is due at start, yet 4 energy
        // plus the debug add stops at 5.
        double now = (DateTime.UtcNow - new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        StartWith(data => { data.energy = 4; data.energyTimerLastTimeChecked = now - 7200; });
        Run("wait 1", "click DebugButton", "click AddEnergyDebug");
        Assert.Equal("5/5", Text("EnergyLabel"));
        Assert.Equal(5, Saved().energy);

        // Seven removals from 5 would give -2; energy stops at 0.
        for (int i = 0; i < 7; i++)
            Run("click RemoveEnergyDebug");
        Assert.Equal("0/5", Text("EnergyLabel"));
        Assert.Equal(0, Saved().energy);
    }

    [Fact]
    public void XpLevelsEveryThousandPoints()
    {
        // XP counts within the level: 999 is level 1 at 99.9 percent, and one more point makes
        // level 2 with 0 left and newLevel set.
        var xp = new GameData.XP();
        xp.addXp(999);
        Assert.Equal(1, xp.getCurrentLevel());
        Assert.False(xp.newLevel);
        Assert.Equal(0.999f, xp.getPercentInToLevel(), 3);
        xp.addXp(1);
        Assert.Equal(2, xp.getCurrentLevel());
        Assert.Equal(0, xp.getCurrentXp());
        Assert.True(xp.newLevel);
        // 2500 from level 2 at 0 crosses two thresholds, giving level 4 with 500; setXp(0) goes
        // back to level 1 and clears newLevel.
        xp.addXp(2500);
        Assert.Equal(4, xp.getCurrentLevel());
        Assert.Equal(500, xp.getCurrentXp());
        xp.setXp(0);
        Assert.Equal(1, xp.getCurrentLevel());
        Assert.False(xp.newLevel);
    }

    [Fact]
    public void PanelStackShowsOnlyTheLastAndKeepsTheFirst()
    {
        World.StartMenu();
        var presenter = Find<MainMenuPresenter>("MainMenu");
        var view = Find<MainMenuView>("MainMenu");
        // Only the top panel of the stack is active.
        presenter.OpenPanel(view.settingsScreen);
        presenter.OpenPanel(view.container.energyPanel);
        presenter.OpenPanel(view.currencyScreen);
        Assert.True(view.currencyScreen.activeSelf);
        Assert.False(view.container.energyPanel.activeSelf);
        Assert.False(view.settingsScreen.activeSelf);

        // Each close shows the panel below; the fourth, with only the main screen left, keeps it
        // shown.
        presenter.CloseLastPanel();
        Assert.False(view.currencyScreen.activeSelf);
        Assert.True(view.container.energyPanel.activeSelf);
        presenter.CloseLastPanel();
        presenter.CloseLastPanel();
        presenter.CloseLastPanel();
        Assert.True(view.container.mainScreen.activeSelf);
        Assert.False(view.settingsScreen.activeSelf);

        // A back action runs on one back press; the next press closes the last panel.
        int backs = 0;
        presenter.OpenPanel(view.settingsScreen);
        presenter.SetBackAction(() => backs++);
        // The first press runs the back action and the second closes settings, so the action ran
        // once.
        presenter.backPressed();
        presenter.backPressed();
        Assert.Equal(1, backs);
        Assert.False(view.settingsScreen.activeSelf);
    }

    [Fact]
    public void NetworkWindowPausesAndRestoresTheTimeScaleBeforeItsAction()
    {
        World.StartMenu();
        // 0.5 lets a restore of the old scale be told apart from a reset to 1.
        Time.timeScale = 0.5f;
        float scaleInAction = -1;
        AbstractModalWindow.Show("no_connection", new[]
        {
            new AbstractModalWindow.ButtonElement { title = "ok", action = () => scaleInAction = Time.timeScale },
            new AbstractModalWindow.ButtonElement { title = "ok", action = () => { } },
        });
        // The window stops time and counts itself in activeWindows.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, ServiceCanvas.instance.activeWindows);
        Assert.Equal("Нет соединения с магазином", Text("NetworkErrorTitle"));
        Assert.Equal("ОК", Text("NetworkErrorButton1"));

        // When the action runs, time is already back to 0.5 and the count is 0; after 1 s the fade
        // has hidden the panel.
        Run("click NetworkErrorButton1");
        Assert.Equal(0.5f, scaleInAction);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0, ServiceCanvas.instance.activeWindows);
        Run("wait 1");
        Assert.False(Active("NetworkErrorPanel"));

        // A panel without an Animator is hidden at once.
        UnityEngine.Object.DestroyImmediate(Find<Animator>("NetworkErrorPanel"));
        AbstractModalWindow.Show("no_connection", new[] { new AbstractModalWindow.ButtonElement { title = "ok", action = () => { } } });
        Run("click NetworkErrorButton1");
        Assert.False(Active("NetworkErrorPanel"));
    }

    [Fact]
    public void OldDialogsRunTheChoiceThenHideAndKeepTheirChecks()
    {
        string dir = World.StartMenu();
        MainMenuModalWindow window = MainMenuModalWindow.Instance();
        Assert.Same(Find<MainMenuModalWindow>("BuyWindow"), window);
        string chosen = "";
        // Button 3 runs its choice and hides the panel, so the later click on button 1 runs
        // nothing.
        window.choice3Buttons("which?", () => chosen += "1", () => chosen += "2", () => chosen += "3");
        Assert.Equal("which?", Text("BuyQuestion"));
        Run("click BuyButton3", "click BuyButton1");
        Assert.Equal("3", chosen);
        Assert.False(Active("BuyPanel"));

        // With false and true, the click on button 1 adds nothing and button 2 adds "2".
        window.choice3ButtonsCheck(() => chosen += "1", () => chosen += "2", () => chosen += "3", false, true);
        Run("click BuyButton1", "click BuyButton2");
        Assert.Equal("32", chosen);

        // With true and false only two buttons show; button 1 adds "1" and the panel stays open.
        window.choice2ButtonsCheck(() => chosen += "1", () => chosen += "2", true, false);
        Assert.False(Active("BuyButton3"));
        Run("click BuyButton1");
        Assert.Equal("321", chosen);
        Assert.True(Active("BuyPanel"));

        Sprite icon = Sprite.Create("icon");
        window.choice1Button(null, icon, "text");
        Assert.Equal("text", Text("BuyQuestion"));
        Assert.Same(icon, Find<UnityEngine.UI.Image>("BuyImage").sprite);

        // After a restart Instance finds the new scene's BuyWindow, and EnergyErrorWindow.Instance
        // returns the same object.
        Host.Start(dir);
        Assert.Same(Find<MainMenuModalWindow>("BuyWindow"), MainMenuModalWindow.Instance());
        Assert.Same(MainMenuModalWindow.Instance(), EnergyErrorWindow.Instance());
    }
}
