/*
 * Builds one level scene in code through SceneKit's helpers. _mission sets how many enemies stand
 * ahead of the player and is passed on to LevelCombat and LevelScripted. Build keeps a fixed
 * order: the persistent roots, GameLogic, the ground, PlayerCamera, Player, the enemies and the
 * canvas Main come first, because LevelHelpers and LevelScripted look them up by name through
 * PlayerLoop.FindObject. Control gives each HUD button its controller and routes the click to
 * OnPress; Hud then fills in the fields that a controller type needs, such as texts, highlights or
 * the joystick's sliders.
 */
using ThirdPersonCover;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The level scenes level_1001.. as the Unity editor holds them: the persistent roots (when a level
/// is loaded without the menu), the level logic, the ground, the player at the origin looking along
/// +z with its camera behind it, the enemies in a row ahead of it (Enemy1 at 12 m), the HUD canvas
/// Main and DamageHUD.
/// </summary>
public static class LevelScene
{
    public static void Build(int _mission)
    {
        Persistent();

        GameObject logic = Obj("GameLogic");
        logic.AddComponent<ResourceManager>();
        logic.AddComponent<MainInGameLogic>();
        logic.AddComponent<EventManager>();

        GameObject ground = Obj("Ground");
        ground.layer = LayerMask.NameToLayer("floor");
        BoxCollider floor = ground.AddComponent<BoxCollider>();
        // A box 1 m high centred at y -0.5 has its top face at y 0, where the player and the
        // enemies are placed; 200 by 200 covers x and z from -100 to 100.
        floor.center = new Vector3(0f, -0.5f, 0f);
        floor.size = new Vector3(200f, 1f, 200f);

        ThirdPersonCamera camera = Add<ThirdPersonCamera>("PlayerCamera");
        // Unity's Camera.main looks for the MainCamera tag.
        camera.gameObject.AddComponent<Camera>().tag = "MainCamera";
        camera.gameObject.AddComponent<AudioListener>();
        // The position comes from the ThirdPersonCamera's own Height and Distance: with the player
        // at the origin facing +z, -Distance puts the camera behind it.
        camera.transform.position = new Vector3(0f, camera.Height, -camera.Distance);

        Player();
        // There are 2 + _mission enemies, each 4 m further than the last: for mission 1, i runs
        // from 1 to 3, so Enemy1, Enemy2 and Enemy3 stand at z 12, 16 and 20. LevelScripted.Enemy
        // reuses these objects by name and creates only the missing ones, such as Enemy4 and
        // Enemy5 in level 1.
        for (int i = 1; i <= 2 + _mission; i++)
        {
            GameObject enemy = LevelPrefabs.Npc(Obj("Enemy" + i), Fraction.Foe);
            enemy.transform.position = new Vector3(0f, 0f, 8f + 4f * i);
            // A yaw of 180 turns each enemy to face -z, back towards the player.
            enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }

        Hud(camera);
        GameObject damageHud = Obj("DamageHUD");
        damageHud.AddComponent<bl_IndicatorManager>();
        damageHud.AddComponent<bl_HudDamageManager>();
        // These three run last because they find Main, Player, PlayerCamera and GameLogic by name.
        LevelCombat.Build(_mission);
        LevelScripted.Build(_mission);
        LevelHelpers.Build();
    }

    /// <summary>
    /// MainProcessLogic and ServiceCanvas; they destroy themselves when the menu's exist.
    /// </summary>
    static void Persistent()
    {
        GameObject root = Obj("MainProcessLogic");
        root.AddComponent<MainProcessLogic>();
        root.AddComponent<InAppManager>();
        root.AddComponent<Monetization>();
        ServiceCanvas service = Add<ServiceCanvas>("ServiceCanvas");
        // The loading screen is made inactive as a child of the service canvas, and the container
        // holds it.
        service.container = new ServiceCanvas.Container { loadingScreen = Add<LoadingScreen>("LoadingScreen", service.transform, false) };
    }

    static void Player()
    {
        GameObject player = Obj("Player");
        player.tag = "Player";
        CharacterMain character = LevelPrefabs.Body(player, CharacterType.PlayerCharacter, Fraction.Friendly);
        character.accuracy = 1f;
        player.AddComponent<PlayerCharacterController>().moveSpeed = new Vector2(3f, 4f);
        player.AddComponent<CharacterMotor>();
        player.AddComponent<GraffityPainter>();
    }

    /// <summary>
    /// Makes a button with no listener of its own, adds controller T to the same object and routes
    /// the click to its OnPress. The return type is BaseController, so callers that need a
    /// ReloadController or ThrowController cast it back; the cast holds because the component added
    /// is T. Passing _active false makes the button start inactive, as Hide does.
    /// </summary>
    static BaseController Control<T>(string _name, Transform _parent, MainController.ControllerType _type, bool _active = true) where T : BaseController
    {
        Button button = Btn(_name, _parent, null, _active);
        T control = button.gameObject.AddComponent<T>();
        control.controllerType = _type;
        button.onClick.AddPersistentListener(control.OnPress);
        return control;
    }

    /// <summary>
    /// The canvas Main: health bar, map, HUD controls (served by MainController), crosshair, messages.
    /// </summary>
    static void Hud(ThirdPersonCamera _camera)
    {
        GameObject main = Obj("Main");
        main.AddComponent<Canvas>();
        main.AddComponent<InGameMenuElementsLogic>().clickSource = main.AddComponent<AudioSource>();
        GameObject healthBar = UI("HealthBar", main.transform);
        healthBar.GetComponent<RectTransform>().sizeDelta = new Vector2(300f, 20f);
        healthBar.AddComponent<HealthChange>();

        IngameMap map = UI("Minimap", main.transform).AddComponent<IngameMap>();
        map.mapPanels = UI("MapPanels", map.transform, false);
        map.mapCamera = Add<Camera>("MapCamera", map.transform).transform;
        Btn("MinimapButton", main.transform, map.ToggleMap);

        GameObject controls = UI("Controls", main.transform);
        controls.AddComponent<CanvasGroup>();
        controls.AddComponent<MainController>().playerCamera = _camera;
        Control<BaseController>("Shoot", controls.transform, MainController.ControllerType.ShootWeapon);
        // Find("Aim") works because Control has just made the child named Aim under controls; the
        // highlight starts hidden.
        Control<BaseController>("Aim", controls.transform, MainController.ControllerType.Aim).highlight = UI("AimHighlight", controls.transform.Find("Aim"), false);
        ReloadController reload = (ReloadController)Control<ReloadController>("Reload", controls.transform, MainController.ControllerType.Reload);
        // Takes the first Text on the button or below it, inactive ones included, before the
        // WeaponIcon image is added.
        reload.roundsText = reload.GetComponentInChildren<Text>(true);
        UI("WeaponIcon", reload.transform).AddComponent<Image>();
        ThrowController grenade = (ThrowController)Control<ThrowController>("Throw", controls.transform, MainController.ControllerType.ThrowGrenade);
        grenade.roundsText = grenade.GetComponentInChildren<Text>(true);
        grenade.gameObject.AddComponent<Animation>().enabled = false;
        Control<BaseController>("ChangeWeapon", controls.transform, MainController.ControllerType.ChangeWeapon);
        Control<BaseController>("Hide", controls.transform, MainController.ControllerType.Hide, false);
        BaseController firstAid = Control<BaseController>("FirstAid", controls.transform, MainController.ControllerType.FirstAid);
        firstAid.gameObject.AddComponent<MedKitTutor>().hint = UI("MedKitHint", firstAid.transform, false);
        GameObject joystick = UI("Joystick", controls.transform);
        joystick.AddComponent<Image>();
        JoysticController stick = joystick.AddComponent<JoysticController>();
        stick.controllerType = MainController.ControllerType.JoysticPosition;
        stick.body = UI("JoystickBody", joystick.transform);
        // Both axis sliders run from -1 to 1 and report to the same OnAxisChange.
        stick.axisX = Slide("JoystickX", joystick.transform, -1f, 1f, stick.OnAxisChange);
        stick.axisY = Slide("JoystickY", joystick.transform, -1f, 1f, stick.OnAxisChange);
        // The camera pad is a slider from -180 to 180 that feeds MainController directly, not
        // through a BaseController.
        Slide("CameraPad", controls.transform, -180f, 180f, controls.GetComponent<MainController>().CameraPadChange);
        Control<BaseController>("PaintGraffity", controls.transform, MainController.ControllerType.PaintGraffity).gameObject.AddComponent<Animation>().enabled = false;

        UI("AimMarker", main.transform).AddComponent<AimMarker>();
        Messages(main);
    }
}
