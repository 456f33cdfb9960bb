using System;
using UnityEngine;
using Xunit;
using static Menu;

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
        Run("wait 1", "click MarketButton", "click SecondaryCategory", "click Card_uzi", "click BuySoftButton", "click BuySoftButton", "click BuyButton1");
        Assert.Equal(200, Saved().getSoftMoneyAmount());

        Run("click BuyButton1");
        Find<MarketView>("MainMenu").buyButtonClicked(Find<WeaponObject>("Card_uzi"));
        Assert.False(Active("BuyPanel"));
        Run("click BuySoftButton");
        Assert.Equal("200", Text("SoftMoneyLabel"));
        Assert.Equal(200, Saved().getSoftMoneyAmount());
    }

    [Fact]
    public void NetworkWindowPausesAndRestoresTheTimeScaleBeforeItsAction()
    {
        World.StartMenu();
        Time.timeScale = 0.5f;
        float scaleInAction = -1;
        AbstractModalWindow.Show("no_connection", new[]
        {
            new AbstractModalWindow.ButtonElement { title = "ok", action = () => scaleInAction = Time.timeScale },
            new AbstractModalWindow.ButtonElement { title = "ok", action = () => { } },
        });
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, ServiceCanvas.instance.activeWindows);
        Assert.Equal("Нет соединения с магазином", Text("NetworkErrorTitle"));
        Assert.Equal("ОК", Text("NetworkErrorButton1"));

        Run("click NetworkErrorButton1");
        Assert.Equal(0.5f, scaleInAction);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(0, ServiceCanvas.instance.activeWindows);
        Run("wait 1");
        Assert.False(Active("NetworkErrorPanel"));
    }

    [Fact]
    public void OldDialogsRunTheChoiceThenHideAndKeepTheirChecks()
    {
        string dir = World.StartMenu();
        MainMenuModalWindow window = MainMenuModalWindow.Instance();
        Assert.Same(Find<MainMenuModalWindow>("BuyWindow"), window);
        string chosen = "";
        window.choice3Buttons("which?", () => chosen += "1", () => chosen += "2", () => chosen += "3");
        Assert.Equal("which?", Text("BuyQuestion"));
        Run("click BuyButton3", "click BuyButton1");
        Assert.Equal("3", chosen);
        Assert.False(Active("BuyPanel"));

        window.choice3ButtonsCheck(() => chosen += "1", () => chosen += "2", () => chosen += "3", false, true);
        Run("click BuyButton1", "click BuyButton2");
        Assert.Equal("32", chosen);

        window.choice2ButtonsCheck(() => chosen += "1", () => chosen += "2", true, false);
        Assert.False(Active("BuyButton3"));
        Run("click BuyButton1");
        Assert.Equal("321", chosen);
        Assert.True(Active("BuyPanel"));

        Sprite icon = Sprite.Create("icon");
        window.choice1Button(null, icon, "text");
        Assert.Equal("text", Text("BuyQuestion"));
        Assert.Same(icon, Find<UnityEngine.UI.Image>("BuyImage").sprite);

        Host.Start(dir);
        Assert.Same(Find<MainMenuModalWindow>("BuyWindow"), MainMenuModalWindow.Instance());
        Assert.Same(MainMenuModalWindow.Instance(), EnergyErrorWindow.Instance());
    }
}
