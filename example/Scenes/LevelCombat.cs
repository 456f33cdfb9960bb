using System.Collections.Generic;
using ThirdPersonCover;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The combat content of the level scenes. level_1002: the waves of ScenarioManager (Waves, Ambush
/// with AmbushTrigger), the ally spawner (AllySpawner, points AllyPoint1..6) and a companion
/// (Companion). level_1003: the boss (Boss, with its health trigger) and the wave of
/// ScenarioManagerSaved (SavedWaves).
/// </summary>
public static class LevelCombat
{
    public static void Build(int _mission)
    {
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        if (_mission == 2)
        {
            Waves();
            Allies(player);
        }
        if (_mission == 3)
        {
            Boss();
            SavedWaves();
        }
    }

    static GameObject Point(string _name, float _x, float _z)
    {
        GameObject point = Obj(_name);
        point.transform.position = new Vector3(_x, 0f, _z);
        point.AddComponent<SpawnPointScript>();
        return point;
    }

    static void Zone(GameObject _go, float _z, float _width = 6f)
    {
        _go.transform.position = new Vector3(0f, 0f, _z);
        _go.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider zone = _go.AddComponent<BoxCollider>();
        zone.isTrigger = true;
        zone.center = Vector3.up;
        zone.size = new Vector3(_width, 2f, 2f);
    }

    static ScenarioManager.Wave Wave(GameObject _bot, bool _inOrder, int _count, params GameObject[] _points)
    {
        return new ScenarioManager.Wave
        {
            SpawnPointsInOrder = _inOrder,
            onStartWaveAction = new ScenarioManager.ScenarioEvent(),
            spawnPoints = new List<GameObject>(_points),
            BotsType = _bot,
            pauseBeforeStartWave = 1f,
            pauseAfterWave = 2f,
            delayBetweenSpawns = 0.5f,
            botsCount = _count
        };
    }

    /// <summary>
    /// Waves: two waves counted in the kill target from the start, two grunts at the points ahead in
    /// turn, then a flanker at a random point out of the player's view (behind, never WavePoint3
    /// that the player sees). Ambush: its wave comes from AmbushTrigger, 3 m ahead, and counts as it
    /// is born; the trigger closes when the waves are over. Grunts may hide in WaveCover.
    /// </summary>
    static void Waves()
    {
        GameObject ahead = Point("WavePoint1", 0f, 30f);
        GameObject farther = Point("WavePoint2", 0f, 36f);
        GameObject right = Point("WavePoint3", 6f, 20f);
        GameObject behind = Point("WavePoint4", 0f, -25f);

        GameObject cover = Obj("WaveCover");
        Zone(cover, 13f, 2f);
        cover.AddComponent<Cover>();

        ScenarioManager waves = Manager("Waves", ScenarioManager.CountCondition.Always);
        waves.Waves.Add(Wave(LevelCombatPrefabs.grunt, true, 2, ahead, farther));
        waves.Waves.Add(Wave(LevelCombatPrefabs.flanker, false, 1, right, behind));

        ScenarioManager ambush = Manager("Ambush", ScenarioManager.CountCondition.WhenBorned);
        GameObject trigger = Obj("AmbushTrigger");
        Zone(trigger, 3f);
        NewWaveEventTrigger addWave = trigger.AddComponent<NewWaveEventTrigger>();
        addWave.wave = Wave(LevelCombatPrefabs.grunt, true, 1, ahead);
        addWave.onActivation.AddPersistentListener(ambush.AddWave);
        waves.endWavesEvent.AddPersistentListener(_manager => trigger.SetActive(false));
    }

    static ScenarioManager Manager(string _name, ScenarioManager.CountCondition _count)
    {
        ScenarioManager manager = Add<ScenarioManager>(_name);
        manager.countMobsForEndOfGame = _count;
        manager.Waves = new List<ScenarioManager.Wave>();
        manager.endWavesEvent = new ScenarioManager.ScenarioEvent();
        return manager;
    }

    /// <summary>
    /// The gang (as many as the saved data holds, up to 6) at the points behind the player, and a
    /// companion behind to its left that fires from afar; all follow the player.
    /// </summary>
    static void Allies(Transform _player)
    {
        AllySpawner spawner = Add<AllySpawner>("AllySpawner");
        spawner.alliesPrefabs = new[] { LevelCombatPrefabs.gangster };
        for (int i = 0; i < 6; i++)
        {
            GameObject point = Obj("AllyPoint" + (i + 1), spawner.transform);
            point.transform.position = new Vector3((i % 2 == 0 ? -2f : 2f) * (1 + i / 2), 0f, -2f - i / 2);
        }

        GameObject companion = LevelPrefabs.Npc(Obj("Companion"), Fraction.Friendly);
        companion.transform.position = new Vector3(-3f, 0f, -8f);
        MobAI ai = companion.GetComponent<MobAI>();
        ai.globalDefendOrFollowTarget = _player;
        ai.FireDistance = 40f;
    }

    /// <summary>
    /// The boss stands ahead of the enemies; below a third of its health (100 of 300) it is invulnerable
    /// for a while (CharacterHealthTrigger).
    /// </summary>
    static void Boss()
    {
        GameObject boss = LevelPrefabs.Npc(Obj("Boss"), Fraction.Foe);
        boss.transform.position = new Vector3(0f, 0f, 8f);
        boss.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        CharacterMain character = boss.GetComponent<CharacterMain>();
        character.InitialCharacterHealth = 200f;
        character.expForKill = 500;
        boss.AddComponent<BossComponent>();
        CharacterHealthTrigger lowHealth = boss.AddComponent<CharacterHealthTrigger>();
        lowHealth.healthMargin = 100f;
        lowHealth.characterHealthTrigger = new CharacterHealthTrigger.EventTriggerCharacterHealth();
        lowHealth.characterHealthTrigger.AddPersistentListener(character.SetInvulnerabilityDelay);
    }

    /// <summary>
    /// A wave of two bots named by resource, counted as they are born, at the points ahead in turn;
    /// it starts when the player walks into the trigger 4 m ahead.
    /// </summary>
    static void SavedWaves()
    {
        GameObject manager = Obj("SavedWaves");
        Zone(manager, 4f);
        manager.AddComponent<NewWaveEventTrigger>();
        ScenarioManagerSaved waves = manager.AddComponent<ScenarioManagerSaved>();
        waves.countMobsForEndOfGame = false;
        waves.endWavesEvent = new ScenarioManagerSaved.ScenarioEvent();
        waves.Waves = new List<ScenarioManagerSaved.Wave>
        {
            new ScenarioManagerSaved.Wave
            {
                SpawnPointsInOrder = true,
                onStartWaveAction = new ScenarioManagerSaved.ScenarioEvent(),
                spawnPoints = new List<GameObject> { Point("SavedPoint1", 0f, 32f), Point("SavedPoint2", 0f, 36f) },
                BotsType = "grunt",
                pauseBeforeStartWave = 1f,
                delayBetweenSpawns = 0.5f,
                botsCount = 2
            }
        };
    }
}
