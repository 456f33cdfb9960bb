using UnityEngine;

/// <summary>
/// The persistent canvas over every scene: the loading screen and the modal windows.
/// activeWindows counts the modal windows that are open.
/// </summary>
public class ServiceCanvas : MonoBehaviour
{
    [System.Serializable]
    public class Container : AbstractComponentContainer
    {
        public LoadingScreen loadingScreen;
    }

    public Container container;
    public int activeWindows;

    static ServiceCanvas _instance;

    public static ServiceCanvas instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<ServiceCanvas>();
            return _instance;
        }
    }

    void Awake()
    {
        if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
}
