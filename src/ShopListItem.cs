using UnityEngine;

/// <summary>
/// An item in the shop: its name, what it gives, and its price on a buy button that asks to be tapped again to confirm.
/// Without the gems a gem item needs, the not-enough-gems pop-up offers the packs that would cover them.
/// </summary>
public class ShopListItem : MonoBehaviour
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh descriptionText;
    public tk2dSprite thumbnailSprite;
    public ConfirmBuyButton buyButton;

    private ShopItem shopItem;

    private void Awake()
    {
        buyButton.OnClick += BuyButtonClickHandler;
    }

    public void AssignShopItem(ShopItem item)
    {
        shopItem = item;
        nameText.SetText(item.Name);
        descriptionText.SetText(item.Description);
        thumbnailSprite.SetSprite(item.spriteName);
        buyButton.UpdateCostText(item.FormattedPrice);
    }

    private void BuyButtonClickHandler()
    {
        ShopItem item = shopItem;
        if (item.currency == ShopItem.CurrencyType.Gem && item.Price > PlayerSystem.Instance.DisplayedGems)
        {
            MonoSingleton<UIManager>.Instance.ShowNotEnoughGemPopUp((int)item.Price);
            return;
        }
        MonoSingleton<ShopManager>.Instance.RequestItemPurchase(item, MonoSingleton<CloudSaveManager>.Instance.UserId, receiptValidationData =>
        {
            int gems = 0;
            foreach (ShopItem.ItemData itemData in item.GetItemData())
            {
                gems += itemData.itemType == ShopItem.ItemType.Gems ? (int)itemData.quantity : 0;
            }
            if (gems > 0)
            {
                MonoSingleton<UIManager>.Instance.ShowReceiveGemEffect(gems, 10);
            }
            if (item.isIAP)
            {
                AnalyticsManager.SendBusinessEvent(item, receiptValidationData, "Shop", item.analyticsItemType);
            }
        });
    }
}
