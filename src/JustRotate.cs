/*
 * Each frame, turns targetTransform about rotationVector by speed degrees per second; a null
 * target is skipped.
 */
using UnityEngine;

public class JustRotate : MonoBehaviour
{

    public Vector3 rotationVector;
    public Transform targetTransform;
    public float speed;

    void Update()
    {
        if(targetTransform != null)
        {
            targetTransform.Rotate(rotationVector, Time.deltaTime * speed);
        }
    }
}
