// Stand-in for the Third Person Cover Shooter template's cover: a place whose trigger collider a
// character stands in to take cover.
using UnityEngine;

namespace ThirdPersonCover
{
    public class Cover : MonoBehaviour
    {
        public bool Contains(Vector3 _position)
        {
            Collider area = GetComponent<Collider>();
            return area != null && area.enabled && area.bounds.Contains(_position);
        }
    }
}
