using UnityEngine;

/// <summary>
/// A reward as data describes it: its kind, its amount and the icon that shows it.
/// </summary>
public class RewardItemData : ScriptableObject
{
    public enum RewardType
    {
        Gem,
        SkillPoint,
        Chest,
        EventChest,
        Crystal,
        AmethystCrystalSet,
        EmeraldCrystalSet,
        GarnetCrystalSet,
        SeasonSkin,
        FortuneGem,
        EventInstantChest,
        Dynamic,
        GoldByMonster,
        Relic
    }

    public RewardType type;
    public int amount;
    public tk2dSpriteData iconSpriteData;

    public int GetRewardAmount()
    {
        return amount;
    }
}
