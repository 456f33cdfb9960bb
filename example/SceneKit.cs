/*
 * SceneKit.cs gathers shortcuts for building objects in code. A plain object comes from Obj, while
 * UI objects come from UI, which gives them a RectTransform. Controls such as Btn, Slide and Tgl
 * connect their callbacks as persistent listeners. Modal and Messages put these pieces together
 * into a dialog and a set of message texts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Short ways for the scene builders to make objects as the Unity editor would hold them.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string _name, Transform _parent = null, bool _active = true)
    {
        var go = new GameObject(_name);
        if (_parent != null)
            go.transform.SetParent(_parent, false);
        go.SetActive(_active);
        return go;
    }

    public static T Add<T>(string _name, Transform _parent = null, bool _active = true) where T : Component
    {
        return Obj(_name, _parent, _active).AddComponent<T>();
    }

    public static GameObject UI(string _name, Transform _parent, bool _active = true)
    {
        // Creating the object with a RectTransform is what marks it as UI: Host.Show and
        // Host.Inspect tell UI objects from scene objects by this.
        var go = new GameObject(_name, typeof(RectTransform));
        go.transform.SetParent(_parent, false);
        go.SetActive(_active);
        return go;
    }

    public static Text Label(string _name, Transform _parent, string _text = "", bool _active = true)
    {
        Text text = UI(_name, _parent, _active).AddComponent<Text>();
        text.text = _text;
        return text;
    }

    /// <summary>
    /// A button with a label child, its click wired as in the inspector (a persistent listener).
    /// </summary>
    public static Button Btn(string _name, Transform _parent, UnityAction _onClick = null, bool _active = true)
    {
        GameObject go = UI(_name, _parent, _active);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // The label child is named "Text" and shows the button's own name, so Show on a button
        // reports that name until the text is changed.
        Label("Text", go.transform, _name);
        // Without a callback, the button is left with no listener.
        if (_onClick != null)
            button.onClick.AddPersistentListener(_onClick);
        return button;
    }

    public static Slider Slide(string _name, Transform _parent, float _min, float _max, UnityAction<float> _onChange = null, bool _whole = false)
    {
        Slider slider = UI(_name, _parent).AddComponent<Slider>();
        slider.minValue = _min;
        slider.maxValue = _max;
        slider.wholeNumbers = _whole;
        // The fill rect is a child named "Fill". Host.Inspect reads its anchorMax.x as the fill
        // level.
        slider.fillRect = UI("Fill", slider.transform).GetComponent<RectTransform>();
        if (_onChange != null)
            slider.onValueChanged.AddPersistentListener(_onChange);
        return slider;
    }

    public static Toggle Tgl(string _name, Transform _parent, UnityAction<bool> _onChange = null, bool _isOn = false)
    {
        Toggle toggle = UI(_name, _parent).AddComponent<Toggle>();
        // The starting state is assigned before the listener is added, so it is set before
        // anything listens.
        toggle.isOn = _isOn;
        if (_onChange != null)
            toggle.onValueChanged.AddPersistentListener(_onChange);
        return toggle;
    }

    /// <summary>
    /// A UI object with an Animator, for the screens that UIAnimations plays.
    /// </summary>
    public static GameObject Animated(string _name, Transform _parent, bool _active = true)
    {
        GameObject go = UI(_name, _parent, _active);
        // The Animator is added to a UI object, which may start inactive.
        go.AddComponent<Animator>();
        return go;
    }

    public static LocLabel Loc(Text _text, string _key)
    {
        // The LocLabel goes on the same object as the Text and carries the given key.
        LocLabel label = _text.gameObject.AddComponent<LocLabel>();
        label.key = _key;
        return label;
    }

    /// <summary>
    /// A three-button dialog of AbstractModalWindowOld: the window object PrefixWindow holds the
    /// hidden PrefixBackground and PrefixPanel with PrefixQuestion, PrefixImage and PrefixButton1..3.
    /// </summary>
    public static T Modal<T>(string _prefix, Transform _parent, string _question = "") where T : AbstractModalWindowOld
    {
        T window = UI(_prefix + "Window", _parent).AddComponent<T>();
        // The background and the panel start inactive. The question, image and buttons under the
        // panel are active themselves but hidden with it.
        window.modalPanelBackground = UI(_prefix + "Background", window.transform, false);
        window.modalPanelObject = UI(_prefix + "Panel", window.transform, false);
        Transform panel = window.modalPanelObject.transform;
        window.question = Label(_prefix + "Question", panel, _question);
        window.questionImage = UI(_prefix + "Image", panel).AddComponent<Image>();
        // The three buttons are created without callbacks.
        window.button1 = Btn(_prefix + "Button1", panel);
        window.button2 = Btn(_prefix + "Button2", panel);
        window.button3 = Btn(_prefix + "Button3", panel);
        return window;
    }

    /// <summary>
    /// The OnScreenMessager of a canvas with a hidden Text for each kind of message.
    /// </summary>
    public static OnScreenMessager Messages(GameObject _canvas)
    {
        OnScreenMessager messager = _canvas.AddComponent<OnScreenMessager>();
        // All six texts start inactive and empty as direct children of the canvas, one for each
        // kind of message.
        messager.infoText = Label("InfoMessage", _canvas.transform, "", false);
        messager.dialogueText = Label("DialogueMessage", _canvas.transform, "", false);
        messager.dialogueText2 = Label("DialogueMessage2", _canvas.transform, "", false);
        messager.popupText = Label("PopupMessage", _canvas.transform, "", false);
        messager.hudText = Label("HudMessage", _canvas.transform, "", false);
        messager.staticText = Label("StaticMessage", _canvas.transform, "", false);
        return messager;
    }
}
