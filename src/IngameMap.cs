using UnityEngine;

/// <summary>
/// The level map: the minimap camera above the player, turned as the player's camera, and the full
/// map that the minimap button opens and closes.
/// </summary>
public class IngameMap : MonoBehaviour
{
    public enum MapState
    {
        Hidden,
        Opened
    }

    public static MapState mapstate;
    static Transform player;
    static Transform playerCamera;

    public GameObject mapPanels;
    public Transform mapCamera;
    public float height = 40f;

    public static void SetPlayer(Transform _player, Transform _camera)
    {
        player = _player;
        playerCamera = _camera;
    }

    void Awake()
    {
        mapstate = MapState.Hidden;
    }

    public void ToggleMap()
    {
        mapstate = mapstate == MapState.Hidden ? MapState.Opened : MapState.Hidden;
        mapPanels.SetActive(mapstate == MapState.Opened);
    }

    void LateUpdate()
    {
        if (player == null || playerCamera == null)
            return;
        mapCamera.position = player.position + Vector3.up * height;
        mapCamera.rotation = Quaternion.Euler(90f, playerCamera.eulerAngles.y, 0f);
    }
}
