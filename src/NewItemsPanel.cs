using UnityEngine;

/// <summary>
/// The panel of the menu container that lists new items.
/// </summary>
public class NewItemsPanel : MonoBehaviour
{
}
