/*
 * Shows a modal panel with a localized title and a set of buttons, pausing game time while it is
 * open. Show finds whichever derived window is in the scene and calls ShowModalPanel, which wires
 * each button to hide the panel and then run its action. hideModalPanel puts back the saved time
 * scale, clears every button listener and plays a closing animation before the panel is
 * deactivated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractModalWindow : MonoBehaviour
{
    public GameObject modalPanelObject;
    public GameObject modalPanelBackground;
    public LocLabel title;
    public Button[] buttons;
    /// <summary>
    /// Pairs a localization key for a button label with the action that button runs.
    /// </summary>
    public class ButtonElement
    {
        public string title;
        public Action action;
    }

    /// <summary>
    /// Time scale in force when the panel opened; hideModalPanel puts it back. A second open before
    /// a hide saves 0 here.
    /// </summary>
    private float savedTimeScale;

    public static AbstractModalWindow GetInstance(Type _type)
    {
        // FindObjectOfType also matches derived types, so passing the abstract type finds
        // whichever concrete window is loaded.
        var instance = FindObjectOfType(_type) as AbstractModalWindow;
        if (instance == null)
        {
            Debug.LogError(string.Format("No objects of type {0} in scene", typeof(AbstractModalWindow).ToString()));
        }
        return instance;
    }

    public static void Show(string _title, ButtonElement[] _buttonElements)
    {
        var instance = GetInstance(typeof(AbstractModalWindow));
        instance.ShowModalPanel(_title, _buttonElements);
    }

    protected virtual void ShowModalPanel(string _title, ButtonElement[] _buttonElements, bool ChangeLabels=true)
    {
        // Counts open windows; hideModalPanel subtracts one, so each show needs exactly one
        // matching hide.
        ServiceCanvas.instance.activeWindows += 1;
        savedTimeScale = Time.timeScale;
        Time.timeScale = 0;
        if(ChangeLabels)
        {
            title.key = _title;
            title.languageChanged();
        }

        int buttonsCount = buttons.Length;
        int actionsCount = _buttonElements.Length;

        // Hiding every button first leaves only the used ones visible: with four buttons and two
        // elements, the last two stay off.
        for (int i = 0; i < buttonsCount; i++)
        {
            buttons[i].gameObject.SetActive(false);
        }

        for(int i = 0; i < actionsCount; i++)
        {
            // Elements beyond the last button are logged and dropped.
            if (i >= buttonsCount)
            {
                Debug.Log(string.Format("actions more than buttons count in {0}", name));
                break;
            }
            Button curButton = buttons[i];
            if (ChangeLabels)
            {
                curButton.GetComponentInChildren<LocLabel>(true).key = _buttonElements[i].title;
            }
            // Copied to a local because every lambda shares the loop variable i, and reading
            // _buttonElements[i] inside the closure would see its final value.
            var buttonAction = _buttonElements[i].action;
            // Listeners are only added here; hideModalPanel removes them all. The panel hides
            // before the action runs, so the action may open another window.
            curButton.onClick.AddListener(() => {
                hideModalPanel();
                buttonAction();
            });

            curButton.gameObject.SetActive(true);
        }

        modalPanelBackground.SetActive(true);
        modalPanelObject.SetActive(true);

        Animator anim_obj = modalPanelObject.GetComponent<Animator>();
        if(null != anim_obj)
        {
            anim_obj.Play("ZoominPanelIn");
        }
    }

    protected virtual void hideModalPanel()
    {
        ServiceCanvas.instance.activeWindows -= 1;

        modalPanelBackground.SetActive(false);

        // The wait is half the length of the clip playing now, divided by the state's speed and
        // speed multiplier. It is read before ZoominPanelOut starts. A 1 s clip at speed 1 and
        // multiplier 1 gives 0.5 s; without an Animator it is 0.
        Animator anim = modalPanelObject.GetComponent<Animator>();
        // Вычисляем длину анимации
        float animation_length = anim == null ? 0f :
                                 anim.GetCurrentAnimatorClipInfo(0)[0].clip.length / 
                                 Mathf.Abs(anim.GetCurrentAnimatorStateInfo(0).speed) / 
                                 Math.Abs(anim.GetCurrentAnimatorStateInfo(0).speedMultiplier) / 
                                 2;

        // Restored before the closing coroutine starts, and that coroutine waits in real time.
        Time.timeScale = savedTimeScale;

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].onClick.RemoveAllListeners();
        }

        // Проверяем есть ли аниматор на объекте
        if (modalPanelObject.GetComponent<Animator>())
        {
            // Запускаем анимацию закрытия окна
            anim.Play("ZoominPanelOut");

            // Запускаем корутину, которая дожидается окончания анимации и скрывает панель
            MainProcessLogic.instance.StartCoroutine(Extensions.WaitTime(MainProcessLogic.instance,
                animation_length, () => {

                    modalPanelBackground.SetActive(false);
                    modalPanelObject.SetActive(false);

                }, TimeType.RealTime));
        }
        else
        {
            disablePanel();
        }
    }

    /// <summary>
    /// Used only when the panel has no Animator; otherwise the coroutine deactivates the panel.
    /// </summary>
    protected virtual void disablePanel()
    {
        modalPanelObject.SetActive(false);
    }
}
