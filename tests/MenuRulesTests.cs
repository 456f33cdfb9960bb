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
}
