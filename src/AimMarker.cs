using UnityEngine;

/// <summary>
/// The crosshair; it grows for a moment when a shot hits.
/// </summary>
public class AimMarker : MonoBehaviour
{
    public float zoomScale = 1.5f;
    public float zoomTime = 0.2f;

    static AimMarker instance;
    float zoomEnd;

    void Awake()
    {
        instance = this;
    }

    public static void ZoomMarker()
    {
        if (instance == null)
            return;
        instance.zoomEnd = Time.time + instance.zoomTime;
        instance.transform.localScale = Vector3.one * instance.zoomScale;
    }

    void Update()
    {
        if (Time.time >= zoomEnd)
            transform.localScale = Vector3.one;
    }
}
