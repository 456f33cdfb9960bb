/*
 * Provides methods that set this object's active state and set game time scale to 0 or 1.
 */
using UnityEngine;

public class JustDestroyMe : MonoBehaviour
{
    public void TurnMe(bool state)
    {
        gameObject.SetActive(state);
    }

    public void SetPause(bool pause)
    {
        Time.timeScale = pause ? 0 : 1;
    }
}
