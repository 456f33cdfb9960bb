using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The prefabs of the combat jobs that the scripts load by path: the death panels, the wave bots
/// that ScenarioManagerSaved loads by name, and a gang member for AllySpawner.
/// </summary>
public static class LevelCombatPrefabs
{
    /// <summary>
    /// The wave bots (the grunt also loaded by name; the flanker comes from out of view) and the
    /// gang member: a friendly bot that dies, where a companion only falls unconscious.
    /// </summary>
    public static GameObject grunt, flanker, gangster;

    public static void Register()
    {
        grunt = LevelPrefabs.Npc(PlayerLoop.CreateAsset("Grunt"), Fraction.Foe);
        grunt.GetComponent<CharacterMain>().InitialCharacterHealth = 60f;
        grunt.GetComponent<MobAI>().missionsTypeWeight = new List<AIMissionManager.MissionsTypeWeight>
        {
            new AIMissionManager.MissionsTypeWeight { missionType = AIMissionsType.TargetShoot, weight = 2f },
            new AIMissionManager.MissionsTypeWeight { missionType = AIMissionsType.SearchForHide, weight = 1f }
        };
        flanker = LevelPrefabs.Npc(PlayerLoop.CreateAsset("Flanker"), Fraction.Foe);
        flanker.GetComponent<CharacterMain>().InitialCharacterHealth = 60f;
        gangster = LevelPrefabs.Npc(PlayerLoop.CreateAsset("Gangster"), Fraction.Friendly, false);
        PlayerLoop.RegisterResource("gui/panels/deadmodelpanel", DeadPanel());
        PlayerLoop.RegisterResource("gui/panels/donotsurrenderpanel", DoNotSurrender());
        PlayerLoop.RegisterResource("Prefabs/Character/grunt", grunt);
    }

    /// <summary>
    /// The dead panel: progress, revive for hard or soft money, continue (an ad, or replay once the
    /// revives are spent), replay, surrender.
    /// </summary>
    static GameObject DeadPanel()
    {
        GameObject root = PlayerLoop.CreateAsset("DeadModelPanel");
        root.AddComponent<RectTransform>();
        DeadModelPanel panel = root.AddComponent<DeadModelPanel>();
        GameObject window = Animated("DeadModalWindow", root.transform);
        Label("ProgressText", window.transform);
        Label("HardMoneyText", Btn("RevHardButton", window.transform, panel.RevHardButPress).transform);
        Label("SoftMoneyText", Btn("RevSoftButton", window.transform, panel.RevSoftButPress).transform);
        Btn("ContinueBut", window.transform, panel.AddHealthAndGo);
        Btn("ReplayButton", window.transform, panel.Replay);
        Btn("SurrenderButton", window.transform, panel.Surrender);
        return root;
    }

    /// <summary>
    /// The do-not-surrender panel: progress, countdown, revive for an ad, close.
    /// </summary>
    static GameObject DoNotSurrender()
    {
        GameObject root = PlayerLoop.CreateAsset("DoNotSurrenderPanel");
        root.AddComponent<RectTransform>();
        root.AddComponent<Animator>();
        DoNotSurrenderPanel panel = root.AddComponent<DoNotSurrenderPanel>();
        panel.container = new DoNotSurrenderPanel.Container
        {
            progressOnDead = Label("DoNotSurrenderProgress", root.transform),
            timerText = Label("DoNotSurrenderTimer", root.transform)
        };
        Btn("DoNotSurrenderAdButton", root.transform, panel.OnButtonPress);
        Btn("DoNotSurrenderClose", root.transform, panel.OnClosePress);
        return root;
    }
}
