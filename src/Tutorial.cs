/*
 * Runs the first-level tutorial as one coroutine. It waits for the level and event manager to be
 * ready, hides most controls, and then steps through dialogue and three fights: bot1, reaching
 * cover and aiming at bot2, then a grenade fight against bot4 and bot5. Controls are restored as
 * each step ends. Alongside it, Update keeps the player at no less than half health and holding at
 * least one grenade. OnEnable and OnDisable raise and clear the tutorialRun flag on
 * MainProcessLogic.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {
    [System.Serializable]
    public class Container : AbstractComponentContainer {
        public CharacterMain bot1;
        public GameObject Marker1;
        public GameObject borders1;

        public CharacterMain bot2;

        public CharacterMain bot4;
        public CharacterMain bot5;

        public GameObject coverPlace;
        public AutoFire autoFire;

        public GameObject arrow1;
        public GameObject arrow2;
    }

    public Container container;

    IEnumerator tutorLogic;

    private CharacterMain _characterMain;
    private CharacterMain playerCharacterMain {
        get {
            if (_characterMain == null) {
                _characterMain = MainController.instance.GetPlayer().GetComponent<CharacterMain>();
            }

            return _characterMain;
        }
    }

    void Start() {
        // Every container field must be assigned; otherwise the tutorial coroutine is never
        // started.
        if(container.CheckMembers() == false) {
            Debug.LogError("No Compnent set in " + name); return;
        }

        // The enumerator is kept so OnDisable can stop it; it stays null if Start returned early.
        tutorLogic = TutorLogic();
        StartCoroutine(tutorLogic);
    }

    private void Update() {
        CheckHealth();
        AddOneGrenade();
    }

    private void OnDisable() {
        // Gives the minimap button back its touch input, which the tutorial takes away.
        MainProcessLogic.instance.tutorialRun = false;
        TurnMapButton(true);
        if (tutorLogic != null)
            StopCoroutine(tutorLogic);
    }

    private void OnEnable() {
        MainProcessLogic.instance.tutorialRun = true;
        // The analytics event is sent only when userGameSession is below 2.
        if (MainProcessLogic.instance.userGameSession < 2) {
            AppMetrica.FstSessionLogedEvent("First Session [step 7] Уровень 1 загружен");
        }
    }

    private IEnumerator TutorLogic() {
        // Both waits must pass before the kill counter below can be used.
        yield return new WaitUntil(() => {
            if (MainInGameLogic.GetInstance() == null) { return false; }
            return MainInGameLogic.GetInstance().Initialized;
        });

        yield return new WaitUntil(() => {
            return EventManager.Instance != null && EventManager.Instance.NpcBodyCounter != null;
        });

        // IncrementNeedToKillBodyCount is called with 1 here and with 2 after the cover step.
        EventManager.Instance.NpcBodyCounter.IncrementNeedToKillBodyCount(1);

        TurnMapButton(false);
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.Aim, false);
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.ChangeWeapon, false);
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.ThrowGrenade, false);
        // With raycastTarget off, the joystick image no longer receives touches, so the player
        // cannot move until BlinkJoystic turns it back on.
        MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).GetComponent<Image>().raycastTarget = false;

        yield return new WaitForSeconds(1.2f);
        AppMetrica.TutorSessionLoggedEvent(1, "Tutorial [step 1] Диалог 1");
        OnScreenMessager.DialogueMessage(Localization.value("tutor1"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.DialogueMessage(Localization.value("tutor2"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.InfoMessage(Localization.value("tutor2_1"), true);
        yield return new WaitForSeconds(0.5f);
        container.arrow1.SetActive(true);

        // Also ends if bot1 has been destroyed, which Unity's null comparison reports as null.
        yield return new WaitUntil(() => {
            if (container.bot1 == null) { return true; }
            return container.bot1.GetCurrentCharacterState() != CharacterStates.Active;
        });

        // The arrow may already be destroyed, so it is checked before being hidden.
        if (container.arrow1 != null) {
            container.arrow1.SetActive(false);
        }

        yield return new WaitForSeconds(3);
        AppMetrica.TutorSessionLoggedEvent(2, "Tutorial [step 2] Убит противник 1");
        OnScreenMessager.DialogueMessage(Localization.value("tutor3"));
        yield return new WaitForSeconds(0.5f);
        AppMetrica.TutorSessionLoggedEvent(3, "Tutorial [step 3] УДиалог 2");
        // Runs alongside this coroutine and is not awaited.
        StartCoroutine(BlinkJoystic());

        container.Marker1.SetActive(true);
        container.borders1.SetActive(true);

        // Waits until the player's motor reports that it is in cover.
        yield return new WaitUntil(() => {
            return playerCharacterMain.cachedCharacterController.characterMotor.IsInCover == true;
        });
        AppMetrica.TutorSessionLoggedEvent(4, "Tutorial [step 4] Добежал до посадочного");
        container.Marker1.SetActive(false);
        container.borders1.SetActive(false);

        // Movement is locked again once the player has reached cover.
        MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).GetComponent<Image>().raycastTarget = false;
        yield return new WaitForSeconds(0.7f);
        OnScreenMessager.DialogueMessage(Localization.value("tutor4"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.InfoMessage(Localization.value("tutor4_1"), true);
        yield return new WaitForSeconds(0.5f);
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.Aim, true);
        OnScreenMessager.DialogueMessage(Localization.value("tutor5"));

        EventManager.Instance.NpcBodyCounter.IncrementNeedToKillBodyCount(2);

        container.arrow2.SetActive(true);

        yield return new WaitUntil(() => {
            if (container.bot2 == null) { return true; }
            return container.bot2.GetCurrentCharacterState() != CharacterStates.Active;
        });

        if (container.arrow2 != null) {
            container.arrow2.SetActive(false);
        }
        AppMetrica.TutorSessionLoggedEvent(5, "Tutorial [step 5] Убит противник 2");

        yield return new WaitForSeconds(2);
        OnScreenMessager.DialogueMessage(Localization.value("tutor6"));
        // If the player is still aiming, the Aim control is toggled off before it is hidden.
        if (playerCharacterMain.cachedCharacterController.characterMotor.IsAiming) {
            MainController.instance.ControllerValueChange(MainController.ControllerType.Aim, null);
        }
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.Aim, false);
        // Turns off the player's automatic fire so the grenade step is done by hand; it is turned
        // back on at the end.
        playerCharacterMain.GetComponent<AutoFire>().enabled = false;

        container.bot4.gameObject.SetActive(true);
        container.bot5.gameObject.SetActive(true);

        container.autoFire.enabled = false;
        AppMetrica.TutorSessionLoggedEvent(6, "torial [step 6] Диалог 3");
        OnScreenMessager.DialogueMessage(Localization.value("tutor7"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.DialogueMessage2(Localization.value("tutor8"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.DialogueMessage(Localization.value("tutor9"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.InfoMessage(Localization.value("tutor9_1"), true);
        yield return new WaitForSeconds(0.5f);
        // Selects weapon slot 0 through the motor before the grenade button is shown.
        playerCharacterMain.cachedCharacterController.characterMotor.InputWeapon(0, false);
        yield return new WaitForSeconds(0.5f);
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.ThrowGrenade, true);
        MainController.instance.GetControllerByType(MainController.ControllerType.ThrowGrenade).GetComponent<Animation>().enabled = true;

        playerCharacterMain.cachedCharacterController.characterMotor.InputZoom(false);
        // Removes the cover used earlier.
        Destroy(container.coverPlace);

        // Waits on health reaching zero rather than on character state, unlike the earlier fights.
        yield return new WaitUntil(() => {
            return container.bot4.characterHealth <= 0 && container.bot5.characterHealth <= 0;
        });
        AppMetrica.TutorSessionLoggedEvent(7, "Tutorial [step 7] Убиты противники (граната)");

        // Stops the grenade button animation and resets its scale, which the animation may have
        // left changed.
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.ThrowGrenade, false);
        MainController.instance.GetControllerByType(MainController.ControllerType.ThrowGrenade).GetComponent<Animation>().enabled = false;
        MainController.instance.GetControllerByType(MainController.ControllerType.ThrowGrenade).transform.localScale = Vector3.one;
        playerCharacterMain.cachedCharacterController.characterMotor.InputWeapon(1, false);
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.Aim, true);
        playerCharacterMain.GetComponent<AutoFire>().enabled = true;
    }

    private IEnumerator BlinkJoystic() {
        bool joyStickActive = false;
        // Blinks the joystick nine times, 0.3 s apart (2.7 s in total), with touches blocked. The
        // ninth call passes false. Touches are allowed again afterwards.
        JoysticController jcontolller = MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition) as JoysticController;
        MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).GetComponent<Image>().raycastTarget = false;

        for (int i = 0; i < 9; i++) {
            jcontolller.TurnJoysticBody(joyStickActive);
            joyStickActive = !joyStickActive;
            yield return new WaitForSeconds(0.3f);
        }

        MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).GetComponent<Image>().raycastTarget = true;
    }

    private void TurnMapButton(bool _state) {
        // Finds the minimap button by name under the object named "Main".
        Image mapButton = GameObject.Find("Main").transform.SearchHierarchyForChild("MinimapButton").GetComponent<Image>();

        if (mapButton == null) {
            Debug.LogError("No minimapButton here " + name);
            return;
        }

        mapButton.raycastTarget = _state;
    }

    private void CheckHealth() {
        if (playerCharacterMain == null) return;

        // Keeps the player at half of InitialCharacterHealth or above; for example, with an
        // initial health of 100, health under 50 is raised back to 50 on the next frame.
        if (playerCharacterMain.characterHealth < playerCharacterMain.InitialCharacterHealth / 2) {
            playerCharacterMain.characterHealth = playerCharacterMain.InitialCharacterHealth / 2;
        }
    }

    private void AddOneGrenade() {
        if (playerCharacterMain == null) return;

        // Any exception raised while reading the weapon or the Throw controller is swallowed, so
        // this per-frame check never stops Update.
        try {
            Weapon.WeaponResource resource = playerCharacterMain.characterWeaponsSet.GetWeaponResource("throwweapon");

            if (resource != null) {
                // If no grenades are left in either count, one is given back, so the grenade step
                // can always be finished.
                if (resource.allHavingrounds + resource.rounds < 1) {
                    resource.allHavingrounds = 1;
                }
                // Refreshes the throw button's round count every frame.
                ThrowController throwController = MainController.instance.GetController("Throw").GetComponent<ThrowController>();
                throwController.DisplayRounds(0, resource.allHavingrounds);
            }
        }
        catch {

        }
    }

    public void BotsDead() {
        // Records that the last bots died and writes a log line.
        lastBotsDead = true;
        Debug.Log("Bots's dead");
    }


    private bool lastBotsDead = false;

    private void OnDestroy() {
        // Makes sure joystick touches are re-enabled even if the tutorial ends while input is
        // locked.
        MainController.instance.GetControllerByType(MainController.ControllerType.JoysticPosition).GetComponent<Image>().raycastTarget = true;
    }
}
