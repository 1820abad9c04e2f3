using GameAnalyticsSDK;

/// <summary>
/// The game's analytics events, sent through GameAnalytics.
/// </summary>
public static class AnalyticsManager
{
    /// <summary>A purchase: where it was made (the cart), the item's kind and id, and its receipt.</summary>
    public static void SendBusinessEvent(ShopItem item, string[] receiptValidationData, string cartType, string itemType)
    {
        GameAnalytics.NewDesignEvent(string.Format("Business:{0}:{1}:{2}:{3}", cartType, itemType, item.analyticsItemId, receiptValidationData == null ? "NoReceipt" : "Receipt"));
    }
}
