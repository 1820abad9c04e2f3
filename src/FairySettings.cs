using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The fairies' numbers, kept in the FairySettings asset under Resources: how often they come, the chances of a
/// premium or offer fairy, the cooldowns of offer and event fairies (in minutes), what the gold and gem bonuses give,
/// and the bonuses and offers with their weights.
/// </summary>
public class FairySettings : ScriptableObject
{
    /// <summary>Seconds between two fairies: a random time between these.</summary>
    public float minInterval;
    public float maxInterval;
    /// <summary>Chances in 100.</summary>
    public int premiumChance;
    public int offerFairyBaseChance;
    public float offerFairyCooldown;
    public float offerFairyMaxUnseenTime;
    public int offerFairyUnlockProgressRequirement;
    public float eventFairyCooldown;
    /// <summary>Percentages of the current level's monster gold.</summary>
    public float smallGoldMultiplier;
    public float largeGoldMultiplier;
    public float smallGemAmount;
    public float largeGemAmount;
    public FairyBonusData[] bonuses;
    public FairyOfferData[] offers;

    public FairyBonusData GetBonusData(Fairy.Bonus bonus)
    {
        return Array.Find(bonuses, data => data.bonus == bonus);
    }

    public FairyOfferData GetOfferData(Fairy.Offer offer)
    {
        return Array.Find(offers, data => data.offer == offer);
    }

    /// <summary>The bonuses a fairy gives before the advanced bonuses unlock, with their weights.</summary>
    public void GetBasicBonuses(out Fairy.Bonus[] bonusChoices, out int[] weights)
    {
        GetBonuses(data => data.basicWeight, out bonusChoices, out weights);
    }

    public void GetNormalBonuses(out Fairy.Bonus[] bonusChoices, out int[] weights)
    {
        GetBonuses(data => data.normalWeight, out bonusChoices, out weights);
    }

    public void GetPremiumBonuses(out Fairy.Bonus[] bonusChoices, out int[] weights)
    {
        GetBonuses(data => data.premiumWeight, out bonusChoices, out weights);
    }

    private void GetBonuses(Func<FairyBonusData, int> weight, out Fairy.Bonus[] bonusChoices, out int[] weights)
    {
        FairyBonusData[] choices = bonuses.Where(data => weight(data) > 0).ToArray();
        bonusChoices = choices.Select(data => data.bonus).ToArray();
        weights = choices.Select(weight).ToArray();
    }

    public void GetOffers(out Fairy.Offer[] offerChoices, out int[] weights)
    {
        offerChoices = offers.Select(data => data.offer).ToArray();
        weights = offers.Select(data => data.weight).ToArray();
    }
}
