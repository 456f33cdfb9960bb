using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// After a level, the menu opens on the campaign map once activateFlag is raised (the menu's
/// level-up check raises it when there is no new level to show).
/// </summary>
public class OpenMainMenuMap : MonoBehaviour
{
    public bool activateFlag;
    bool cameFromLevel;

    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        if (_scene.name != "MainMenu")
            cameFromLevel = true;
    }

    void Update()
    {
        if (!activateFlag)
            return;
        activateFlag = false;
        if (cameFromLevel && SceneManager.GetActiveScene().name == "MainMenu")
        {
            cameFromLevel = false;
            MainMenuView.instance.GetComponent<MainMenuPresenter>().OpenPanel(MainMenuView.instance.container.campaignSelectionPanel);
        }
    }
}
