// Stand-in for PromoSDK, the cross-promotion SDK: a promotion service, not rebuilt. It logs the
// page it would open.
using UnityEngine;

public class PromoSDK : MonoBehaviour
{
    public void OpenBrowser(string _placement)
    {
        Debug.Log("PromoSDK: open promotion page for " + _placement);
    }
}
