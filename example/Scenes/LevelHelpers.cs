using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The helpers and debug tools of every level scene. On the canvas Main: the fade from black, the
/// flying HUD message, the frame rate dialog, the minimap's radar and switch, the bot debug panel and
/// the small debug panel that F3 shows. In the world: the ambient music, the logo video, the tester,
/// the debug probe and the training dummy.
/// </summary>
public static class LevelHelpers
{
    public static void Build()
    {
        Transform main = PlayerLoop.FindObject("Main").transform;
        main.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920f, 1080f);
        GameObject player = PlayerLoop.FindObject("Player");

        Image black = UI("BlackScreen", main).AddComponent<Image>();
        black.color = Color.black;
        black.gameObject.AddComponent<BlackScreenFader>();

        GameObject hud = main.Find("HudMessage").gameObject;
        hud.AddComponent<Animator>();
        hud.AddComponent<FlyMessage>();

        FrameRate(main);
        Transform minimap = main.Find("Minimap");
        JustRotate radar = UI("MinimapRadar", minimap).AddComponent<JustRotate>();
        radar.targetTransform = radar.transform;
        radar.rotationVector = Vector3.forward;
        radar.speed = 90f;

        Add<AudioSource>("AmbientMusic").gameObject.AddComponent<AmbientMusicSource>().firstClip = Resources.Load<AudioClip>("audio/music/ambient");
        Add<VideoPlayer>("LogoVideo");
        Add<RKTesterScript>("RKTester");

        GameObject probe = Obj("DebugProbe");
        probe.transform.position = new Vector3(4f, 0f, 4f);
        probe.AddComponent<ScriptForDebug>();
        Follower follower = probe.AddComponent<Follower>();

        GameObject cube = Obj("Cube");
        cube.transform.position = new Vector3(0f, 1f, -3f);
        cube.layer = LayerMask.NameToLayer("Ignore Raycast");
        cube.AddComponent<BoxCollider>().isTrigger = true;
        cube.AddComponent<Cube>();

