/*
 * Scales this panel every frame by screen aspect times canvas reference height divided by the
 * panel width read in Awake. At 16:9, with reference height 1080 and a width of 960, the factor is
 * 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnScreenPanelScaler : MonoBehaviour
{
    public RectTransform windowMeter;
    private float startWindowWidth;
    private float savedHeight;

    private void Awake()
    {
        startWindowWidth = windowMeter.rect.width;
    }

    private void Start()
    {
        Transform canvas = transform.root; 
        CanvasScaler scaler = canvas.GetComponentInChildren<CanvasScaler>();
        savedHeight = scaler.referenceResolution.y;
        SetScale();
    }

    void SetScale()
    {
        float currScreenAspect = (float)Screen.width / (float)Screen.height;
        float factor = currScreenAspect * savedHeight / startWindowWidth;
        transform.localScale = new Vector3(factor, factor, factor);
    }

    void Update()
    {
        SetScale();
    }
}
