/*
 * Tracks how many foes must die to finish a level and reports progress. The constructor counts
 * foes in the scene plus foe bots from active ScenarioManagers. OnNPCDeath counts only foe deaths,
 * pops messages at 10 and 5 remaining, ends the game once all are dead and publishes progress in
 * 5% steps.
 */
using System;
using UnityEngine;

public class NPCBodyCounter
{
    private int _startNPCCount;
    private int deadNPCCount;
    private int StartNPCCount
    {
        get { return _startNPCCount; }
        set
        {
            _startNPCCount = value;
            Debug.Log("Adds now is " + _startNPCCount);
        }
    }

    public NPCBodyCounter()
    {
        deadNPCCount = 0;
        StartNPCCount = CalculateNPCOnScene();
        StartNPCCount += CalculateNPCInWaves();
        Debug.Log("need To kill " + StartNPCCount);
    }

    public void OnNPCDeath(GameObject npc)
    {
        if (npc.GetComponent<CharacterMain>().GetMyFraction() == Fraction.Foe)
        {
            deadNPCCount++;
            

            // These are exact matches, so each message appears only when the remainder lands on
            // that number.
            if ((StartNPCCount - deadNPCCount) == 10)
            {
                OnScreenMessager.PopupMessage("10 enemies left", Color.yellow);
            }

            if ((StartNPCCount - deadNPCCount) == 5)
            {
                OnScreenMessager.PopupMessage("5 enemies left", Color.yellow);
            }

            // Once the target is reached, each later foe death also calls EndOfGame.
            if (StartNPCCount <= deadNPCCount)
            {
                EndOfGame();
            }

            float progress = (float)deadNPCCount / (float)StartNPCCount;
            // Rounds down to a multiple of 5: 13 of 40 dead gives 32.5, cut to 32, then 30.
            int fivePercentIntervalProgress = (int)(progress * 100) / 5 * 5;
            MainInGameLogic.GetInstance().mainvariables.progressPercent = fivePercentIntervalProgress;
        }
    }

    private int CalculateNPCOnScene()
    {
        int counter = 0;
        // FindObjectsOfType returns only active objects, so inactive foes must come from the wave
        // count or IncrementNeedToKillBodyCount.
        CharacterMain[] characters = UnityEngine.Object.FindObjectsOfType(typeof(CharacterMain)) as CharacterMain[];

        foreach (CharacterMain characterMain in characters)
        {
            if(characterMain.GetMyFraction() == Fraction.Foe)
            {
                counter++;
            }
        }
        return counter;
    }

    private int CalculateNPCInWaves()
    {
        int counter = 0;
        ScenarioManager[] waveManagers = UnityEngine.Object.FindObjectsOfType(typeof(ScenarioManager)) as ScenarioManager[];

        foreach (ScenarioManager wave in waveManagers)
        {
            if (wave.gameObject.activeInHierarchy)
            {
                counter += wave.GetBotsCount(Fraction.Foe);
            }
        }
        return counter;
    }


    private void EndOfGame()
    {
        MainInGameLogic.GetInstance().AllEnemiesDead();
        Debug.Log("Killed All enemies", true);
    }

    /// <summary>
    /// Raises the target for foes added after construction.
    /// </summary>
    public void IncrementNeedToKillBodyCount(int plus)
    {
        StartNPCCount += plus;
    }
}
