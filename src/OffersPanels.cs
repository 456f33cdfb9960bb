using UnityEngine;

/// <summary>
/// The special offers of the menu, shown in front of the other panels.
/// </summary>
public class OffersPanels : MonoBehaviour
{
    [System.Serializable]
    public class Container : AbstractComponentContainer
    {
        public GameObject goldenGunOffer;
    }

    public static OffersPanels instance;
    public Container container;

    void Awake()
    {
        instance = this;
    }

    public void Show(GameObject _offer)
    {
        _offer.SetActive(true);
        _offer.transform.SetAsLastSibling();
    }

    public void Hide(GameObject _offer)
    {
        _offer.SetActive(false);
    }
}
