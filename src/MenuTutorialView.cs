using UnityEngine;

/// <summary>
/// Tells the menu whether its tutorial is running.
/// </summary>
public class MenuTutorialView : MonoBehaviour
{
    public MainMenu.MainMenuTutorial tutorial;

    public bool isTutorial
    {
        get { return tutorial.running; }
    }
}
