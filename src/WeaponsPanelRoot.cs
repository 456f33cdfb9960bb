/*
 * A market panel asks the market view to show weapons before running the base Show.
 */
using UnityEngine;

public class WeaponsPanelRoot : MarketScreenPanelRoot {

    public override void Show()
    {
        MainMenuView.instance.marketView.showWeapons();
        base.Show();
    }
}
