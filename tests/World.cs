using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test (no objects, clock at zero, an empty save folder), and the ways the
/// tests drive the game as a player does: README's commands, the objects' texts, the save file.
/// </summary>
public static class World
{
    public static string Fresh()
    {
        string dir = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));
        PlayerLoop.Reset();
        Directory.CreateDirectory(dir);
        Application.persistentDataPath = dir;
        return dir;
    }

    /// <summary>
    /// Starts the game as the example does: the scene MainMenu with a fresh save folder.
    /// </summary>
    public static string StartMenu()
    {
        string dir = Fresh();
        Host.Start(dir);
        return dir;
    }

    /// <summary>
    /// Starts the menu on a save written by _prepare (defaults first), as after an earlier session.
    /// </summary>
    public static string StartWith(Action<GameData> _prepare)
    {
        string dir = Fresh();
        GameData data = new GameData();
        data.resetToDefaults();
        _prepare(data);
        new Service.GameDataFileWork().SaveGameData(data);
        Host.Start(dir);
        return dir;
    }

    public static void Run(params string[] _lines)
    {
        foreach (string line in _lines)
            Host.Command(line);
    }

    public static string Text(string _name)
    {
        return PlayerLoop.FindObject(_name).GetComponentInChildren<Text>(true).text;
    }

    public static bool Active(string _name)
    {
        return PlayerLoop.FindObject(_name).activeInHierarchy;
    }

    public static bool Interactable(string _name)
    {
        return PlayerLoop.FindObject(_name).GetComponent<Selectable>().interactable;
    }

    public static T Find<T>(string _name) where T : Component
    {
        return PlayerLoop.FindObject(_name).GetComponent<T>();
    }

    /// <summary>
    /// The save file as the levels read it.
    /// </summary>
    public static GameData Saved()
    {
        return new Service.GameDataFileWork().LoadGameData();
    }

    /// <summary>
    /// Empty level scenes, so that a level's load shows as the active scene.
    /// </summary>
    public static void RegisterLevels()
    {
        foreach (var scene in Defaults.scenesNamesFromIndex)
            if (scene.Key > 0)
                PlayerLoop.RegisterScene(scene.Value, scene.Key, () => { });
    }

    public static GameObject Find(string _name)
    {
        return PlayerLoop.FindObject(_name);
    }

    public static CharacterMain Character(string _name)
    {
        return Find(_name).GetComponent<CharacterMain>();
    }

    /// <summary>
    /// What _run writes to the log.
    /// </summary>
    public static string Log(Action _run)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { _run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    /// <summary>
    /// The level loaded on the save the menu leaves, changed by _change. A sturdy player (its
    /// health as the inspector holds it) outlives the enemies' fire while a job is checked.
    /// </summary>
    public static CharacterMain Load(string _level, Action<GameData> _change = null, float _playerHealth = 1000f)
    {
        StartMenu();
        var files = new Service.GameDataFileWork();
        GameData data = files.LoadGameData();
        if (_change != null)
            _change(data);
        files.SaveGameData(data);
        Host.Command("load " + _level);
        CharacterMain player = Character("Player");
        player.InitialCharacterHealth = _playerHealth;
        PlayerLoop.Run(1f);
        return player;
    }
}
