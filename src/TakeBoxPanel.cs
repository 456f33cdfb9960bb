using UnityEngine;

/// <summary>
/// The panel of the menu container where a loot box is taken.
/// </summary>
public class TakeBoxPanel : MonoBehaviour
{
}
