using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Each helper needs an Animator on the target, and each played state name must exist in its
/// controller.
/// </summary>
public static class UIAnimations
{
    /// <summary>
    /// Activates the object first, because an inactive object's Animator does not run.
    /// </summary>
    public static void topBarSlideIn(GameObject screenToLoad)
    {
        // First we move the screen by activating 
        screenToLoad.gameObject.SetActive(true);

        // we get the animator of the screen and then "show" it:
        Animator anim = screenToLoad.GetComponent<Animator>();
        // Drives the bool parameter, so the controller chooses the transition.
        anim.SetBool("Show", true);
    }
    /// <summary>
    /// Activates the object too, so that the Show=false transition can play.
    /// </summary>
    public static void topBarSlideOut(GameObject screenToLoad)
    {

        //we move the screen to a new position, by activating first
        screenToLoad.gameObject.SetActive(true);

        //we get the animator of the panel, and "hide" it
        Animator anim = screenToLoad.GetComponent<Animator>();
        // Any hiding after this is left to the controller.
        anim.SetBool("Show", false);
    }
    // Loads a screen from off screen rendering. Used for primary menu - overview window
    public static void loadScreen(GameObject screenToLoad)
    {
        // First we move the screen by activating 
        screenToLoad.gameObject.SetActive(true);

        // we get the animator of the screen and then "show" it:
        Animator anim = screenToLoad.GetComponent<Animator>();

        // Call the animation
        anim.Play("MainMenu_slide_in");
    }
    /// <summary>
    /// Does not deactivate, so the screen stays active after sliding out.
    /// </summary>
    public static void unloadScreen(GameObject screenToLoad)
    {
        // unload the screen using a shift to left animation
        Animator anim = screenToLoad.GetComponent<Animator>();

        // Call the animation
        anim.Play("MainMenu_slide_out");

    }
    // Load screens from levels directly instead. Use this for weapon market view in main menu
    public static void loadScreen2(GameObject screenToLoad)
    {
        // First we move the screen by activating 
        screenToLoad.gameObject.SetActive(true);

        // we get the animator of the screen and then "show" it:
        Animator anim = screenToLoad.GetComponent<Animator>();

        // Call the animation
        anim.Play("MainMenu_slide_in_settings");
    }

    public static void unloadScreen2(GameObject screenToLoad)
    {
        // unload the screen using a shift to left animation
        Animator anim = screenToLoad.GetComponent<Animator>();

        // Call the animation
        anim.Play("MainMenu_slide_out_settings");

    }
    /// <summary>
    /// Activates the object before playing, for the same reason as the slide-ins.
    /// </summary>
    public static void objectFadeIn(GameObject obj)
    {
        obj.gameObject.SetActive(true);
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_fade_in");
    }
    /// <summary>
    /// Leaves the object active. Deactivating it, if needed, is up to the caller.
    /// </summary>
    public static void objectFadeOut(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_fade_out");
    }

    public static void objectSlideRight(GameObject obj)
    {
        obj.gameObject.SetActive(true);
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_slide_right");
    }


    public static void objectSlideLeft(GameObject obj)
    {
        obj.SetActive(true);
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_slide_left");
    }


    public static void objectFadeInAlpha(GameObject obj)
    {
        obj.gameObject.SetActive(true);
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_fade_in_alpha_only");
    }

    public static void objectFadeOutAlpha(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_fade_out_alpha_only");
    }
    public static void objectBlurFadeIn(GameObject obj)
    {
        Image image = obj.gameObject.GetComponent<Image>();
        // Lerp clamps t to 1, so this sets the size to 6 at once, with no gradual fade. Changing
        // image.material affects every graphic that shares that material.
        image.material.SetFloat("_Size", Mathf.Lerp(0, 6, 12));
    }
    public static void objectBlurFadeOut(GameObject obj)
    {
        Image image = obj.gameObject.GetComponent<Image>();
        // With t clamped to 1, this sets the size straight to 0.
        image.material.SetFloat("_Size", Mathf.Lerp(6, 0, 12));
    }

    /// <summary>
    /// This and the following helpers do not activate the object, so an inactive target will not
    /// animate.
    /// </summary>
    public static void backgroundBlackFadeIn(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_background");
    }
    public static void backgroundBlackFadeOut(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_background_fade_out");
    }
    public static void weaponDetailsMarketFadeIn(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("WeaponDetails_in");
    }

    public static void weaponDetailsMarketFadeOut(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("WeaponDetails_out");

    }

    public static void weaponListFadeIn(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("WeaponList_in");
    }

    public static void weaponListFadeOut(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("WeaponList_out");

    }

    public static void levelSelectionSliderRight(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_level_selection_slide_right");
    }

    public static void levelSelectionSliderLeft(GameObject obj)
    {
        Animator anim = obj.GetComponent<Animator>();
        anim.Play("MainMenu_level_selection_slide_left");
    }

    public static void fadeAnimation(GameObject obj)
    {
        MainProcessLogic.instance.ExecuteThread(doFade(obj));
    }

    public static void fadeInAnimation(GameObject obj)
    {
        MainProcessLogic.instance.ExecuteThread(doFadeIn(obj));
    }
    static IEnumerator doFade(GameObject obj)
    {
        CanvasGroup canvasGroup = obj.GetComponent<CanvasGroup>();
        while (canvasGroup.alpha > 0)
        {
            // Drops half of deltaTime per frame, so a full fade from 1 takes about two seconds.
            canvasGroup.alpha -= Time.deltaTime / 2;
            yield return null;
        }

        // Stops input once the group is invisible.
        canvasGroup.interactable = false;
        yield return null;
    }

    static IEnumerator doFadeIn(GameObject obj)
    {
        CanvasGroup canvasGroup = obj.GetComponent<CanvasGroup>();
        while (canvasGroup.alpha < 1)
        {
            // From 0 to 1 takes about two seconds.
            canvasGroup.alpha += Time.deltaTime / 2;
            yield return null;
        }

        canvasGroup.interactable = true;
        yield return null;
    }
}
