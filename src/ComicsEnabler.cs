/*
 * Plays a comic by pausing time and swapping the in-game camera and canvas for the comic's own.
 * Start looks up the in-game canvas, loads game data and starts the comic. The play and skip paths
 * end it through comicsFinished, which swaps everything back, resumes time and destroys this
 * object. Sessions below 2 also log first-session analytics steps.
 */
using UnityEngine;
using Service;

public class ComicsEnabler : MonoBehaviour
{
    public GameObject inGameCamera;
    private GameObject inGameCanvas;
    public GameObject comicsCanvas;
    public GameObject comicsCamera;
    private GameData data;

	private void Awake ()
    {
	}
	
    private void Start ()
    {
        inGameCanvas = MainProcessLogic.GetMainInGameCanvas().gameObject;
        IGameDataService gameDataService = new GameDataFileWork();
        data = gameDataService.LoadGameData();
        comicsStart();
    }

    public void comicsStart()
    {
        Time.timeScale = 0;
        comicsCamera.gameObject.SetActive(true);
        comicsCanvas.gameObject.SetActive(true);

        inGameCanvas.gameObject.SetActive(false);
        // The in-game camera's AudioListener is switched off with its Camera while the comic
        // shows.
        inGameCamera.GetComponent<Camera>().enabled = false;
        inGameCamera.GetComponent<AudioListener>().enabled = false;

        if (MainProcessLogic.instance.userGameSession < 2)
        {
            AppMetrica.FstSessionLogedEvent("First Session [step 4] Комикс запущен");
        }

        Debug.Log("started comics");
    }

    public void comicsFinished()
    {
        comicsFinished(false);
    }

    public void comicsFinished(bool _skipped)
    {
        // Sets the time scale to 1, not to the value in force before the comic.
        Time.timeScale = 1;
        comicsCamera.gameObject.SetActive(false);
        comicsCanvas.gameObject.SetActive(false);

        inGameCanvas.gameObject.SetActive(true);
        inGameCamera.GetComponent<Camera>().enabled = true;
        inGameCamera.GetComponent<AudioListener>().enabled = true;

        if (!_skipped)
        {
            if (MainProcessLogic.instance.userGameSession < 2)
            {
                AppMetrica.FstSessionLogedEvent("First Session [step 5] Комикс досмотрен");
            }
        }

        // Destroying this object ends the comic for good; comicsStart cannot be called on it
        // again.
        Destroy(gameObject);
        Debug.Log("ended comics");
    }

    void Update ()
    {

	}

    public void PlayButtonClicked()
    {
        comicsFinished();
    }

    public void SkipComics()
    {
        // The ad's success callback is empty, and the comic ends right after the call without
        // waiting for the ad.
        Monetization.instance.ShowAd(moneySource: 3, successEvent: () =>
        {
        });
        if (MainProcessLogic.instance.userGameSession < 2)
        {
            AppMetrica.FstSessionLogedEvent("First Session [step 5] Комикс пропущен");
        }
        comicsFinished(true);
    }
}
