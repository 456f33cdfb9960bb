/*
 * Runs a one-time, step-by-step main menu tutorial as a coroutine. StartTutorial checks the
 * container's references and starts RunTutorial only while `running` is false. RunTutorial waits
 * for canToStartTutor, then repeats a pattern: turn off every button under the UI root through
 * ButtonCacher, show localized dialogue, enable only the control for the current step, and wait
 * until some UI object becomes active or the game data records a purchase. Numbered analytics
 * events mark the steps. At the end it unlocks the briefing start button, sets
 * mainMenuTutorialComplete and saves the game data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace MainMenu
{
    public class MainMenuTutorial : MonoBehaviour
    {
        /// <summary>
        /// Scene references assigned in the inspector; StartTutorial logs an error and does nothing
        /// unless CheckMembers() returns true.
        /// </summary>
        [Serializable]
        public class Container : AbstractComponentContainer
        {
            public LevelSelectionPanelRoot levelSelectionPanelRoot;
            public GameObject marketArrow;
            public Button toGameButtonFromBriefing;
            public Button mainWeapCategory, secondWeapCategory, specialWeapCategory;
            public Button marketButton;
            public Button TES9, UZI;
            public Button backButton;
            public GameObject weaponScroller, backButtonArrow, beginMissionArrow;
            public GameObject marketPanel, secondCategoryArrow;
            public Button yesButton, noButton;
        }
        /// <summary>
        /// Set true when the coroutine starts and false only after the last step, so calls to
        /// StartTutorial during a run are ignored.
        /// </summary>
        public bool running;
        /// <summary>
        /// Other code must set this true, otherwise RunTutorial keeps polling it every frame and
        /// never reaches the first step.
        /// </summary>
        public bool canToStartTutor;
        
        public Container container;
        ButtonCacher buttonCacher;

        public void StartTutorial()
        {
            if(!container.CheckMembers())
            {
                Debug.LogError("Not set tutorial container Components");
                return;
            }
            if(!running)
            {
                running = true;
                StartCoroutine(RunTutorial());
            }
        }

        IEnumerator RunTutorial()
        {
            yield return new WaitUntil(() => { return canToStartTutor; } );

            {
                buttonCacher = new ButtonCacher();
                // The snapshot starts at the root of the level panel's hierarchy and includes
                // inactive buttons, so buttons on panels opened later are also covered.
                buttonCacher.Setup(container.levelSelectionPanelRoot.transform.root);
                Debug.Log("Start mainMenu tutor");

                container.levelSelectionPanelRoot.AllCardsSetIncactive();
                // SetAllOff is repeated after each wait, which removes whatever was enabled for
                // the previous step or by other UI code in the meantime.
                buttonCacher.SetAllOff();

                // Realtime wait ignores Time.timeScale; the later WaitForSeconds waits stall if
                // timeScale is 0.
                yield return new WaitForSecondsRealtime(1.0f);
                AppMetrica.TutorSessionLoggedEvent(17, "Tutorial [step 17] Меню - Диалог 1");
                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor1"));
                yield return new WaitForSeconds(0.5f);
                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor2"));

                yield return new WaitForSeconds(0.5f);
                // Keeps the player from starting a mission from the briefing before the tutorial
                // ends; it is turned back on after the return from the market.
                container.toGameButtonFromBriefing.interactable = false;

                container.levelSelectionPanelRoot.HighLightSndCardTutorial(true);

                yield return new WaitForSeconds(0.5f);
                // Choosing a level is detected indirectly: the briefing's start button becomes
                // active in the hierarchy.
                yield return new WaitUntil(() => 
                    { return container.toGameButtonFromBriefing.gameObject.activeInHierarchy; } 
                );
                AppMetrica.TutorSessionLoggedEvent(18, "Tutorial [step 18] Меню - Выбран уровень 2");
                buttonCacher.SetAllOff();

                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor3"));
                yield return new WaitForSeconds(0.5f);
                // After the SetAllOff above, this is the only interactable button.
                container.marketButton.interactable = true;
                container.marketArrow.SetActive(true);
                yield return new WaitUntil(() =>
                    { return container.marketPanel.activeInHierarchy; }
                );
                AppMetrica.TutorSessionLoggedEvent(19, "Tutorial [step 19] Меню - Перешел в магазин");
                buttonCacher.SetAllOff();

                container.marketArrow.SetActive(false);

                // Only the secondary category can be chosen, which leads the player toward the
                // TES9 and UZI buttons enabled below.
                container.mainWeapCategory.interactable = false;
                container.secondWeapCategory.interactable = true;
                container.specialWeapCategory.interactable = false;
                container.secondCategoryArrow.SetActive(true);

                yield return new WaitUntil(() =>
                    { return container.weaponScroller.activeInHierarchy; }
                );
                container.secondCategoryArrow.SetActive(false);
                AppMetrica.TutorSessionLoggedEvent(20, "Tutorial [step 20] Меню - Выбрал категорию");            
                buttonCacher.SetAllOff();

                yield return new WaitForSeconds(0.5f);
                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor4"));
                yield return new WaitForSeconds(0.5f);
                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor5"));
                yield return new WaitForSeconds(0.5f);

                container.TES9.interactable = true;
                container.UZI.interactable = true;
                container.yesButton.interactable = true;
                container.noButton.interactable = true;
                // gameData is fetched once, and the lambda re-reads its weapons each frame, so the
                // "tes9" and "uzi" entries must exist.
                var gameData = MainMenuView.instance.presenter.getGameData();
                yield return new WaitUntil(() =>
                    { return gameData.weapons["tes9"].isBought || gameData.weapons["uzi"].isBought; }
                );

                // The two checks are independent, so if both weapons are bought, step 21 is logged
                // twice.
                if(gameData.weapons["tes9"].isBought)
                {
                    AppMetrica.TutorSessionLoggedEvent(21, "Tutorial [step 21] Меню - Купил ТЕС");
                }
                if(gameData.weapons["uzi"].isBought)
                {
                    AppMetrica.TutorSessionLoggedEvent(21, "Tutorial [step 21] Меню - Купил УЗИ");
                }
                buttonCacher.SetAllOff();

                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor6"));
                yield return new WaitForSeconds(0.5f);
                container.backButton.interactable = true;
                OnScreenMessager.DialogueMessage(Localization.value("mainmenu_tutor7"));
                
                yield return new WaitForSeconds(0.5f);
                container.backButtonArrow.SetActive(true);
                // This uses the same signal as the level choice: the briefing start button becomes
                // active again when the player goes back from the market.
                yield return new WaitUntil(() =>
                    { return container.toGameButtonFromBriefing.gameObject.activeInHierarchy; }
                );
                AppMetrica.TutorSessionLoggedEvent(22, "Tutorial [step 22] Меню - Вернулся в брифинг");
                buttonCacher.SetAllOff();

                container.backButtonArrow.SetActive(false);
                container.beginMissionArrow.SetActive(true);
                container.toGameButtonFromBriefing.interactable = true;

                TakeBoughtweapon();

                running = false;
                // The game data is fetched again from the presenter before the flag is set and
                // written to file.
                gameData = MainMenuView.instance.presenter.getGameData();
                gameData.mainMenuTutorialComplete = true;
                new Service.GameDataFileWork().SaveGameData(gameData);
            }
        }

        void TakeBoughtweapon()
        {
            var briefing = MainMenuView.instance.briefingView;

            briefing.SetSecondaryAllowedNonGuninSlot();
        }

        /// <summary>
        /// Records each button's interactable state at Setup time, so the flags can be switched off
        /// or put back later.
        /// </summary>
        class ButtonCacher
        {
            Dictionary<Button, bool> buttonStates;

            public void Setup(Transform _root)
            {
                buttonStates = new Dictionary<Button, bool>();
                var buttons = _root.GetComponentsInChildren<Button>(true);
                foreach(var each in buttons)
                {
                    buttonStates.Add(each, each.interactable);
                }
            }
            public void SetAllOff()
            {
                foreach(var each in buttonStates)
                {
                    // Unity's overloaded null check also skips buttons destroyed since Setup.
                    if(each.Key != null)
                    {
                        each.Key.interactable = false;
                    }
                }
            }
            public void RestoreStates()
            {
                foreach(var each in buttonStates)
                {
                    if(each.Key != null)
                    {
                        each.Key.interactable = each.Value;
                    }
                }
            }
        }
    }
}
