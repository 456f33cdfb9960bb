/// <summary>
/// What a loot box can hold.
/// </summary>
public static class LootBoxTypes
{
    public enum RewardType
    {
        softMoney,
        hardMoney,
        xp,
        energy
    }
}
