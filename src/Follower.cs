/*
 * Each physics step moves and turns this object a fixed fraction of the way toward a target set
 * through SetupFollowObject; it does nothing until a target is set.
 */
using UnityEngine;

public class Follower : MonoBehaviour {
    private GameObject _followObject;

    private GameObject followObject {
        get {
            return _followObject;
        }
        set {
            _followObject = value;
        }
    }

    private float moveInertia = 0.8f;
    private float rotateInertia = 0.8f;

    void Start() {

    }

    public void SetupFollowObject(GameObject _go) {
        followObject = _go;
    }

    private void FixedUpdate() {
        if (followObject != null) {
            // 1 - 0.8 = 0.2, so each FixedUpdate covers a fifth of the remaining gap.
            transform.position = Vector3.Lerp(transform.position, followObject.transform.position, 1 - moveInertia);
            transform.rotation = Quaternion.Lerp(transform.rotation, followObject.transform.rotation, 1 - rotateInertia);
        }
    }
}
