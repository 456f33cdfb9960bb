using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity plays: registers the scenes and resources, loads scenes, runs frames
/// and turns the commands click, set, key, wait, show, load and quit into input.
/// </summary>
public static class Host
{
    public static void Start(string _dataDir)
    {
        PlayerLoop.Reset();
        Directory.CreateDirectory(_dataDir);
        Application.persistentDataPath = _dataDir;
        Register();
        SceneManager.LoadScene("MainMenu");
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Data files under Resources/ become TextAssets under their path without extension.
    /// </summary>
    static void Register()
    {
        string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string file in Directory.Exists(resources) ? Directory.GetFiles(resources, "*", SearchOption.AllDirectories) : new string[0])
        {
            string path = Path.ChangeExtension(Path.GetRelativePath(resources, file), null).Replace('\\', '/');
            PlayerLoop.RegisterResource(path, new TextAsset(File.ReadAllText(file)));
        }
        PlayerLoop.RegisterScene("MainMenu", 0, MainMenuScene.Build);
        for (int mission = 1; mission <= 3; mission++)
        {
            int level = mission;
            PlayerLoop.RegisterScene(Service.SceneLoader.GenerateLevelName(1, level), level, () => LevelScene.Build(level));
        }
        LevelPrefabs.Register();
    }

    /// <summary>
    /// Runs one command line; false at quit.
    /// </summary>
    public static bool Command(string _line)
    {
        string[] words = _line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + _line.Trim());
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                PlayerLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "load":
                SceneManager.LoadScene(arg);
                break;
            case "key":
                PlayerLoop.PressKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "show":
                Console.WriteLine(Show(arg));
                return true;
            case "click":
                Click(arg);
                break;
            case "set":
                Set(arg, words.Length > 2 ? words[2] : string.Empty);
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                return true;
        }
        PlayerLoop.Frame();
        return true;
    }

    static GameObject Find(string _name)
    {
        GameObject go = PlayerLoop.FindObject(_name);
        if (go == null)
            Console.WriteLine("no object " + _name);
        return go;
    }

    /// <summary>
    /// A pointer click on the object's Button or Toggle, as the event system delivers it.
    /// </summary>
    public static void Click(string _name)
    {
        GameObject go = Find(_name);
        if (go == null)
            return;
        if (!go.activeInHierarchy)
        {
            Console.WriteLine(_name + " is not active");
            return;
        }
        var pointer = new PointerEventData(EventSystem.current);
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(pointer);
    }

    public static void Set(string _name, string _value)
    {
        GameObject go = Find(_name);
        if (go == null)
            return;
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        InputField input = go.GetComponent<InputField>();
        if (slider != null)
            slider.value = float.Parse(_value, CultureInfo.InvariantCulture);
        else if (toggle != null)
            toggle.isOn = bool.Parse(_value);
        else if (input != null)
            input.text = _value;
        else
            Console.WriteLine(_name + " has no Slider, Toggle or InputField");
    }

    /// <summary>
    /// The object's state: active, text, value, toggle state, interactable; a scene object's position.
    /// </summary>
    public static string Show(string _name)
    {
        GameObject go = PlayerLoop.FindObject(_name);
        if (go == null)
            return "no object " + _name;
        var parts = new List<string> { go.activeInHierarchy ? "active" : "inactive" };
        Text text = go.GetComponent<Text>();
        if (text == null && go.GetComponent<Selectable>() != null)
            text = go.GetComponentInChildren<Text>(true);
        if (text != null)
            parts.Add("text \"" + text.text + "\"");
        InputField input = go.GetComponent<InputField>();
        if (input != null)
            parts.Add("input \"" + input.text + "\"");
        Slider slider = go.GetComponent<Slider>();
        if (slider != null)
            parts.Add("value " + slider.value.ToString(CultureInfo.InvariantCulture));
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
            parts.Add(toggle.isOn ? "on" : "off");
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null)
            parts.Add(selectable.interactable ? "interactable" : "not interactable");
        if (!(go.transform is RectTransform))
            parts.Add("at " + go.transform.position);
        return _name + ": " + string.Join(", ", parts);
    }
}
