/*
 * Highlights the HorizontalScrollSnap's current screen button each frame. Only the button whose
 * index equals CurrentScreen() is interactable; its scale eases toward maxScale and its pivot y is
 * set to maxPivot, while all other buttons ease toward minScale with minPivot. Start schedules a
 * single NextScreen call 0.2 s later, guarded by scrolled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScrollViewController : MonoBehaviour
{
    /// <summary>
    /// Array indices must match the view's screen indices, and each entry needs a Button and a
    /// RectTransform.
    /// </summary>
    public GameObject[] buttons;
    public HorizontalScrollSnap view;
    public float minScale, maxScale;
    public float minPivot, maxPivot;
    public float transitionSpeed;
    bool scrolled;


    // Start is called before the first frame update
    void Start()
    {
        if (!scrolled)
        {
            // Invoke looks the method up by name, so renaming next breaks the call without a
            // compile error.
            Invoke("next", 0.2f);
        }

    }

    void next()
    {
        if (!scrolled)
        {
            view.NextScreen();
            scrolled = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int x = 0; x < buttons.Length; x++)
        {
            if (x == view.CurrentScreen())
            {
                buttons[x].GetComponent<Button>().interactable = true;
                // The lerp factor is deltaTime × transitionSpeed: at 60 fps with a speed of 10, t
                // ≈ 0.167, so each frame closes about a sixth of the remaining gap; if t goes
                // above 1, Lerp clamps it and the scale snaps.
                buttons[x].gameObject.GetComponent<Transform>().localScale = Vector3.Lerp(buttons[x].gameObject.GetComponent<Transform>().localScale, new Vector3(maxScale, maxScale, maxScale), Time.deltaTime * transitionSpeed);
                buttons[x].gameObject.GetComponent<RectTransform>().pivot = new Vector2(buttons[x].gameObject.GetComponent<RectTransform>().pivot.x, maxPivot);
            }
            else
            {
                buttons[x].GetComponent<Button>().interactable = false;
                buttons[x].gameObject.GetComponent<Transform>().localScale = Vector3.Lerp(buttons[x].gameObject.GetComponent<Transform>().localScale, new Vector3(minScale, minScale, minScale), Time.deltaTime * transitionSpeed);
                buttons[x].gameObject.GetComponent<RectTransform>().pivot = new Vector2(buttons[x].gameObject.GetComponent<RectTransform>().pivot.x, minPivot);
            }
        }
    }
}
