using UnityEngine;

/// <summary>
/// A perk's row in the shop: its name, description and price, and the button that buys it with gems at one tap; without
/// the gems, the not-enough-gems pop-up offers the packs that would cover them. The row shows while the shop offers
/// the item.
/// </summary>
public class ShopMenuListItemWithDesc : MonoBehaviour
{
    /// <summary>The identifier of the shop item the row shows.</summary>
    public string identifier;
    public tk2dTextMesh nameText;
    public tk2dTextMesh descriptionText;
    public tk2dSprite thumbnailSprite;
    public BuyButton buyWithGemButton;
    /// <summary>Lets a price of 0 be bought, free, where it otherwise means the item is not for sale; the row then shows
    /// even while the shop does not offer the item.</summary>
    public bool allowFreeItem;

    private ShopItem Item
    {
        get { return MonoSingleton<ShopManager>.Instance.FindItem(identifier); }
    }

    private void Awake()
    {
        buyWithGemButton.OnClick += BuyWithGemButtonClickHandler;
    }

    public void UpdateStatInfo()
    {
        ShopItem item = Item;
        gameObject.SetActiveWithCheck(item.IsEnabled || allowFreeItem);
        nameText.SetText(item.Name);
        descriptionText.SetText(item.Description);
        thumbnailSprite.SetSprite(item.spriteName);
        buyWithGemButton.UpdateCostText(item.FormattedPrice);
        buyWithGemButton.IsEnabled = item.Price > 0d || allowFreeItem;
    }

    private void BuyWithGemButtonClickHandler()
    {
        ShopItem item = Item;
        if (item.Price > PlayerSystem.Instance.DisplayedGems)
        {
            MonoSingleton<UIManager>.Instance.ShowNotEnoughGemPopUp((int)item.Price);
            return;
        }
        MonoSingleton<ShopManager>.Instance.RequestItemPurchase(item, MonoSingleton<CloudSaveManager>.Instance.UserId, null);
    }
}
