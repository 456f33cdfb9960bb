/*
 * Turns every Collider on this object on or off, and reports a hit as a ShotResult naming the root
 * object and this object, with no bullet trace.
 */
using UnityEngine;

public class TurnMyCollider : MonoBehaviour
{

    public void TurnCollider(bool _state)
    {
        Collider[] colliders = GetComponents<Collider>();
        foreach(Collider c in colliders)
        {
            c.enabled = _state;
        }
    }

    public ShotResult GetShotResult()
    {
        return  new ShotResult()
        {
            rootGameObject = transform.root.gameObject,
            hitBodyPart = gameObject.name,
            needToShowBullitTrace = false
        };
    }
}
