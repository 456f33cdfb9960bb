using UnityEngine;

/// <summary>
/// Drives a character's Animator: movement in the character's space; for the older controllers
/// (obsolete/) also reload, weapon hide/show, cover and getting up.
/// </summary>
public class AnimationController
{
    readonly Animator animator;

    public AnimationController(Animator _animator)
    {
        animator = _animator;
    }

    public void MoveAnimation(Vector3 _moveDirection)
    {
        animator.SetFloat("Horizontal", _moveDirection.x);
        animator.SetFloat("Vertical", _moveDirection.z);
        animator.SetFloat("MovementInput", _moveDirection.magnitude);
    }

    const float GET_UP_TIME = 1.5f;

    public void ReloadAnimation()
    {
        animator.Play("Reload", 1);
    }

    public void HideWeaponAnimation()
    {
        animator.Play("HideWeapon", 1);
    }

    public void ShowWeaponAnimation()
    {
        animator.Play("ShowWeapon", 1);
    }

    public void HideAnimation(HidingPlaceType _type, bool _hiding)
    {
        animator.SetBool(_type == HidingPlaceType.Vertical ? "HideVertical" : "HideHorizontal", _hiding);
    }

    /// <summary>
    /// Plays getting up from the ragdoll pose; returns how long it takes.
    /// </summary>
    public float GetUp()
    {
        animator.Play("GetUp");
        return GET_UP_TIME;
    }
}
