using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// On the level's main canvas: replay, back to the map (the menu), the click sound of its panels.
/// </summary>
public class InGameMenuElementsLogic : MonoBehaviour
{
    public class ToMapParamsContainer
    {
        public Action<bool> fadeOut;
        public bool showAds;

        public ToMapParamsContainer(Action<bool> _fadeOut, bool _showAds)
        {
            fadeOut = _fadeOut;
            showAds = _showAds;
        }
    }

    public AudioSource clickSource;

    bool AdsOn(bool _wanted)
    {
        return _wanted && !MainProcessLogic.instance.postBox.gameData.adDisabled;
    }

    /// <summary>
    /// The panel closes and the level loads again.
    /// </summary>
    public void OnReplayPressed(Action<bool> _fadeOut)
    {
        _fadeOut(false);
        Time.timeScale = 1f;
        ServiceCanvas.instance.container.loadingScreen.loadLevel(SceneManager.GetActiveScene().name, AdsOn(true));
    }

    /// <summary>
    /// The panel closes, what the level gave is saved and the menu loads.
    /// </summary>
    public void OnToMapMenuButton(ToMapParamsContainer _params)
    {
        _params.fadeOut(false);
        Time.timeScale = 1f;
        MainInGameLogic.GetInstance().SaveGameData();
        ServiceCanvas.instance.container.loadingScreen.loadLevel(0, AdsOn(_params.showAds));
    }

    public void ClickSound()
    {
        if (MainProcessLogic.instance.postBox.gameData.getSoundState())
            clickSource.PlayOneShot(ResourceManager.instance.GetResourceItemAsObject("audio/gui/click") as AudioClip);
    }
}
