using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The persistent root of the game. It counts the launches, and its post box holds the saved game
/// data, read again at each scene load, so that the menu hands it to a level and the level back.
/// </summary>
public class MainProcessLogic : MonoBehaviour
{
    public class PostBox
    {
        public GameData gameData;
    }

    public static MainProcessLogic instance;

    public PostBox postBox = new PostBox();
    public InAppManager inapManager;
    public MainInGameLogic mainIngameLogicInstance;
    public int userGameSession;
    public bool tutorialRun;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        inapManager = GetComponent<InAppManager>();

        var gameDataService = new Service.GameDataFileWork();
        postBox.gameData = gameDataService.LoadGameData();
        userGameSession = ++postBox.gameData.userGameSession;
        gameDataService.SaveGameData(postBox.gameData);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    void OnSceneLoaded(Scene _scene, LoadSceneMode _mode)
    {
        postBox.gameData = new Service.GameDataFileWork().LoadGameData();
    }

    public Coroutine ExecuteThread(IEnumerator _routine)
    {
        return StartCoroutine(_routine);
    }

    public bool IsGameProcessReady()
    {
        return mainIngameLogicInstance != null && mainIngameLogicInstance.Initialized;
    }

    /// <summary>
    /// The player's object, tagged "Player"; null when the scene has none.
    /// </summary>
    public static GameObject GetPlayer(bool _logError = true)
    {
        GameObject player = GameObject.FindWithTag("Player");
        if (player == null && _logError)
            Debug.LogErrorWOPause("No player in scene");
        return player;
    }

    /// <summary>
    /// The level's main canvas, the object named Main.
    /// </summary>
    public static Transform GetMainInGameCanvas()
    {
        GameObject canvas = GameObject.Find("Main");
        return canvas == null ? null : canvas.transform;
    }
}