        JustDestroyMe dummy = TrainingDummy(PlayerLoop.FindObject("PlayerCamera"));
        BotDebugPanel(main, () => follower.SetupFollowObject(player), dummy, minimap);
        SmallDebugPanel(main);
    }

    /// <summary>
    /// The frame counter and its frame rate dialog (its first child). The counter's script is
    /// unticked: its Start destroys the counter (the build's switch), while the dialog's buttons call
    /// it all the same.
    /// </summary>
    static void FrameRate(Transform _main)
    {
        GameObject counter = UI("FpsCounter", _main);
        GameObject panel = UI("FrameRatePanel", counter.transform, false);
        counter.AddComponent<Text>().text = "FPS";
        fpsCounter fps = counter.AddComponent<fpsCounter>();
        fps.enabled = false;
        counter.AddComponent<Button>().onClick.AddPersistentListener(fps.OnFPSClick);
        UI("InputField", panel.transform).AddComponent<InputField>();
        Btn("FrameRateOk", panel.transform, fps.Ok);
        Btn("FrameRateClose", panel.transform, fps.ClosePanel);
    }

    /// <summary>
    /// A training dummy 5 m ahead of the player, hidden until its debug toggle: a body whose ragdoll
    /// stands (DebugCharacterScript) with its hit box on while it stands (TurnMyCollider), that stops
    /// shots and takes no damage (DamageDoll, neutral), with a 3D label of its distance to the
    /// player's camera.
    /// </summary>
    static JustDestroyMe TrainingDummy(GameObject _camera)
    {
        GameObject dummy = Obj("TrainingDummy", null, false);
        dummy.transform.position = new Vector3(0f, 0f, 5f);
        LevelPrefabs.Frame(dummy);
        dummy.AddComponent<DebugCharacterScript>();
        dummy.AddComponent<DamageDoll>().fraction = Fraction.Neutral;
        GameObject hips = Obj("mixamorig:Hips", dummy.transform);
        hips.transform.localPosition = new Vector3(0f, 1f, 0f);
        hips.AddComponent<Rigidbody>().isKinematic = true;
        hips.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.5f, 0.3f);
        GameObject hitBox = Obj("DummyHitBox", dummy.transform);
        hitBox.transform.localPosition = new Vector3(0f, 1f, 0f);
        hitBox.AddComponent<BoxCollider>().size = new Vector3(0.8f, 2f, 0.8f);
        hitBox.AddComponent<TurnMyCollider>();
        Obj("mixamorig:HeadTop_End", dummy.transform).transform.localPosition = new Vector3(0f, 1.85f, 0f);
        TargetScript target = Obj("DummyLabel", dummy.transform).AddComponent<TargetScript>();
        target.transform.localPosition = new Vector3(0f, 2.2f, 0f);
        target.text = target.gameObject.AddComponent<TextMesh>();
        target.view = _camera;
        return dummy.AddComponent<JustDestroyMe>();
    }

    /// <summary>
    /// The bot debug panel: +enemy (a single-click button) and +ally at their born zones with the
    /// counts, the dummy and pause toggles, the probe's follow button and the minimap switch, in a
    /// scroll view that a drag on its buttons moves.
    /// </summary>
    static void BotDebugPanel(Transform _main, UnityEngine.Events.UnityAction _follow, JustDestroyMe _dummy, Transform _minimap)
    {
        GameObject panel = UI("BotDebugPanel", _main);
        AddBotDebugPanel bots = panel.AddComponent<AddBotDebugPanel>();
        bots.enemyPrefab = Resources.Load<GameObject>("prefabs/debug/enemy");
        bots.friendPrefab = Resources.Load<GameObject>("prefabs/debug/ally");
        bots.enemyBornZOne = Add<SpawnPointScript>("EnemyBornZone");
        bots.enemyBornZOne.transform.position = new Vector3(-6f, 0f, 14f);
        bots.friendlyBornZone = Add<SpawnPointScript>("AllyBornZone");
        bots.friendlyBornZone.transform.position = new Vector3(-2f, 0f, -1f);

        ScrollRect scroll = UI("DebugScroll", panel.transform).AddComponent<ScrollRect>();
        scroll.content = UI("DebugScrollContent", scroll.transform).GetComponent<RectTransform>();
        Transform content = scroll.content;
        UIButtonSingleClick addEnemy = UI("AddEnemyButton", content).AddComponent<UIButtonSingleClick>();
        Label("Text", addEnemy.transform, "+enemy");
        addEnemy.onClick.AddPersistentListener(bots.PlusOneEnemy);
        Button addAlly = Btn("AddAllyButton", content, bots.PlusOneAlly);
        addEnemy.gameObject.AddComponent<FixScrollRect>().MainScroll = scroll;
        addAlly.gameObject.AddComponent<FixScrollRect>().MainScroll = scroll;
        bots.enemyCountTxt = Label("EnemyCount", content, "0 foes");
        bots.friendlyCountTxt = Label("AllyCount", content, "0 allies");

        Tgl("DummyToggle", content, _dummy.TurnMe);
        Tgl("PauseToggle", content, panel.AddComponent<JustDestroyMe>().SetPause);
        Btn("ProbeFollowButton", content, _follow);
        MinimapSwitch(content, _minimap);
    }

    /// <summary>
    /// An on/off slider switch (its fill slides, the On/Off label and colours follow) that shows or
    /// hides the minimap through its canvas group's alpha.
    /// </summary>
    static void MinimapSwitch(Transform _parent, Transform _minimap)
    {
        CanvasGroup group = _minimap.gameObject.AddComponent<CanvasGroup>();
        Slider slider = Slide("MinimapSwitch", _parent, 0f, 1f, v => group.alpha = v, true);
        slider.value = 1f;
        slider.gameObject.AddComponent<SliderFill>().fillSpeed = 2f;
        LabelSlider label = slider.gameObject.AddComponent<LabelSlider>();
        label.sliderHandle = UI("MinimapSwitchHandle", slider.transform).AddComponent<Image>();
        label.sliderBackground = UI("MinimapSwitchBackground", slider.transform).AddComponent<Image>();
        label.sliderTextOn = Label("MinimapSwitchOn", slider.transform, "On").gameObject;
        label.sliderTextOff = Label("MinimapSwitchOff", slider.transform, "Off").gameObject;
        label.enabledColor = new Color32(0, 200, 0, 255);
        label.backgroundEnabled = new Color32(200, 255, 200, 255);
        label.disabledColor = new Color32(128, 128, 128, 255);
    }

    /// <summary>
    /// The small debug settings panel (the player's AutoFire distances), hidden until F3 (the
    /// DebugSwitch messenger) shows it and pauses the game; it comes to the front when shown and is
    /// scaled to the screen's width.
    /// </summary>
    static void SmallDebugPanel(Transform _main)
    {
        GameObject panel = UI("SmallDebugPanel", _main, false);
        panel.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 720f);
        SmallDebugSettingsPanel settings = panel.AddComponent<SmallDebugSettingsPanel>();
        settings.threshold = UI("AutoFireThreshold", panel.transform).AddComponent<InputField>();
        settings.normal = UI("AutoFireNormal", panel.transform).AddComponent<InputField>();
        settings.aimed = UI("AutoFireAimed", panel.transform).AddComponent<InputField>();
        panel.AddComponent<OnScreenPanelScaler>().windowMeter = panel.GetComponent<RectTransform>();
        panel.AddComponent<UIBringToFront>();
        Add<Messenger>("DebugSwitch", _main).onStateChange.AddPersistentListener(settings.OnMSGStateChange);
    }
}
