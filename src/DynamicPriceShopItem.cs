using System;

/// <summary>
/// An item whose price is worked out when it is asked for, such as refreshing the skills still cooling down.
/// </summary>
public class DynamicPriceShopItem : ShopItem
{
    public Func<int> dynamicPriceDelegate;

    public override double Price
    {
        get { return dynamicPriceDelegate(); }
    }
}
