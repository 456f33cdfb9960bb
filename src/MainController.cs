/*
 * Gathers the BaseController children at Awake and looks them up by name, ignoring case, or by
 * type; each lookup gives the first match or null. Presses arrive through ControllerValueChange,
 * which forwards them to the player's controller only while that character is Active. The static
 * instance is set in Awake, so other scripts can use it only after that. The player controller
 * comes from SetupPLayerController or is found lazily through the Player tag.
 */
using System;
using ThirdPersonCover;
using UnityEngine;

/// <summary>
/// Serves the level's HUD controls: finds them by name or type, turns them on and off, and passes
/// their presses to the player's controller. Knows the player and the player's camera.
/// </summary>
public class MainController : MonoBehaviour
{
    public enum ControllerType
    {
        ShootWeapon,
        Aim,
        Reload,
        ThrowGrenade,
        ChangeWeapon,
        Hide,
        FirstAid,
        JoysticPosition,
        PaintGraffity
    }

    /// <summary>
    /// First aid heals 30% of max health, then the control is disabled for 30 seconds.
    /// </summary>
    const float FIRST_AID_HEALTH = 0.3f;
    const float FIRST_AID_PAUSE = 30f;

    public static MainController instance;
    public ThirdPersonCamera playerCamera;

    BaseController[] controllers;
    PlayerCharacterController playerController;
    /// <summary>
    /// The last pad value seen, so each drag step turns only by the difference.
    /// </summary>
    float cameraPadYaw;

    void Awake()
    {
        instance = this;
        // The true argument includes inactive children, so hidden controls can still be found and
        // turned back on.
        controllers = GetComponentsInChildren<BaseController>(true);
    }

    public void SetupPLayerController(RootCharacterController _controller)
    {
        playerController = _controller as PlayerCharacterController;
    }

    public PlayerCharacterController GetPlayerController()
    {
        if (playerController == null)
        {
            // Once found, the controller is cached; while no player exists, the lookup repeats on
            // each call.
            GameObject player = MainProcessLogic.GetPlayer(false);
            playerController = player == null ? null : player.GetComponent<PlayerCharacterController>();
        }
        return playerController;
    }

    public GameObject GetPlayer()
    {
        PlayerCharacterController controller = GetPlayerController();
        return controller == null ? null : controller.gameObject;
    }

    public GameObject GetPlayerCameraObject()
    {
        return playerCamera.gameObject;
    }

    public Camera GetPlayerCamera_camera()
    {
        return playerCamera.GetComponent<Camera>();
    }

    public BaseController GetControllerByName(string _name)
    {
        return Array.Find(controllers, c => string.Equals(c.name, _name, StringComparison.OrdinalIgnoreCase));
    }

    public GameObject GetController(string _name)
    {
        BaseController controller = GetControllerByName(_name);
        return controller == null ? null : controller.gameObject;
    }

    public BaseController GetControllerByType(ControllerType _type)
    {
        return Array.Find(controllers, c => c.controllerType == _type);
    }

    public void SetControllerVisibleAndAvailable(ControllerType _type, bool _state)
    {
        // A control of that type must exist, since the lookup gives null otherwise.
        BaseController controller = GetControllerByType(_type);
        controller.SetActive(_state);
        controller.SetEnabled(_state);
    }

    public void SetControlActive(string _name, bool _visible, bool _available)
    {
        BaseController controller = GetControllerByName(_name);
        controller.SetActive(_visible);
        controller.SetEnabled(_available);
    }

    /// <summary>
    /// The older controllers (obsolete/) show and enable a control in one.
    /// </summary>
    public void SetControlActive(string _name, bool _state)
    {
        // Passing the same state for both keeps visibility and availability matched.
        SetControlActive(_name, _state, _state);
    }

    public void TurnJoystic(bool _state)
    {
        GetControllerByType(ControllerType.JoysticPosition).SetActive(_state);
    }

    public void TurnOnControlls()
    {
        // The canvas group's interactable flag acts on all controls under it at once, without
        // changing what SetActive or SetEnabled set on each.
        GetComponent<CanvasGroup>().interactable = true;
    }

    public void TurnOffControlls()
    {
        GetComponent<CanvasGroup>().interactable = false;
    }

    public void SetAmmoVisible(bool _state)
    {
        ((ReloadController)GetControllerByName("Reload")).roundsText.gameObject.SetActive(_state);
    }

    public void RenewRoundsDiplaying()
    {
        // A player must be in the scene, since GetPlayer returns null otherwise.
        CharacterMain player = GetPlayer().GetComponent<CharacterMain>();
        if (player.currentWeapon != null)
            player.currentWeapon.AmmoShowCountRefresh();
        if (player.throwWeapon != null)
            player.throwWeapon.AmmoShowCountRefresh();
    }

    public void CameraControllerChange(Vector2 _value)
    {
        playerCamera.Rotate(_value);
    }

    /// <summary>
    /// A drag across the camera pad: the view turns by the drag (the pad's value in degrees).
    /// </summary>
    public void CameraPadChange(float _yaw)
    {
        // Only the change since the last call is passed, divided by RotateSpeed: with a speed of
        // 5, a move from 10 to 25 degrees passes 3 on x and 0 on y.
        CameraControllerChange(new Vector2((_yaw - cameraPadYaw) / playerCamera.RotateSpeed, 0f));
        cameraPadYaw = _yaw;
    }

    /// <summary>
    /// A control was pressed or moved: the player's controller acts on it.
    /// </summary>
    public void ControllerValueChange(ControllerType _type, object _value)
    {
        PlayerCharacterController player = GetPlayerController();
        // Any state other than Active drops the press, joystick moves included.
        if (player == null || player.GetCurrentCharacterState() != CharacterStates.Active)
            return;
        switch (_type)
        {
            case ControllerType.ShootWeapon:
                player.ShootPressed();
                break;
            case ControllerType.Aim:
                player.Aim();
                break;
            case ControllerType.Reload:
                player.Reload();
                break;
            case ControllerType.ThrowGrenade:
                player.BeginThrowGrenade();
                break;
            case ControllerType.ChangeWeapon:
                player.CycleChangeWeapon();
                break;
            case ControllerType.Hide:
                player.Hide();
                break;
            case ControllerType.PaintGraffity:
                player.BeginPaint();
                break;
            case ControllerType.JoysticPosition:
                // A value that is not a Vector2 stops movement.
                player.SetMoveVector(_value is Vector2 ? (Vector2)_value : Vector2.zero);
                break;
            case ControllerType.FirstAid:
                // With max health 200, this adds 60.
                player.characterMain.AddHealth(player.characterMain.maxCharacterHealth * FIRST_AID_HEALTH);
                BaseController firstAid = GetControllerByType(ControllerType.FirstAid);
                firstAid.SetEnabled(false);
                // The captured control is re-enabled by WaitTimeSimple after the pause, and it
                // cannot be pressed meanwhile because it is disabled.
                this.WaitTimeSimple(FIRST_AID_PAUSE, () => firstAid.SetEnabled(true));
                break;
        }
    }
}
