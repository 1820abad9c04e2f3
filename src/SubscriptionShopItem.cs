using System;

/// <summary>
/// A subscription: from the day it starts, each day gives that day's items, until its days run out.
/// </summary>
public class SubscriptionShopItem : ShopItem
{
    public ItemData[] dailyItems;
    public DateTime? startDate;
    /// <summary>How many days' items were collected.</summary>
    public int collectedDays;

    public bool IsActive
    {
        get { return startDate.HasValue && collectedDays < dailyItems.Length; }
    }

    public void Activate(DateTime now)
    {
        startDate = now;
        collectedDays = 0;
    }

    /// <summary>The items of each day from the last collected one up to today's, which then count as collected.</summary>
    public ItemData[] CollectDailyItems(DateTime now)
    {
        if (!IsActive)
        {
            return new ItemData[0];
        }
        int activeDay = Math.Min((now.Date - startDate.Value.Date).Days + 1, dailyItems.Length);
        ItemData[] collected = new ItemData[Math.Max(activeDay - collectedDays, 0)];
        Array.Copy(dailyItems, collectedDays, collected, 0, collected.Length);
        collectedDays += collected.Length;
        return collected;
    }
}
