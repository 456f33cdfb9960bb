using ThirdPersonCover;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The scripted content of the level scenes: in every level the pause menu (GameMenuView) and the
/// in-game modal window; in level_1001 the comic and the first level's Tutorial with its bots,
/// cover, marker and arrows; in level_1002 the graffiti wall with Tutorial2ndLevel's marker.
/// </summary>
public static class LevelScripted
{
    public static void Build(int _mission)
    {
        Transform main = PlayerLoop.FindObject("Main").transform;
        InGameGUIModalWindow modal = Modal<InGameGUIModalWindow>("InGameModal", main);
        modal.modalPanelObject.AddComponent<Animator>();
        modal.button1.onClick.AddPersistentListener(modal.ClickSound);
        modal.button2.onClick.AddPersistentListener(modal.ClickSound);
        GameMenu(main);
        if (_mission == 1)
            FirstLevelTutorial(Comics());
        if (_mission == 2)
            Graffiti();
    }

    /// <summary>
    /// The pause button on the HUD, and the canvas GameMenu with the paused menu and its settings.
    /// </summary>
    static void GameMenu(Transform _main)
    {
        GameObject canvas = Obj("GameMenu");
        canvas.AddComponent<Canvas>();
        GameMenuView view = canvas.AddComponent<GameMenuView>();
        Btn("PauseButton", _main, view.PausePressed);
        view.menuScreen = UI("GameMenuPanel", canvas.transform, false);
        Btn("ResumeButton", view.menuScreen.transform, view.BackPressed);
        Btn("GameSettingsButton", view.menuScreen.transform, view.SettingsPressed);
        Btn("ToMainMenuButton", view.menuScreen.transform, view.MainMenuPressed);
        view.settingsScreen = UI("GameSettingsPanel", canvas.transform, false);
        Btn("GameSettingsBack", view.settingsScreen.transform, view.BackPressed);
    }

    /// <summary>
    /// The comic over the level: its own camera and canvas (the level's cut scene, IntroObject),
    /// Play and Skip; either one also turns the tutorial on, as the inspector wires it.
    /// </summary>
    static GameObject Comics()
    {
        ComicsEnabler comics = Add<ComicsEnabler>("Comics");
        comics.inGameCamera = PlayerLoop.FindObject("PlayerCamera");
        comics.comicsCamera = Add<Camera>("ComicsCamera", comics.transform, false).gameObject;
        comics.comicsCanvas = Obj("ComicsCanvas", comics.transform, false);
        comics.comicsCanvas.AddComponent<Canvas>();
        comics.comicsCanvas.AddComponent<IntroObject>();
        GameObject tutorial = Obj("Tutorial", PlayerLoop.FindObject("GameLogic").transform, false);
        Btn("ComicsPlay", comics.comicsCanvas.transform, comics.PlayButtonClicked).onClick.AddPersistentListener(() => tutorial.SetActive(true));
        Btn("ComicsSkip", comics.comicsCanvas.transform, comics.SkipComics).onClick.AddPersistentListener(() => tutorial.SetActive(true));
        return tutorial;
    }

    static CharacterMain Enemy(string _name, float _x, float _z)
    {
        GameObject enemy = PlayerLoop.FindObject(_name) ?? LevelPrefabs.Npc(Obj(_name), Fraction.Foe);
        enemy.transform.position = new Vector3(_x, 0f, _z);
        enemy.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        // They hold their places and shoot from there.
        enemy.GetComponent<RootCharacterController>().moveSpeed = Vector2.zero;
        return enemy.GetComponent<CharacterMain>();
    }

    /// <summary>
    /// The first level's tutorial: Enemy1 straight ahead (bot1), the cover 4 m ahead with its marker
    /// and borders, Enemy2 (bot2) in aimed range from the cover, Enemy4 and Enemy5 (bot4, bot5)
    /// close together for the grenade, and Enemy3, the level's last enemy, that the cover's trigger
    /// brings in (the tutorial counts it).
    /// </summary>
    static void FirstLevelTutorial(GameObject _tutorial)
    {
        GameObject player = PlayerLoop.FindObject("Player");
        Tutorial.Container container = new Tutorial.Container
        {
            bot1 = Enemy("Enemy1", 0f, 17f),
            bot2 = Enemy("Enemy2", 3f, 24f),
            bot4 = Enemy("Enemy4", 2f, 17f),
            bot5 = Enemy("Enemy5", 4f, 17f),
            autoFire = player.AddComponent<AutoFire>(),
            Marker1 = Obj("CoverMarker", null, false),
            borders1 = Obj("CoverBorders", null, false),
            arrow1 = UI("Arrow1", PlayerLoop.FindObject("Main").transform, false),
            arrow2 = UI("Arrow2", PlayerLoop.FindObject("Main").transform, false),
            coverPlace = Obj("CoverPlace")
        };
        container.bot4.gameObject.SetActive(false);
        container.bot5.gameObject.SetActive(false);
        GameObject enemy3 = Enemy("Enemy3", 3f, 28f).gameObject;
        enemy3.SetActive(false);

        container.coverPlace.transform.position = new Vector3(3f, 0f, 4f);
        container.coverPlace.AddComponent<Cover>();
        BoxCollider area = container.coverPlace.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.center = new Vector3(0f, 1f, 0f);
        area.size = new Vector3(3f, 2f, 2f);
        container.coverPlace.AddComponent<EventTrigger>().onActivation.AddPersistentListener(_ => enemy3.SetActive(true));
        container.Marker1.transform.position = container.coverPlace.transform.position;

        _tutorial.AddComponent<Tutorial>().container = container;
    }

    /// <summary>
    /// A graffiti wall painted looking along its forward, with its trigger area in front of it (on
    /// the Ignore Raycast layer, as the level's other zones, so that the bots see through it), its
    /// spot and painting, and the tutorial's marker in the area.
    /// </summary>
    static GraffityObject Wall(int _index, Vector3 _position, float _yaw, out GameObject _marker)
    {
        GraffityObject wall = Add<GraffityObject>("GraffitiWall" + _index);
        wall.transform.position = _position;
        wall.transform.rotation = Quaternion.Euler(0f, _yaw, 0f);
        wall.spotMarker = Obj("GraffitiSpot" + _index, wall.transform);
        wall.painting = Obj("GraffitiPainting" + _index, wall.transform).transform;
        wall.painting.localScale = Vector3.zero;
        GameObject area = Obj("GraffitiArea" + _index, wall.transform);
        area.transform.localPosition = new Vector3(0f, 0f, -1.5f);
        area.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider trigger = area.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.center = new Vector3(0f, 1f, 0f);
        trigger.size = new Vector3(3f, 2f, 2f);
        area.AddComponent<TriggerSwitcher>();
        _marker = Add<MoveMarker>("GraffitiMarker" + _index, null, false).gameObject;
        _marker.transform.position = area.transform.position;
        return wall;
    }

    /// <summary>
    /// Tutorial2ndLevel's two walls: the first one 2 m to the player's right (painted looking along
    /// +x), the second 7 m ahead (painted looking along +z, towards the enemies).
    /// </summary>
    static void Graffiti()
    {
        GameObject marker1, marker2;
        GraffityObject wall1 = Wall(1, new Vector3(2f, 0f, 0f), 90f, out marker1);
        GraffityObject wall2 = Wall(2, new Vector3(0f, 0f, 7f), 0f, out marker2);
        Add<Tutorial2ndLevel>("Tutorial2ndLevel").container = new Tutorial2ndLevel.Container
        {
            marker = new[] { marker1, marker2 },
            graffity = new[] { wall1, wall2 }
        };
    }
}
