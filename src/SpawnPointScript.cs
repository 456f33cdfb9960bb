using System;
using UnityEngine;

/// <summary>
/// A point where bots are born.
/// </summary>
public class SpawnPointScript : MonoBehaviour
{
    public CharacterMain BornMob(GameObject _prefab)
    {
        if (_prefab == null)
        {
            Debug.LogError("No bot prefab for " + name);
            return null;
        }
        GameObject bot = Instantiate(_prefab, transform.position, transform.rotation);
        bot.SetActive(true);
        CharacterMain character = bot.GetComponent<CharacterMain>();
        AddBotDebugPanel.OneBotBorn(character);
        return character;
    }

    public CharacterMain BornMob(string _resourcePath)
    {
        return BornMob(ResourceManager.instance.GetResourceItemAsObject(_resourcePath) as GameObject);
    }

    /// <summary>
    /// Whether the player's camera sees this point (a bot's body, 1 m above it): within its
    /// horizontal field of view and with nothing solid between.
    /// </summary>
    public bool IsThisPointInFov(RootCharacterController _player)
    {
        Camera camera = MainController.instance.GetPlayerCamera_camera();
        Vector3 toPoint = transform.position + Vector3.up - camera.transform.position;
        float halfFov = (float)Math.Atan(Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad) * Screen.width / Screen.height) * Mathf.Rad2Deg;
        if (Vector3.Angle(camera.transform.forward, toPoint) > halfFov)
            return false;
        foreach (RaycastHit hit in Physics.RaycastAll(new Ray(camera.transform.position, toPoint), toPoint.magnitude))
            if (!hit.collider.isTrigger && hit.collider.transform.root != _player.transform)
                return false;
        return true;
    }
}
