/// <summary>
/// A reward as it was given: its kind and how much of it the player got.
/// </summary>
public class RewardData
{
    public RewardItemData.RewardType type;
    public int amount;
}
