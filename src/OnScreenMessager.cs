using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On-screen messages of the active scene. Each kind of message has its own Text on the canvas;
/// every message is also written to the log.
/// </summary>
public class OnScreenMessager : MonoBehaviour
{
    public Text infoText;
    public Text dialogueText;
    public Text dialogueText2;
    public Text popupText;
    public Text hudText;
    public Text staticText;

    const float AUTO_CLOSE_TIME = 3f;

    static OnScreenMessager instance
    {
        get { return FindObjectOfType<OnScreenMessager>(); }
    }

    static void Show(Text _label, string _kind, string _msg, Color _color)
    {
        Debug.Log(_kind + ": " + _msg);
        if (_label == null)
            return;
        _label.text = _msg;
        _label.color = _color;
        _label.gameObject.SetActive(true);
    }

    static void Hide(Text _label)
    {
        if (_label != null)
            _label.gameObject.SetActive(false);
    }

    /// <summary>
    /// With _autoClose the message box closes itself after a few seconds; otherwise it stays
    /// until CloseMessageBox.
    /// </summary>
    public static void InfoMessage(string _msg, bool _autoClose)
    {
        var messager = instance;
        Show(messager ? messager.infoText : null, "Info", _msg, Color.white);
        if (_autoClose && messager)
            CloseMessageBox(AUTO_CLOSE_TIME);
    }

    public static void DialogueMessage(string _msg)
    {
        var messager = instance;
        Show(messager ? messager.dialogueText : null, "Dialogue", _msg, Color.white);
    }

    public static void DialogueMessage2(string _msg)
    {
        var messager = instance;
        Show(messager ? messager.dialogueText2 : null, "Dialogue2", _msg, Color.white);
    }

    public static void PopupMessage(string _msg, Color _color)
    {
        var messager = instance;
        Show(messager ? messager.popupText : null, "Popup", _msg, _color);
    }

    /// <summary>
    /// A HUD label that carries a FlyMessage shows the message flying (its start animation).
    /// </summary>
    public static void FromHudMesssage(string _msg, Color _color)
    {
        var messager = instance;
        FlyMessage fly = messager && messager.hudText ? messager.hudText.GetComponent<FlyMessage>() : null;
        if (fly == null)
        {
            Show(messager ? messager.hudText : null, "Hud", _msg, _color);
            return;
        }
        Debug.Log("Hud: " + _msg);
        fly.StartShow(_msg, _color);
    }

    public static void StaticMessage(string _msg, Color _color)
    {
        var messager = instance;
        Show(messager ? messager.staticText : null, "Static", _msg, _color);
    }

    public static void CloseMessageBox()
    {
        var messager = instance;
        if (messager)
            Hide(messager.infoText);
    }

    public static void CloseMessageBox(float _delay)
    {
        var messager = instance;
        if (messager)
            messager.StartCoroutine(messager.CloseInfoAfter(_delay));
    }

    IEnumerator CloseInfoAfter(float _delay)
    {
        yield return new WaitForSecondsRealtime(_delay);
        Hide(infoText);
    }

    public static void CloseStaticMessage()
    {
        var messager = instance;
        if (messager)
            Hide(messager.staticText);
    }
}
