/// <summary>
/// A button that buys a shop item: it shows the item's price, and the store's once the store lists it.
/// </summary>
public class IAPSpriteButton : SpriteButton
{
    public tk2dTextMesh priceText;

    private ShopItem shopItem;

    public void AssignShopItem(ShopItem item)
    {
        shopItem = item;
        shopItem.OnUpdated += UpdatePriceText;
        UpdatePriceText();
    }

    private void UpdatePriceText()
    {
        priceText.SetText(shopItem.FormattedPrice);
    }
}
