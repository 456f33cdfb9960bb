/*
 * Styles a Slider as an on/off switch. Each frame it picks the on or off label by whether the
 * value is zero, and it eases the handle and background colours toward the matching palette.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent (typeof (Slider))]
public class LabelSlider : MonoBehaviour
{

    public Color32 backgroundEnabled;
    public Color32 enabledColor;
    public Color32 disabledColor;

    /// <summary>
    /// This is not a duration. It is multiplied by Time.deltaTime to give the Lerp fraction, so at
    /// 0.5 and 60 fps each frame closes about 0.8% of the remaining colour gap.
    /// </summary>
    public float switchTime = 0.5f;

    public Image sliderHandle;
    public Image sliderBackground;

    public GameObject sliderTextOn;
    public GameObject sliderTextOff;

    Slider slider;


    void Start()
    {
        slider = gameObject.GetComponent<Slider>();
        toggleState();
    }

    public void toggleState()
    {

        // Does nothing until Start has cached the slider. Any nonzero value, not only 1, counts as
        // on.
        if (slider != null)
            if (slider.value == 0)
            {
                sliderTextOff.SetActive(true);
                sliderTextOn.SetActive(false);
                setInactiveView();
            }

            else
            {
                sliderTextOff.SetActive(false);
                sliderTextOn.SetActive(true);
                setActiveView();
            }
    }


    void Update ()
    {
        toggleState();
	}


    void setActiveView ()
    {
        sliderHandle.color = Color.Lerp(sliderHandle.color, enabledColor, switchTime * Time.deltaTime);
        sliderBackground.color = Color.Lerp(sliderBackground.color, backgroundEnabled, switchTime * Time.deltaTime);
    }

    void setInactiveView ()
    {
        sliderHandle.color = Color.Lerp(sliderHandle.color, disabledColor, switchTime * Time.deltaTime);
        sliderBackground.color = Color.Lerp(sliderBackground.color, disabledColor, switchTime * Time.deltaTime);
    }
}
