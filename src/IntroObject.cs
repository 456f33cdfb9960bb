/*
 * Sends analytics while a cut-scene object is active. Every enable logs the cut scene with the
 * level name; on the first level, enabling and disabling also log tutorial steps 8 and 9.
 */
using UnityEngine;

public class IntroObject : MonoBehaviour {

    string firstLevelName { get
        {
            return Service.SceneLoader.GenerateLevelName(1, 1);
        }
    }
    void OnEnable()
    {
        string curLevel = Extensions.GetLevelName();
        
        if(curLevel == firstLevelName)
        {
            AppMetrica.TutorSessionLoggedEvent(8, "Tutorial [step 8] Кат сцена");
        }
        AppMetrica.LoggedEvent("Кат сцена " + curLevel + " уровень");
    }

    void OnDisable()
    {
        string curLevel = Extensions.GetLevelName();

        if (curLevel == firstLevelName)
        {
            AppMetrica.TutorSessionLoggedEvent(9, "Tutorial [step 9] Убит босс");
        }
    }

}
