/// <summary>
/// The kinds of reward that ads give in the menu.
/// </summary>
public static class Rewards
{
    public enum RewardType
    {
        soft,
        hard,
        energy
    }
}
