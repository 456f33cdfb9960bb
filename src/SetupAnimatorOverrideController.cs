/*
 * Replaces one named clip on a GameObject's Animator by wrapping its base controller in a new
 * AnimatorOverrideController.
 */
using UnityEngine;

public class SetupAnimatorOverrideController {
    public RuntimeAnimatorController GetEffectiveController(Animator animator) {
        var controller = animator.runtimeAnimatorController;
        var overrideController = controller as AnimatorOverrideController;
        // Unwraps nested override controllers down to the base. The new override sits on that
        // base, so clips replaced by earlier overrides are not kept.
        while (overrideController != null) {
            controller = overrideController.runtimeAnimatorController;
            overrideController = controller as AnimatorOverrideController;
        }

        return controller;
    }

    public void OverrideAnimationClip(string _name, GameObject _go, AnimationClip _clip) {
        Animator animator = _go.GetComponent<Animator>();

        AnimatorOverrideController overrider = new AnimatorOverrideController();
        overrider.runtimeAnimatorController = GetEffectiveController(animator);

        overrider[_name] = _clip;

        animator.runtimeAnimatorController = overrider;
    }
}
