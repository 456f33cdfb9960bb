using UnityEngine;

/// <summary>
/// Drives a character's Animator: movement in the character's space.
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
}
