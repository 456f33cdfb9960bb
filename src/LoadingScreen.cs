/*
 * Both loadLevel overloads cover the screen, show a level-start ad when asked, and load the scene
 * as a coroutine that hides the cover once the load is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Covers the screen while a scene loads; with ads on, a video is shown first.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public void loadLevel(string _levelName, bool _isAdsEnabled)
    {
        // Show must run first because it activates this object, and a coroutine cannot start on an
        // inactive object.
        Show(_isAdsEnabled);
        StartCoroutine(Load(SceneManager.LoadSceneAsync(_levelName)));
    }

    public void loadLevel(int _levelIndex, bool _isAdsEnabled)
    {
        Show(_isAdsEnabled);
        StartCoroutine(Load(SceneManager.LoadSceneAsync(_levelIndex)));
    }

    void Show(bool _isAdsEnabled)
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        if (_isAdsEnabled)
            Monetization.instance.ShowAd(Monetization.AD_TYPE.LEVEL_START, null);
    }

    IEnumerator Load(AsyncOperation _operation)
    {
        yield return _operation;
        gameObject.SetActive(false);
    }
}
