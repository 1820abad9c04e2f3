using UnityEngine;

/// <summary>
/// The rewards' side of the game: it gives a reward that data describes, and after the player's first prestige, a
/// rewarding moment (a fairy's tap) asks the player to rate the game, once; the device keeps whether it was asked.
/// </summary>
public class RewardManager : MonoSingleton<RewardManager>
{
    private const string RATING_ASKED_KEY = "RatingAsked";
    // The skin of the season's event, which EasterEventRewardEffect shows.
    private const string SEASON_SKIN = "CARNIVAL2019";

    public bool ShouldAskForRating
    {
        get { return PlayerSystem.Instance.PrestigeCount > 0 && PlayerPrefs.GetInt(RATING_ASKED_KEY, 0) == 0; }
    }

    /// <summary>The rating pop-up has shown: it is not asked again.</summary>
    public void RecordRatingAsked()
    {
        PlayerPrefs.SetInt(RATING_ASKED_KEY, 1);
        PlayerPrefs.Save();
    }

    /// <summary>Gives the reward: gems, skill points, co-op chests, crystals (a fortune gem's too), the season's skin,
    /// relics, or gold worth its amount of the current monster's gold. The displayed totals are the caller's to raise;
    /// an instant chest's parts and a dynamic reward's choice are the pop-ups' to give.</summary>
    public RewardData GiveReward(RewardItemData rewardItem)
    {
        RewardData given = new RewardData { type = rewardItem.type, amount = rewardItem.GetRewardAmount() };
        switch (rewardItem.type)
        {
            case RewardItemData.RewardType.Gem:
                PlayerSystem.Instance.AddGems(given.amount);
                break;
            case RewardItemData.RewardType.SkillPoint:
                MonoSingleton<SkillManager>.Instance.AddSkillPoints(given.amount);
                break;
            case RewardItemData.RewardType.Chest:
                MonoSingleton<CoopManager>.Instance.AddChest(given.amount);
                break;
            case RewardItemData.RewardType.EventChest:
                MonoSingleton<CoopManager>.Instance.AddEventChest(given.amount);
                break;
            case RewardItemData.RewardType.Crystal:
            case RewardItemData.RewardType.FortuneGem:
                for (int i = 0; i < given.amount; i++)
                {
                    MonoSingleton<CrystalManager>.Instance.AcquireCrystal(MonoSingleton<CrystalManager>.Instance.GetRandomNewCrystal());
                }
                break;
            case RewardItemData.RewardType.SeasonSkin:
                SpecialCreatureSystem.Instance.GetCreatureSlotByCreatureType(SpecialCreatureSystem.CreatureType.EvmevanCrab).UnlockSkin(SEASON_SKIN);
                break;
            case RewardItemData.RewardType.Relic:
                PlayerSystem.Instance.AddRelics(given.amount);
                break;
            case RewardItemData.RewardType.GoldByMonster:
                BigNumber gold = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * given.amount;
                PlayerSystem.Instance.AddGold(gold);
                given.amount = (int)(double)gold;
                break;
        }
        return given;
    }
}
