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
        Label("Text", go.transform, _name);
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
        slider.fillRect = UI("Fill", slider.transform).GetComponent<RectTransform>();
        if (_onChange != null)
            slider.onValueChanged.AddPersistentListener(_onChange);
        return slider;
    }
}
