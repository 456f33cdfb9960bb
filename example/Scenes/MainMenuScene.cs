using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The scene MainMenu as the Unity editor holds it.
/// </summary>
public static class MainMenuScene
{
    public static void Build()
    {
        Camera camera = Add<Camera>("Main Camera");
        camera.tag = "MainCamera";

        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        OnScreenMessager messager = canvas.AddComponent<OnScreenMessager>();
        messager.infoText = Label("InfoMessage", canvas.transform, "", false);
        messager.dialogueText = Label("DialogueMessage", canvas.transform, "", false);
        messager.dialogueText2 = Label("DialogueMessage2", canvas.transform, "", false);
        messager.popupText = Label("PopupMessage", canvas.transform, "", false);
        messager.hudText = Label("HudMessage", canvas.transform, "", false);
        messager.staticText = Label("StaticMessage", canvas.transform, "", false);
    }
}
