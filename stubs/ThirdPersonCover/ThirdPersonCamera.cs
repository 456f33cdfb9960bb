// Stand-in for the Third Person Cover Shooter template's camera: follows its Target from behind at
// the given height and distance, turned by Horizontal (yaw) and Vertical (pitch) degrees.
using UnityEngine;

namespace ThirdPersonCover
{
    public class ThirdPersonCamera : MonoBehaviour
    {
        public float Horizontal;
        public float Vertical;
        public float Height = 1.4f;
        public float Distance = 2.5f;
        public float RotateSpeed = 200f;

        GameObject target;

        /// <summary>
        /// The followed character; its motor turns with this view.
        /// </summary>
        public GameObject Target
        {
            get { return target; }
            set
            {
                target = value;
                CharacterMotor motor = value == null ? null : value.GetComponent<CharacterMotor>();
                if (motor != null)
                    motor.view = this;
            }
        }

        /// <summary>
        /// Turns the view by a controller value (x yaw, y pitch).
        /// </summary>
        public void Rotate(Vector2 _value)
        {
            Horizontal += _value.x * RotateSpeed;
            Vertical = Mathf.Clamp(Vertical - _value.y * RotateSpeed, -60f, 60f);
        }

        void LateUpdate()
        {
            if (target == null)
                return;
            Quaternion rotation = Quaternion.Euler(Vertical, Horizontal, 0f);
            transform.rotation = rotation;
            transform.position = target.transform.position + Vector3.up * Height - rotation * Vector3.forward * Distance;
        }
    }
}
