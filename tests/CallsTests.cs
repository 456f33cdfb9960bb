/*
 * Checks, one call at a time, the static and extension calls that game scripts offer to other
 * code. Tests that touch scene objects, time or settings first reset the shared world with
 * World.Fresh or World.StartMenu, so nothing carries over from an earlier test. Time-based
 * behaviour is then advanced with PlayerLoop.Run or PlayerLoop.Frame and checked afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// C1: the calls that the scripts offer to other code.
/// </summary>
public class CallsTests
{
    /// <summary>
    /// A container with one GameObject field; CheckMembers on an Outer holding it fails until
    /// target is assigned.
    /// </summary>
    class Inner : AbstractComponentContainer
    {
        public GameObject target;
    }

    /// <summary>
    /// Holds an array and a nested container, to show that CheckMembers also looks inside the
    /// nested Inner and treats a null array as a failure.
    /// </summary>
    class Outer : AbstractComponentContainer
    {
        public GameObject[] list;
        public Inner inner;
    }

    [Fact]
    public void WeaponNamesConvertBothWays()
    {
        // Input case does not matter and the output comes back in lower case: ThrowWeapon gives
        // grenade, and UZI gives uzi.
        Assert.Equal("grenade", DataTransferGateway.WeaponNameTransfer("ThrowWeapon", DataTransferGateway.TransferDirection.GameToMenu));
        Assert.Equal("throwweapon", DataTransferGateway.WeaponNameTransfer("grenade", DataTransferGateway.TransferDirection.MenuToGame));
        Assert.Equal("uzi", DataTransferGateway.WeaponNameTransfer("UZI", DataTransferGateway.TransferDirection.MenuToGame));
        // Each direction has its own table. The game-side name throwweapon is not accepted as a
        // menu name, and an unknown name gives null rather than an exception.
        Assert.Null(DataTransferGateway.WeaponNameTransfer("throwweapon", DataTransferGateway.TransferDirection.MenuToGame));
        Assert.Null(DataTransferGateway.WeaponNameTransfer("bazooka", DataTransferGateway.TransferDirection.GameToMenu));
    }

    [Fact]
    public void LevelNameComesFromTheSceneIndex()
    {
        // level_1002 gives level1. A scene name that does not match gives an empty string, not
        // null.
        Assert.Equal("level1", DataTransferGateway.GetGameDataLevelNameByLoadedSceneName("level_1002"));
        Assert.Equal(string.Empty, DataTransferGateway.GetGameDataLevelNameByLoadedSceneName("nowhere"));
    }

    [Fact]
    public void ContainerChecksEveryFieldAndNestedContainers()
    {
        World.Fresh();
        // An empty array passes the check, so the first false here comes only from the unset
        // target inside inner.
        var outer = new Outer { list = new GameObject[0], inner = new Inner() };
        Assert.False(outer.CheckMembers());
        outer.inner.target = new GameObject("target");
        Assert.True(outer.CheckMembers());
        // Nulling the array makes the check fail again, even though inner is now complete.
        outer.list = null;
        Assert.False(outer.CheckMembers());
    }

    [Fact]
    public void LeftHideZoneIsBlockedForFiveSeconds()
    {
        World.Fresh();
        var zoneA = new GameObject("A");
        var zoneB = new GameObject("B");
        var verifier = new HideZoneLastTimeVerifier();

        // The zone just passed to Update is refused at once. After moving on to B, A stays blocked
        // and B is refused as well.
        verifier.Update(zoneA);
        Assert.False(verifier.CanToUseThisZone(zoneA));
        verifier.Update(zoneB);
        Assert.False(verifier.CanToUseThisZone(zoneA));
        Assert.False(verifier.CanToUseThisZone(zoneB));
        // 5.5 seconds is past the five-second block, so A can be used again.
        PlayerLoop.Run(5.5f);
        Assert.True(verifier.CanToUseThisZone(zoneA));
    }

    [Fact]
    public void OverrideWrapsTheBaseController()
    {
        World.Fresh();
        var go = new GameObject("character");
        Animator animator = go.AddComponent<Animator>();
        var baseController = new RuntimeAnimatorController();
        animator.runtimeAnimatorController = baseController;
        var clip = new AnimationClip { name = "shoot" };
        var setup = new SetupAnimatorOverrideController();

        // The first call replaces the animator's controller with an override that wraps the
        // original. The second call keeps wrapping that same original, as the Same check below
        // shows.
        setup.OverrideAnimationClip("Fire", go, clip);
        setup.OverrideAnimationClip("Reload", go, clip);

        var overrider = animator.runtimeAnimatorController as AnimatorOverrideController;
        Assert.Same(baseController, overrider.runtimeAnimatorController);
        Assert.Same(clip, overrider["Reload"]);
        // After both calls only Reload returns the clip; Fire reads null.
        Assert.Null(overrider["Fire"]);
        // GetEffectiveController looks through the override and gives back the base controller it
        // wraps.
        Assert.Same(baseController, setup.GetEffectiveController(animator));
    }

    [Fact]
    public void ScreenAnimationsActivateAndPlay()
    {
        World.Fresh();
        var screen = new GameObject("screen");
        Animator animator = screen.AddComponent<Animator>();
        // Starting inactive shows that loadScreen activates the object as well as playing the
        // slide-in.
        screen.SetActive(false);

        UIAnimations.loadScreen(screen);
        Assert.True(screen.activeSelf);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MainMenu_slide_in"));

        // The Show bool set by topBarSlideIn is still set after unloadScreen switches the state to
        // slide-out.
        UIAnimations.topBarSlideIn(screen);
        UIAnimations.unloadScreen(screen);
        Assert.True(animator.GetBool("Show"));
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("MainMenu_slide_out"));
    }

    [Fact]
    public void FadesRunAndLeaveTheGroupInteractableOnlyWhenVisible()
    {
        World.StartMenu();
        CanvasGroup group = new GameObject("faded").AddComponent<CanvasGroup>();
        UIAnimations.fadeAnimation(group.gameObject);
        // 2.5 seconds covers the whole fade. Alpha is checked against bounds rather than for
        // equality, and interactable follows visibility in both directions.
        PlayerLoop.Run(2.5f);
        Assert.True(group.alpha <= 0f);
        Assert.False(group.interactable);

        UIAnimations.fadeInAnimation(group.gameObject);
        PlayerLoop.Run(2.5f);
        Assert.True(group.alpha >= 1f);
        Assert.True(group.interactable);
    }

    /// <summary>
    /// An empty behaviour that only hosts the coroutines started by the WaitTimeSimple extension.
    /// </summary>
    class Runner : MonoBehaviour
    {
    }

    [Fact]
    public void WaitTimeRealTimeRunsWhilePausedGameTimeWaits()
    {
        World.Fresh();
        var mono = new GameObject("host").AddComponent<Runner>();
        bool real = false, game = false;
        // With the scale at 0, only the RealTime wait advances during the 1.5 seconds. The call
        // without a time type waits on scaled game time.
        Time.timeScale = 0f;
        mono.WaitTimeSimple(1f, () => real = true, TimeType.RealTime);
        mono.WaitTimeSimple(1f, () => game = true);
        PlayerLoop.Run(1.5f);
        Assert.True(real);
        Assert.False(game);
        Time.timeScale = 1f;
        // Once the scale is back at 1, 1.1 seconds of game time exceed the 1-second wait.
        PlayerLoop.Run(1.1f);
        Assert.True(game);
    }

    [Fact]
    public void ExtensionsFindChildrenAndTurnVectors()
    {
        World.Fresh();
        var root = new GameObject("Root");
        var arm = new GameObject("Arm");
        var hand = new GameObject("mixamorig:RightHand");
        arm.transform.SetParent(root.transform);
        hand.transform.SetParent(arm.transform);
        Assert.Same(hand.transform, root.transform.SearchHierarchyForChild("mixamorig:RightHand"));
        // The search is case-sensitive by default; passing false makes it ignore case.
        Assert.Null(root.transform.SearchHierarchyForChild("MIXAMORIG:RIGHTHAND"));
        Assert.Same(hand.transform, root.transform.SearchHierarchyForChild("MIXAMORIG:RIGHTHAND", false));

        // Rotating (1,0) by 90 gives (0,-1), so a positive angle turns the vector clockwise.
        Vector2 turned = new Vector2(1, 0).RotateByAngles(90);
        Assert.True(turned == new Vector2(0, -1));
        // A component above 180 is shifted down by 360: 270 becomes -90, while 180 stays as it is.
        Assert.True(new Vector2(270, 180).AbsVectorToNegative() == new Vector2(-90, 180));
        // A null target gives infinite distance instead of throwing.
        Assert.Equal(float.PositiveInfinity, root.Distance(null));
    }

    [Fact]
    public void PlaySoundFollowsTheSoundSetting()
    {
        World.Fresh();
        // PlaySound reads the sound setting through MainProcessLogic.instance, so that object has
        // to exist first.
        new GameObject("MainProcessLogic").AddComponent<MainProcessLogic>();
        AudioSource source = new GameObject("speaker").AddComponent<AudioSource>();
        AudioClip clip = AudioClip.Create("shot");

        // With sound off, PlaySound leaves the source's clip unassigned. With sound on, it assigns
        // the clip and starts playing.
        MainProcessLogic.instance.postBox.gameData.setSoundState(false);
        source.PlaySound(clip);
        Assert.Null(source.clip);
        MainProcessLogic.instance.postBox.gameData.setSoundState(true);
        source.PlaySound(clip);
        Assert.Same(clip, source.clip);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void DebugLogToScreenShowsTheStaticMessage()
    {
        World.Fresh();
        OnScreenMessager messager = new GameObject("Canvas").AddComponent<OnScreenMessager>();
        messager.staticText = new GameObject("StaticMessage").AddComponent<Text>();
        messager.staticText.gameObject.SetActive(false);

        // A plain Debug.Log only writes to the log. The overload with true also activates the
        // messager's static text and puts the message into it.
        Debug.Log("only in the log");
        Assert.False(messager.staticText.gameObject.activeSelf);
        Debug.Log("on the screen too", true);
        Assert.True(messager.staticText.gameObject.activeSelf);
        Assert.Equal("on the screen too", messager.staticText.text);
    }
}
