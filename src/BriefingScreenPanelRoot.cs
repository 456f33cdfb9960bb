using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The briefing of the selected mission. Its start button spends one energy point and starts the
/// level; without energy or network the presenter's error windows show instead.
/// </summary>
public class BriefingScreenPanelRoot : MarketScreenPanelRoot
{
    public Text missionLabel;
    int campaign;
    int mission;

    public void Setup(int _campaign, int _mission)
    {
        campaign = _campaign;
        mission = _mission;
        missionLabel.text = _campaign + " - " + _mission;
    }

    public void StartMission()
    {
        MainMenuView view = MainMenuView.instance;
        GameData gameData = view.presenter.getGameData();
        if (gameData.energy == 0 || Application.internetReachability == NetworkReachability.NotReachable)
        {
            view.briefingButtonPressed();
            return;
        }
        view.removeEnergy();
        view.GetComponent<MainMenuPresenter>().StartLevel(campaign, mission);
    }
}
