/*
 * Countdown panel shown after death that offers an ad-funded revive for ten real-time seconds,
 * then closes on its own. Show stores the close and revive actions, fills in the progress text and
 * activates the panel, and Update counts down in unscaled time. FadeOut acts only once: it
 * animates out and destroys the panel after half a second. It then either resumes play after a
 * revive or starts the character death sequence on MainInGameLogic.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class DoNotSurrenderPanel : MonoBehaviour
{
    [Serializable]
    public class Container : AbstractComponentContainer
    {
        public Text progressOnDead;
        public Text timerText;
    }

    public Container container;

    private Action onClose;
    private Action onReviveByAd;
    private float progress;
    /// <summary>
    /// Starts at the full delay, so the panel closes itself 10 s after it starts updating.
    /// </summary>
    private float timer = DelayToClose;
    private bool wantsToDestroy;

    const float DelayToClose = 10f;

    public void Show(float _progress)
    {
        onClose = () => { FadeOut(false); };
        onReviveByAd = AddHealthAndGo;
        progress = _progress;
        // The "***" marker in the localized text becomes the rounded progress, so 72.6 shows as
        // 73.
        container.progressOnDead.text = Localization.value("progressondeath").Replace("***", string.Format("{0}", Mathf.RoundToInt(progress)));
        gameObject.SetActive(true);
    }


    private void Update()
    {
        UpdateTimer();
    }

    public void OnButtonPress()
    {
        onReviveByAd();
    }

    public void OnClosePress()
    {
        onClose();
    }

    private void UpdateTimer()
    {
        // Unscaled time keeps the countdown running while timeScale is 0.
        timer -= Time.unscaledDeltaTime;
        if (timer <= 0f)
        {
            OnClosePress();
            return;
        }

        // Shows whole seconds as "00:ss": 9.4 left shows 00:09 and 9.6 shows 00:10.
        container.timerText.text = string.Format("00:{0:d2}", Mathf.RoundToInt(timer));
    }

    public void AddHealthAndGo()
    {
        var inGameLogic = MainProcessLogic.instance.mainIngameLogicInstance;
        // Allows revives while fewer than three are used. The counter rises only inside the ad
        // callback, and once the limit is reached a press does nothing.
        if (inGameLogic.reviveUsedCount < 3)
        {
            Action reviveAction = () =>
                {
                    var controller = MainController.instance.GetPlayerController();
                    inGameLogic.reviveUsedCount++;
                    var playerCharacterMain = controller.characterMain;
                    MainProcessLogic.instance.ExecuteThread(controller.InactiveAction(0f, playerCharacterMain.maxCharacterHealth * 0.4f));
                    AppMetrica.LoggedEvent("AD Воскрешение за рекламу на уровне " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                    FadeOut(true);
                };
            Monetization.instance.ShowAd(Monetization.AD_TYPE.REVIVE, reviveAction);
        }


    }

    public void FadeOut(bool _revived)
    {
        // Blocks a second run, for example the timer running out after a button press.
        if (wantsToDestroy) return;
        wantsToDestroy = true;
        var time = 0.5f;
        var anim = GetComponent<Animator>();
        anim.Play("ZoominPanelOut");

        MainProcessLogic.instance.WaitTimeSimple(time, () => { Destroy(gameObject); }, TimeType.RealTime);

        if (_revived)
        {
            MainProcessLogic.instance.WaitTimeSimple(time, () =>
            {
                new Service.InGameControls().TurnGameControlls(true);
                Time.timeScale = 1;
            }, TimeType.RealTime);
            // Game state resumes at once, while controls and timeScale come back only after the
            // delay.
            MainInGameLogic.GetInstance().gameState = MainInGameLogic.GameState.running;
        }
        else
        {
            var mainInGameLogic = MainProcessLogic.instance.mainIngameLogicInstance;
            // Closing without a revive lets the death proceed through CharacterDie.
            mainInGameLogic.StartCoroutine(mainInGameLogic.CharacterDie(true));
        }
    }
}
