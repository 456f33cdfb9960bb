/*
 * Draws one random reward per label, keeping types and amounts in parallel arrays that collect
 * then applies to the menu's game data before saving and clearing them, so the same draw cannot be
 * collected twice. generateLootBoxes has to run before collect, or collect does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loot box screen: opening a box draws its rewards, collecting adds them to the game data and
/// takes one box away.
/// </summary>
public class LootBoxController : MonoBehaviour
{
    public Text[] rewardLabels;
    IMainMenuView view;
    LootBoxTypes.RewardType[] rewardTypes;
    int[] rewardAmounts;

    public void init(IMainMenuView _view)
    {
        view = _view;
    }

    public void generateLootBoxes()
    {
        Array types = Enum.GetValues(typeof(LootBoxTypes.RewardType));
        rewardTypes = new LootBoxTypes.RewardType[rewardLabels.Length];
        rewardAmounts = new int[rewardLabels.Length];
        for (int i = 0; i < rewardLabels.Length; i++)
        {
            // Each type is equally likely, and the same type can land on several labels.
            rewardTypes[i] = (LootBoxTypes.RewardType)types.GetValue(UnityEngine.Random.Range(0, types.Length));
            rewardAmounts[i] = RewardAmount(rewardTypes[i]);
            rewardLabels[i].text = "+" + rewardAmounts[i] + " " + rewardTypes[i];
        }
    }

    static int RewardAmount(LootBoxTypes.RewardType _type)
    {
        switch (_type)
        {
            // Integer Range excludes its upper bound: soft money is 100 to 500 in steps of 100,
            // hard money 1 to 3, XP 50 to 250 in steps of 50, and energy falls to the default of
            // 1.
            case LootBoxTypes.RewardType.softMoney: return UnityEngine.Random.Range(1, 6) * 100;
            case LootBoxTypes.RewardType.hardMoney: return UnityEngine.Random.Range(1, 4);
            case LootBoxTypes.RewardType.xp: return UnityEngine.Random.Range(1, 6) * 50;
            default: return 1;
        }
    }

    public void collect()
    {
        GameData gameData = MainMenuView.instance.presenter.getGameData();
        // A box is used up only after both checks pass: there must be a draw and at least one box.
        if (rewardTypes == null || gameData.lootBoxesAmount == 0)
            return;
        gameData.lootBoxesAmount--;
        for (int i = 0; i < rewardTypes.Length; i++)
        {
            switch (rewardTypes[i])
            {
                case LootBoxTypes.RewardType.softMoney: gameData.changeSoftMoneyValue(-rewardAmounts[i]); break;
                case LootBoxTypes.RewardType.hardMoney: gameData.changeHardMoneyValue(-rewardAmounts[i]); break;
                case LootBoxTypes.RewardType.xp: MainMenuView.instance.presenter.addXp(rewardAmounts[i]); break;
                // Energy stops at energyMax, so with 10 of 10 the reward of 1 leaves it at 10.
                case LootBoxTypes.RewardType.energy: gameData.energy = Mathf.Min(gameData.energy + rewardAmounts[i], gameData.energyMax); break;
            }
        }
        MainMenuView.instance.presenter.saveGameData(gameData);
        foreach (LootBoxTypes.RewardType type in rewardTypes)
            MainMenuView.instance.collectLootBoxReward(type);
        rewardTypes = null;
        view.playSound(MainMenuView.SoundType.GainReward);
    }
}
