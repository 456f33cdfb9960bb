/*
 * Plays a full-screen movie with hidden controls on the first scene load after the type is
 * initialized. The static constructor subscribes to sceneLoaded and PlayVideo unsubscribes, so the
 * movie plays once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class VideoPlayer : MonoBehaviour {

    static VideoPlayer()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    public static void OnSceneLoaded(Scene s, LoadSceneMode m)
    {
        PlayVideo();
    }

	public static void PlayVideo () {
        bool isPlayedWopperedVideo = false;
        // The returned flag tells whether playback started; it is only logged.
        isPlayedWopperedVideo = Handheld.PlayFullScreenMovie("FENBETRO_logo.mov", Color.black, FullScreenMovieControlMode.Hidden);
        Debug.Log("VideoFlag is " + isPlayedWopperedVideo, true);
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
}
