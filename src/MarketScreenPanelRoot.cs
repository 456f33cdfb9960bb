/// <summary>
/// A market screen: it shows the top bar with the back button.
/// </summary>
public class MarketScreenPanelRoot : AbstractMainMenuPanelRoot
{
    public override void Show()
    {
        base.Show();
        MainMenuView.instance.ShowTopPanel(true);
    }
}
