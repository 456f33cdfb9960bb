// Stand-in for the Standard Assets image effects: renderer effects, not rebuilt. Components that
// can be switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BloomAndFlares : MonoBehaviour
    {
    }

    public class ContrastEnhance : MonoBehaviour
    {
    }
}
