using System;
using Evmevan;

/// <summary>
/// An item whose description shows values that change, such as how much gold it gives now.
/// </summary>
public class DynamicDescriptionShopItem : ShopItem
{
    public Func<object[]> dynamicDescriptionDelegate;

    public override string Description
    {
        get { return string.Format(Language.Get(shortKey + "_itemdesc", "Shop"), dynamicDescriptionDelegate()); }
    }
}
