/*
 * Holds a global static debug flag, which setDebug writes from any instance.
 */
using UnityEngine;

public class LevelsDebug : MonoBehaviour
{
    public static bool enabled = false;

    public void setDebug(bool value) {
        enabled = value;
    }
}
