using GameAnalyticsSDK;
using UnityEngine;

/// <summary>
/// The game's analytics events, sent through GameAnalytics.
/// </summary>
public static class AnalyticsManager
{
    /// <summary>Whether a resource event tells of a resource gained or spent.</summary>
    public enum ResourceFlowType
    {
        Source,
        Sink
    }

    /// <summary>A design event: its id, parts joined by colons, and its value.</summary>
    public static void SendDesignEvent(string eventId, float value = 0f)
    {
        GameAnalytics.NewDesignEvent(eventId + (value == 0f ? string.Empty : ":" + value));
    }

    /// <summary>A design event sent once on this device: the key, kept in the device's prefs, tells whether it was.</summary>
    public static void SendUniqueDesignEvent(string uniqueKey, string eventId)
    {
        if (PlayerPrefs.GetInt(uniqueKey, 0) == 0)
        {
            PlayerPrefs.SetInt(uniqueKey, 1);
            PlayerPrefs.Save();
            SendDesignEvent(eventId);
        }
    }

    /// <summary>A resource gained or spent: how much of which currency, for what kind of thing and which one.</summary>
    public static void SendResourceEvent(ResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
    {
        GameAnalytics.NewDesignEvent(string.Format("Resource:{0}:{1}:{2}:{3}:{4}", flowType, currency, itemType, itemId, amount));
    }

    /// <summary>A purchase: where it was made (the cart), the item's kind and id, and its receipt.</summary>
    public static void SendBusinessEvent(ShopItem item, string[] receiptValidationData, string cartType, string itemType)
    {
        GameAnalytics.NewDesignEvent(string.Format("Business:{0}:{1}:{2}:{3}", cartType, itemType, item.analyticsItemId, receiptValidationData == null ? "NoReceipt" : "Receipt"));
    }
}
