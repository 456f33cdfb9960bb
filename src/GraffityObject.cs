/*
 * A graffiti spot that receives trigger events relayed through ITriggersOperations. Entering
 * offers painting to the player's controller only while the spot is not completed, and leaving
 * always withdraws the offer. FinishedPaining locks the spot at full size and withdraws the offer
 * from the current player. CancelPainting shrinks the painting to nothing and shows the marker
 * again.
 */
using UnityEngine;

/// <summary>
/// A place for a graffiti: the player in its trigger may paint; the painting grows with the
/// progress; the spot marker hides while painting.
/// </summary>
public class GraffityObject : MonoBehaviour, ITriggersOperations
{
    public bool isCompleted;
    public GameObject spotMarker;
    public Transform painting;

    public void TriggerEnter(Collider _collider)
    {
        // The root is checked so that any child collider of the player counts.
        PlayerCharacterController player = _collider.transform.root.GetComponent<PlayerCharacterController>();
        if (player != null && !isCompleted)
            player.CanToPaintGraffity(true, this);
    }

    public void TriggerExit(Collider _collider)
    {
        PlayerCharacterController player = _collider.transform.root.GetComponent<PlayerCharacterController>();
        if (player != null)
            player.CanToPaintGraffity(false, this);
    }

    public void TriggerStay(Collider _collider)
    {
    }

    public void SetProgress(float _progress)
    {
        // Progress is clamped and used as a uniform scale: 0.4 gives a painting at 40% size, and
        // values above 1 stay at full size.
        painting.localScale = Vector3.one * Mathf.Clamp01(_progress);
    }

    public void SetVisual(bool _state)
    {
        spotMarker.SetActive(_state);
    }

    public void FinishedPaining()
    {
        isCompleted = true;
        SetProgress(1f);
        PlayerCharacterController player = MainController.instance.GetPlayerController();
        if (player != null)
            player.CanToPaintGraffity(false, this);
    }

    public void CancelPainting()
    {
        SetProgress(0f);
        SetVisual(true);
    }
}
