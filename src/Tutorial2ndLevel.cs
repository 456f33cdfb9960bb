/*
 * Runs the second-level graffiti tutorial once, skipping it when secondLevelTutorComplete is
 * already set. After a short dialogue it goes through the markers in order. For each marker it
 * shows it, waits for the player to enter, enables and animates the paint control, and waits for
 * the matching graffiti to be completed. It then stops the animation and sets the completion flag.
 */
using System;
using System.Collections;
using UnityEngine;

public class Tutorial2ndLevel : MonoBehaviour {
    [System.Serializable]
    public class Container : AbstractComponentContainer {
        public GameObject[] marker;
        public GraffityObject[] graffity;
    }

    public Container container;

    private void Start() {
        GameData gameData = MainProcessLogic.instance.postBox.gameData;
        if (!gameData.secondLevelTutorComplete) {
            StartCoroutine(TutorialRun());
        }
    }

    private IEnumerator TutorialRun() {
        // The paint control stays hidden until the player reaches the first marker.
        MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.PaintGraffity, false);

        yield return new WaitForSeconds(1.5f);
        OnScreenMessager.DialogueMessage(Localization.value("second_level_tutor1"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.DialogueMessage(Localization.value("second_level_tutor2"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.DialogueMessage(Localization.value("second_level_tutor3"));
        yield return new WaitForSeconds(0.5f);
        OnScreenMessager.InfoMessage(Localization.value("second_level_tutor4"), true);
        yield return new WaitForSeconds(0.5f);

        // marker and graffity are paired by index, so graffity needs at least as many entries as
        // marker.
        for (int i = 0; i < container.marker.Length; i++) {
            GraffityObject graffity = container.graffity[i];

            GameObject markerObject = container.marker[i];
            markerObject.SetActive(true);
            bool isPlayerInMarker = false;
            // isPlayerInMarker is declared inside the loop, so each marker's callback sets its own
            // flag.
            Action onMarkerEnterAction = () => { isPlayerInMarker = true; };
            markerObject.GetComponent<MoveMarker>().SetupCylinderEnter(onMarkerEnterAction, MainController.instance.GetPlayer().transform);

            yield return new WaitUntil(() => {
                return isPlayerInMarker;
            });
            // Steps 25 and 26 are logged once per marker, with the index shown from 1.
            AppMetrica.TutorSessionLoggedEvent(25, "Tutorial [step 25] Подбежал к метке " + (i + 1));

            MainController.instance.SetControllerVisibleAndAvailable(MainController.ControllerType.PaintGraffity, true);
            MainController.instance.GetControllerByType(MainController.ControllerType.PaintGraffity).GetComponent<Animation>().enabled = true;
            markerObject.SetActive(false);

            // Waits until the graffiti for this marker reports isCompleted.
            yield return new WaitUntil(() => { return graffity.isCompleted; });
            AppMetrica.TutorSessionLoggedEvent(26, "Tutorial [step 26] Нарисовал граффити " + (i + 1));
        }

        MainController.instance.GetControllerByType(MainController.ControllerType.PaintGraffity).GetComponent<Animation>().enabled = false;
        MainController.instance.GetControllerByType(MainController.ControllerType.PaintGraffity).transform.localScale = Vector3.one;

        // Set only after every marker is done, so leaving the level partway through leaves the
        // flag false.
        MainProcessLogic.instance.postBox.gameData.secondLevelTutorComplete = true;
    }
}
