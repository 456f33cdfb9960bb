/*
 * Each time this object is enabled, it moves to the end of its sibling order so it draws on top.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIBringToFront : MonoBehaviour
{
    void OnEnable()
    {
        transform.SetAsLastSibling();
    }
}
