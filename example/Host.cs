/*
 * Host.cs runs a small headless host for the game's scenes. Start prepares the save directory,
 * registers the text resources, scenes and prefabs, loads MainMenu and runs one frame. Command
 * reads one line of text and acts on it: load, key, drag, click and set change the game and are
 * followed by one PlayerLoop.Frame. The wait command runs the player loop for a given time
 * instead. Show and inspect only read state and print it. Every command that names an object finds
 * it by name through PlayerLoop.FindObject.
 */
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
/// and turns the commands click, set, drag, key, wait, show, inspect, load and quit into input.
/// </summary>
public static class Host
{
    public static void Start(string _dataDir)
    {
        // The loop is reset before anything is registered, so the registrations and the MainMenu
        // load below all happen on the reset state.
        PlayerLoop.Reset();
        // CreateDirectory also creates missing parent folders and does nothing if the folder
        // already exists. Setting persistentDataPath before Register and the first scene load
        // means any code run from them sees the given directory.
        Directory.CreateDirectory(_dataDir);
        Application.persistentDataPath = _dataDir;
        Register();
        SceneManager.LoadScene("MainMenu");
        // One frame right after the load lets the first command see MainMenu's objects.
        PlayerLoop.Frame();
    }

    /// <summary>
    /// Data files under Resources/ become TextAssets under their path without extension.
    /// </summary>
    static void Register()
    {
        // If there is no Resources folder next to the program, an empty array is used and no text
        // resources are registered.
        string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
        foreach (string file in Directory.Exists(resources) ? Directory.GetFiles(resources, "*", SearchOption.AllDirectories) : new string[0])
        {
            // The extension is dropped and backslashes become slashes, so
            // Resources\levels\data.json becomes "levels/data". Two files that differ only by
            // extension map to the same path.
            string path = Path.ChangeExtension(Path.GetRelativePath(resources, file), null).Replace('\\', '/');
            PlayerLoop.RegisterResource(path, new TextAsset(File.ReadAllText(file)));
        }
        // MainMenu gets scene index 0, and missions 1 to 3 take indices 1 to 3.
        PlayerLoop.RegisterScene("MainMenu", 0, MainMenuScene.Build);
        for (int mission = 1; mission <= 3; mission++)
        {
            // The copy is needed because a C# for loop shares one variable across all iterations.
            // Without it, every lambda would read the final value 4 instead of its own mission
            // number.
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
        // The line is split into at most three words, and the third keeps the rest of the line
        // with its spaces. For example, "set Name hello world" gives ["set", "Name", "hello
        // world"], and "drag Stick 10 -5" gives ["drag", "Stick", "10 -5"]. A blank line gives no
        // words and is neither echoed nor run.
        string[] words = _line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        Console.WriteLine("> " + _line.Trim());
        // With only the verb on the line, arg is empty. Parsing an empty or malformed number, or
        // an unknown key name, throws out of Command.
        string arg = words.Length > 1 ? words[1] : string.Empty;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // Wait runs the loop for the given number of seconds and returns without the extra
                // frame. The text is read with the invariant culture, so "0.5" always uses a dot.
                PlayerLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "load":
                SceneManager.LoadScene(arg);
                break;
            case "key":
                // The key name is matched without regard to case, so "space" gives KeyCode.Space.
                PlayerLoop.PressKey(Enum.Parse<KeyCode>(arg, true));
                break;
            case "show":
                Console.WriteLine(Show(arg));
                return true;
            case "inspect":
                Console.WriteLine(Inspect(arg));
                return true;
            case "drag":
                Drag(arg, words.Length > 2 ? words[2] : string.Empty);
                break;
            case "click":
                Click(arg);
                break;
            case "set":
                Set(arg, words.Length > 2 ? words[2] : string.Empty);
                break;
            // Unknown verbs, like show and inspect, return before the frame below, so they never
            // advance the game.
            default:
                Console.WriteLine("unknown command " + words[0]);
                return true;
        }
        // Load, key, drag, click and set fall through to here, so each one is followed by exactly
        // one frame that lets its effects run.
        PlayerLoop.Frame();
        return true;
    }

