using System;
using Evmevan;

/// <summary>
/// An item of the shop: what it costs, in which currency, and what it gives. A store (real money) item shows the
/// price the store lists for its product.
/// </summary>
public class ShopItem
{
    public enum CurrencyType
    {
        Gem,
        Gold,
        RealMoney
    }

    public enum ItemType
    {
        MassiveGold,
        InstantKill,
        RefreshSkills,
        AutoTap,
        Gems,
        Crystals,
        Chest,
        EventChest,
        Charge,
        PrestigeNoReset,
        AllPowers,
        EvmevanCrab,
        AmethystGemFullSet,
        EmeraldGemFullSet,
        GarnetGemFullSet,
        VipSubscription,
        SkillPoint,
        Bundle,
        Skin_CNY2019_IAP1,
        Skin_CNY2019_IAP2,
        Skin_CNY2019_IAP3,
        Skin_CARNIVAL2019_IAP1,
        Skin_CARNIVAL2019_IAP2,
        Skin_CARNIVAL2019_IAP3
    }

    /// <summary>One thing an item gives, and how many.</summary>
    [Serializable]
    public class ItemData
    {
        public ItemType itemType;
        public double quantity;
    }

    public string identifier;
    public string shortKey;
    public bool isConsumable;
    public bool isIAP;
    public string spriteName;
    public CurrencyType currency;
    public double price;
    public ItemType itemType;
    public double quantity;
    public ItemData itemData;
    /// <summary>Whether the shop offers the item now; always, without one.</summary>
    public Func<bool> enabledDelegate;
    /// <summary>Shown in place of a price of 0.</summary>
    public string specialPriceText;
    public string analyticsItemType;
    public string analyticsItemId;

    private IAPProduct product;

    public event Action OnUpdated;

    public virtual double Price
    {
        get { return price; }
    }

    public bool IsEnabled
    {
        get { return enabledDelegate == null || enabledDelegate(); }
    }

    public string Name
    {
        get { return Language.Get(shortKey + "_itemname", "Shop"); }
    }

    public virtual string Description
    {
        get { return string.Format(Language.Get(shortKey + "_itemdesc", "Shop"), quantity); }
    }

    /// <summary>The store's price for a store item; else the price in its currency, or the special text for 0.</summary>
    public string FormattedPrice
    {
        get
        {
            if (isIAP)
            {
                return product == null ? Language.Get("ui_text_na", "Game") : product.m_formattedPrice;
            }
            return Price == 0d && specialPriceText != null ? specialPriceText : Price.ToString("N0");
        }
    }

    public void SetIAPProduct(IAPProduct iapProduct)
    {
        product = iapProduct;
        OnUpdated?.Invoke();
    }

    /// <summary>What the item gives: its one entry, or none.</summary>
    public virtual ItemData[] GetItemData()
    {
        return itemData == null ? new ItemData[0] : new[] { itemData };
    }
}
