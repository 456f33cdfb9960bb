// Stand-in for the Third Person Cover Shooter template's gun: the weapon object in the hand.
using UnityEngine;

namespace ThirdPersonCover
{
    public class Gun : MonoBehaviour
    {
        /// <summary>
        /// Where the barrel points.
        /// </summary>
        public Vector3 Direction
        {
            get { return transform.forward; }
        }
    }
}
