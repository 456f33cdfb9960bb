using System.Collections.Generic;
using UnityEngine;

namespace Service
{
    /// <summary>
    /// Orders raycast hits from the nearest to the farthest.
    /// </summary>
    public class HitsSorter : IComparer<RaycastHit>
    {
        public int Compare(RaycastHit _a, RaycastHit _b)
        {
            return _a.distance.CompareTo(_b.distance);
        }
    }
}
