using UnityEngine;

/// <summary>
/// What a shot hit: the root object, the body part's collider name and whether a trace is drawn.
/// </summary>
public class ShotResult
{
    public GameObject rootGameObject;
    public string hitBodyPart;
    public bool needToShowBullitTrace;
}
