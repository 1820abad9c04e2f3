using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The timed offers: which runs now and how long it has left. A bought offer is completed and does not run again; an
/// offer that runs for some hours from when it is first seen gets its end then. Both are kept in the saved game.
/// </summary>
public class PromotionManager : MonoSingleton<PromotionManager>, ISaveGameDataHandler
{
    public const string PEARL_OFFER_PACK = "PEARLOFFERPACK";
    public const string VIP_PACK_PROMO = "VIPPACKPROMO";

    /// <summary>A timed offer: the shop product it sells and when it runs. One that runs for some hours from when the
    /// player first sees it has no end date until then.</summary>
    [Serializable]
    public class Promotion
    {
        public string id;
        public string productId;
        public DateTime startDate;
        public DateTime endDate;
        public float hoursFromFirstShow;
    }

    private class SaveData
    {
        public List<string> Completed = new List<string>();
        public Dictionary<string, DateTime> EndDates = new Dictionary<string, DateTime>();
    }

    public PromotionSettings settings;

    private SaveData data = new SaveData();

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Promotion", this);
    }

    private Promotion GetPromotion(string id)
    {
        return Array.Find(settings.promotions, promotion => promotion.id == id);
    }

    public Promotion GetPromotionByProductId(string productId)
    {
        return Array.Find(settings.promotions, promotion => promotion.productId == productId);
    }

    private DateTime GetEndDate(Promotion promotion)
    {
        DateTime endDate;
        return data.EndDates.TryGetValue(promotion.id, out endDate) ? endDate : promotion.endDate;
    }

    public bool IsPromotionActive(string id)
    {
        Promotion promotion = GetPromotion(id);
        DateTime now = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
        return promotion != null && !data.Completed.Contains(id) && now >= promotion.startDate
            && (now < GetEndDate(promotion) || (promotion.hoursFromFirstShow > 0f && !data.EndDates.ContainsKey(id)));
    }

    /// <summary>Seconds until the offer ends; none for one that is not running.</summary>
    public float GetPromotionRemainingTime(string id)
    {
        if (!IsPromotionActive(id))
        {
            return 0f;
        }
        Promotion promotion = GetPromotion(id);
        if (promotion.hoursFromFirstShow > 0f && !data.EndDates.ContainsKey(id))
        {
            return promotion.hoursFromFirstShow * 3600f;
        }
        return (float)(GetEndDate(promotion) - MonoSingleton<TimeManager>.Instance.ServerUtcTime).TotalSeconds;
    }

    /// <summary>The pearl value pack runs for its hours from the first time it is shown.</summary>
    public void SetPearlOfferPackPromotionExpireDate()
    {
        if (!data.EndDates.ContainsKey(PEARL_OFFER_PACK))
        {
            data.EndDates[PEARL_OFFER_PACK] = MonoSingleton<TimeManager>.Instance.ServerUtcTime.AddHours(GetPromotion(PEARL_OFFER_PACK).hoursFromFirstShow);
        }
    }

    public bool GetIsVIPPackPromoActive()
    {
        return IsPromotionActive(VIP_PACK_PROMO);
    }

    public void CompletePromotion(Promotion promotion)
    {
        CompletePromotion(promotion.id);
    }

    public void CompletePromotion(string id)
    {
        data.Completed.Add(id);
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
    }
}
