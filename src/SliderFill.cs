/*
 * Animates a Slider's fill bar. Value changes only set a target, and each frame Update moves the
 * shown value toward it at fillSpeed units per second and sizes the fill through anchorMax.x.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderFill : MonoBehaviour
{
    public float fillSpeed = 1f;

    private Slider      slider;
    private RectTransform fillRect;
    private float targetValue;
    private float curValue;

    private void Awake()
    {
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener((a) => ValueChange());

        fillRect = slider.fillRect;
        targetValue = curValue = slider.value;
    }
    

    public void ValueChange()
    {
        targetValue = slider.value;
    }

    private void Update()
    {
        curValue = Mathf.MoveTowards(curValue,targetValue,Time.deltaTime * fillSpeed);
        
        Vector2 width = fillRect.anchorMax;
        // For example, curValue 5 with maxValue 10 gives anchorMax.x 0.5, and any result outside
        // 0..1 is clamped.
        width.x = Mathf.Clamp01(curValue / slider.maxValue);
        fillRect.anchorMax = width;
    }

}
