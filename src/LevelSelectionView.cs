using UnityEngine;

/// <summary>
/// The view of the campaign map that the presenter is handed; the level cards live in
/// MainMenu.LevelSelectionPanelRoot.
/// </summary>
public class LevelSelectionView : MonoBehaviour
{
}
