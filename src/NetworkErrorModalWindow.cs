/// <summary>
/// The static Show method fetches this window through the base GetInstance and passes the title,
/// buttons and label flag to ShowModalPanel.
/// </summary>
public class NetworkErrorModalWindow : AbstractModalWindow
{
    public static void Show(string _title, ButtonElement[] _buttonElements, bool _changeLabels = true) {
        NetworkErrorModalWindow modalWindow = GetInstance(typeof(NetworkErrorModalWindow)) as NetworkErrorModalWindow;
        modalWindow.ShowModalPanel(_title, _buttonElements, _changeLabels);
    }
}
