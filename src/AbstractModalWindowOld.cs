/*
 * Drives a modal panel with a text question, an optional image and up to three buttons. Instance
 * finds the panel once and caches it in a static field. Every choice method follows the same
 * order: clear the listeners of the buttons it uses, add the caller's event and then
 * hideModalPanel, so the event runs first and the panel then closes. It then sets which buttons
 * and image are visible and calls showModalPanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbstractModalWindowOld : MonoBehaviour
{
    public Text question;
    public Image questionImage;
    public Button button1;
    public Button button2;
    public Button button3;
    public GameObject modalPanelObject;
    public GameObject modalPanelBackground;

    /// <summary>
    /// Cached scene instance. Unity's null check also counts a destroyed panel as missing, so
    /// Instance searches again after the old one is gone.
    /// </summary>
    private static AbstractModalWindowOld modalPanel;

    public static AbstractModalWindowOld Instance()
    {
        if (!modalPanel)
        {
            modalPanel = FindObjectOfType(typeof(AbstractModalWindowOld)) as AbstractModalWindowOld;
            if (!modalPanel)
            {
                Debug.Log("No Active modal panel on scene");
            }
        }
        return modalPanel;
    }

    /// <summary>
    /// Sets the question text and shows all three buttons with no image; this overload needs
    /// questionImage assigned.
    /// </summary>
    public void choice3Buttons(string question, UnityEngine.Events.UnityAction event1,
        UnityEngine.Events.UnityAction event2, UnityEngine.Events.UnityAction event3)
    {

        // Clearing first stops listeners from earlier calls from stacking on the same button.
        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();
        button3.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button2.onClick.AddListener(event2);
        button3.onClick.AddListener(event3);

        button1.onClick.AddListener(hideModalPanel);
        button2.onClick.AddListener(hideModalPanel);
        button3.onClick.AddListener(hideModalPanel);

        this.question.text = question;
        questionImage.gameObject.SetActive(false);
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(true);

        showModalPanel();
    }

    /// <summary>
    /// Same wiring as the overload above, but it leaves the question text as it was and skips a
    /// missing questionImage.
    /// </summary>
    public void choice3Buttons(UnityEngine.Events.UnityAction event1,
        UnityEngine.Events.UnityAction event2, UnityEngine.Events.UnityAction event3)
    {

        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();
        button3.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button2.onClick.AddListener(event2);
        button3.onClick.AddListener(event3);

        button1.onClick.AddListener(hideModalPanel);
        button2.onClick.AddListener(hideModalPanel);
        button3.onClick.AddListener(hideModalPanel);

        if (questionImage != null)
        {
            questionImage.gameObject.SetActive(false);
        }
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(true);

        showModalPanel();
    }


    /// <summary>
    /// Like choice3Buttons, then makes the first two buttons clickable or not from the two flags;
    /// the third keeps its current interactable state.
    /// </summary>
    public void choice3ButtonsCheck(UnityEngine.Events.UnityAction event1,
                                                UnityEngine.Events.UnityAction event2, UnityEngine.Events.UnityAction event3,
                                                bool isSoftButtonAvailiable, bool isHardButtonAvailiable)
    {

        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();
        button3.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button2.onClick.AddListener(event2);
        button3.onClick.AddListener(event3);

        button1.onClick.AddListener(hideModalPanel);
        button2.onClick.AddListener(hideModalPanel);
        button3.onClick.AddListener(hideModalPanel);

        if (questionImage != null)
        {
            questionImage.gameObject.SetActive(false);
        }
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(true);

        button1.interactable = isSoftButtonAvailiable;
        button2.interactable = isHardButtonAvailiable;

        showModalPanel();
    }

    /// <summary>
    /// Shows only the first two buttons. button3's listeners are still cleared, so the hidden
    /// button holds no earlier actions.
    /// </summary>
    public void choice2Buttons(UnityEngine.Events.UnityAction event1, UnityEngine.Events.UnityAction event2)
    {

        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();
        button3.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button2.onClick.AddListener(event2);

        button1.onClick.AddListener(hideModalPanel);
        button2.onClick.AddListener(hideModalPanel);

        questionImage.gameObject.SetActive(false);
        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(false);

        showModalPanel();
    }

    /// <summary>
    /// Single-button variant with text and an image. Only button1 is cleared and shown; buttons 2
    /// and 3 keep their state from the previous call.
    /// </summary>
    public void choice1Button(UnityEngine.Events.UnityAction event1, Sprite image, string text)
    {

        button1.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button1.onClick.AddListener(hideModalPanel);

        this.question.text = text;
        this.questionImage.sprite = image;
        questionImage.gameObject.SetActive(true);
        button1.gameObject.SetActive(true);

        showModalPanel();
    }

    //WITHOUT TEXT
    public void choice1ButtonSimple(UnityEngine.Events.UnityAction event1)
    {

        // Leaves the question text unchanged and hides the image.
        button1.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button1.onClick.AddListener(hideModalPanel);

        questionImage.gameObject.SetActive(false);
        button1.gameObject.SetActive(true);

        showModalPanel();
    }

    //WITH ICON
    public void choice1ButtonSimpleWithIcon(UnityEngine.Events.UnityAction event1, Sprite sprite)
    {

        // Shows the given sprite but keeps the current question text.
        button1.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button1.onClick.AddListener(hideModalPanel);

        questionImage.gameObject.SetActive(true);
        this.questionImage.sprite = sprite;
        button1.gameObject.SetActive(true);

        showModalPanel();
    }

    /// <summary>
    /// With _needToCloseOnAction false, button1 runs event1 and leaves the panel open; button2
    /// always closes it. Only button1's interactable state is set.
    /// </summary>
    public void choice2ButtonsCheck(UnityEngine.Events.UnityAction event1, UnityEngine.Events.UnityAction event2, bool isSoftButtonAvailiable, bool _needToCloseOnAction = true)
    {

        button1.onClick.RemoveAllListeners();
        button2.onClick.RemoveAllListeners();
        button3.onClick.RemoveAllListeners();

        button1.onClick.AddListener(event1);
        button2.onClick.AddListener(event2);

        if (_needToCloseOnAction)
        {
            button1.onClick.AddListener(hideModalPanel);
        }
        button2.onClick.AddListener(hideModalPanel);

        button1.gameObject.SetActive(true);
        button2.gameObject.SetActive(true);
        button3.gameObject.SetActive(false);

        button1.interactable = isSoftButtonAvailiable;

        showModalPanel();
    }

    /// <summary>
    /// Activates the background, then the panel; the fade-in runs only when the panel has an
    /// Animator.
    /// </summary>
    protected virtual void showModalPanel()
    {
        modalPanelBackground.SetActive(true);
        modalPanelObject.SetActive(true);

        if (modalPanelObject.GetComponent<Animator>())
        {
            UIAnimations.objectFadeIn(modalPanelObject);
        }
    }

    /// <summary>
    /// The panel is deactivated before objectFadeOut is called on it.
    /// </summary>
    protected virtual void hideModalPanel()
    {
        modalPanelBackground.SetActive(false);
        disablePanel();

        if (modalPanelObject.GetComponent<Animator>())
        {
            UIAnimations.objectFadeOut(modalPanelObject);
        }
    }

    protected virtual void disablePanel()
    {
        modalPanelObject.SetActive(false);
    }
}
