using UnityEngine;

/// <summary>
/// The logic of a level: its state, achievements and end.
/// </summary>
public class MainInGameLogic : MonoBehaviour
{
    public enum GameState
    {
        running,
        paused,
        finished
    }

    public enum WhatToDoAchievement
    {
        none,
        DoKills,
        DoHeadshots,
        ExplodeEnemy,
        KillFromHide,
        KillWithMG,
        KillWithGun,
        KillWithRLAtOneTime,
        KillWithGrenadeAtOneTime,
        PaintGraffity
    }

    static MainInGameLogic instance;

    public bool Initialized;
    public GameState gameState;

    public static MainInGameLogic GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        MainProcessLogic.instance.mainIngameLogicInstance = this;
    }
}
