using System;

/// <summary>
/// One skin a creature can wear, found by its name: its looks, its name and season, and how it is had (its price in
/// gems, a store product, or an event's reward).
/// </summary>
[Serializable]
public class CreatureSkinData
{
    public string name;
    public tk2dSpriteData unlockedSpriteData;
    public tk2dSpriteData upgradeThumbnail;
    public string animationClipName = string.Empty;
    public tk2dSpriteData lockedSpriteData;
    public string nameKey = string.Empty;
    public string seasonKey = string.Empty;
    public int cost;
    /// <summary>The store product that sells it, if it is sold for real money.</summary>
    public string productId = string.Empty;
    public string eventCode = string.Empty;
    public bool isNotForSale;
    public bool isReserved;
    public bool isOnlyShownWhenOwned;
}