    /// <summary>
    /// Prints the miss and returns null, so callers can just return.
    /// </summary>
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
        // Inactive objects are refused. Otherwise the handlers would be called directly on a
        // hidden control.
        if (!go.activeInHierarchy)
        {
            Console.WriteLine(_name + " is not active");
            return;
        }
        var pointer = new PointerEventData(EventSystem.current);
        // Every IPointerClickHandler on this object receives the same event. Handlers on parents
        // or children do not, and no raycast is made, so an overlay in front of the object does
        // not block the click.
        foreach (IPointerClickHandler handler in go.GetComponents<IPointerClickHandler>())
            handler.OnPointerClick(pointer);
    }

    /// <summary>
    /// A pointer drag over the object by "DX DY": begin, one move by that delta, end.
    /// </summary>
    public static void Drag(string _name, string _delta)
    {
        GameObject go = Find(_name);
        if (go == null)
            return;
        // The delta needs two numbers: "10 -5" becomes the vector (10, -5). Fewer numbers throw
        // when the second one is read.
        string[] d = _delta.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var pointer = new PointerEventData(EventSystem.current);
        pointer.delta = new Vector2(float.Parse(d[0], CultureInfo.InvariantCulture), float.Parse(d[1], CultureInfo.InvariantCulture));
        // The three phases run in order. Every begin handler runs before any drag handler, and all
        // share one pointer object carrying the same delta.
        foreach (IBeginDragHandler handler in go.GetComponents<IBeginDragHandler>())
            handler.OnBeginDrag(pointer);
        foreach (IDragHandler handler in go.GetComponents<IDragHandler>())
            handler.OnDrag(pointer);
        foreach (IEndDragHandler handler in go.GetComponents<IEndDragHandler>())
            handler.OnEndDrag(pointer);
    }

    public static void Set(string _name, string _value)
    {
        GameObject go = Find(_name);
        if (go == null)
            return;
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        InputField input = go.GetComponent<InputField>();
        // Only one control is set, checked in this order: Slider, then Toggle, then InputField.
        // The toggle accepts "true" or "false" in any letter case.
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
        // FindObject is called directly, not through Find, so a miss comes back as the returned
        // text instead of being printed a second time.
        GameObject go = PlayerLoop.FindObject(_name);
        if (go == null)
            return "no object " + _name;
        var parts = new List<string> { go.activeInHierarchy ? "active" : "inactive" };
        Text text = go.GetComponent<Text>();
        // A Selectable without its own Text reports the first Text among its children, inactive
        // ones included. This covers a button built by SceneKit.Btn, whose label is a child.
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
        // Only objects without a RectTransform, that is, scene objects rather than UI, report a
        // world position. A result looks like "Start: active, text \"Start\", interactable".
        if (!(go.transform is RectTransform))
            parts.Add("at " + go.transform.position);
        return _name + ": " + string.Join(", ", parts);
    }

    static string Number(float _value)
    {
        // At most two decimals with no trailing zeros: 1.5 gives "1.5", 2 gives "2" and 0.333
        // gives "0.33".
        return _value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What the inspector would show: place (a UI object's anchored position), rotation, scale, order
    /// among its siblings, its components (switched-off ones marked), sound, colour, group alpha,
    /// slider fill and 3D label text.
    /// </summary>
    public static string Inspect(string _name)
    {
        GameObject go = PlayerLoop.FindObject(_name);
        if (go == null)
            return "no object " + _name;
        Transform t = go.transform;
        RectTransform rect = t as RectTransform;
        // Scale reports only the x axis. A UI object reports its anchored position rather than its
        // world position.
        var parts = new List<string>
        {
            go.activeInHierarchy ? "active" : "inactive",
            "at " + (rect != null ? rect.anchoredPosition.ToString() : t.position.ToString()),
            "rotation " + t.eulerAngles,
            "scale " + Number(t.localScale.x)
        };
        // The sibling index is shown counting from one, so the second of three children reads
        // "child 2 of 3".
        if (t.parent != null)
            parts.Add("child " + (t.GetSiblingIndex() + 1) + " of " + t.parent.childCount);
        var components = new List<string>();
        foreach (Component c in go.GetComponents<Component>())
        {
            // The Transform, or a RectTransform, is left out because every object has one.
            if (c is Transform)
                continue;
            // Only Behaviours, Colliders and Renderers can be marked "off". Other component kinds
            // are always listed as on.
            bool off = c is Behaviour b ? !b.enabled : c is Collider col ? !col.enabled : c is Renderer r && !r.enabled;
            components.Add(c.GetType().Name + (off ? " off" : ""));
        }
        parts.Add(components.Count == 0 ? "no components" : "components " + string.Join(" ", components));
        AudioSource audio = go.GetComponent<AudioSource>();
        if (audio != null)
        {
            if (audio.clip != null)
                parts.Add("sound " + audio.clip.name + (audio.isPlaying ? " playing" : ""));
            if (audio.oneShotClip != null)
                parts.Add("one-shot " + audio.oneShotClip.name);
            parts.Add("volume " + Number(audio.volume));
        }
        Graphic graphic = go.GetComponent<Graphic>();
        if (graphic != null)
            parts.Add("color " + graphic.color);
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group != null)
            parts.Add("group alpha " + Number(group.alpha));
        Slider slider = go.GetComponent<Slider>();
        // The fill is read as the fill rect's anchorMax.x, the slider's filled fraction.
        if (slider != null && slider.fillRect != null)
            parts.Add("fill " + Number(slider.fillRect.anchorMax.x));
        TextMesh label = go.GetComponent<TextMesh>();
        if (label != null)
            parts.Add("text \"" + label.text + "\"");
        return _name + ": " + string.Join(", ", parts);
    }
}
