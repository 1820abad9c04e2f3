/// <summary>
/// An item that gives several things at once; bundledItemTypes and bundledItemQuantity list bundledItemData's entries.
/// </summary>
public class BundleShopItem : ShopItem
{
    public ItemType[] bundledItemTypes;
    public int[] bundledItemQuantity;
    public ItemData[] bundledItemData;

    public override ItemData[] GetItemData()
    {
        return bundledItemData;
    }
}
