using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu as a player drives it: README's commands, the objects' texts and the save file.
/// </summary>
public static class Menu
{
    /// <summary>
    /// Starts the menu on a save written by _prepare (defaults first), as after an earlier session.
    /// </summary>
    public static string StartWith(Action<GameData> _prepare)
    {
        string dir = World.Fresh();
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
}
