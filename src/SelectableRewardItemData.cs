/// <summary>
/// A reward the player picks: one of its choices, given once chosen.
/// </summary>
public class SelectableRewardItemData : RewardItemData
{
    public RewardItemData[] choices;
}
