/// <summary>
/// The VIP subscription's offer: what it gives each day and its price; its button buys it through the store.
/// </summary>
public class VipSubscriptionOfferPopUp : PopUp
{
    public tk2dTextMesh descriptionText;
    public IAPSpriteButton buyButton;

    public override bool Init()
    {
        // Only when the base initialisation succeeds does the button get the shop item and the
        // click handler; otherwise Init returns false.
        if (base.Init())
        {
            buyButton.AssignShopItem(MonoSingleton<ShopManager>.Instance.VipPackShopItem);
            buyButton.OnClick += BuyButtonClickHandler;
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        // The description is read from the shop item on every show, not once at Init.
        descriptionText.SetText(MonoSingleton<ShopManager>.Instance.VipPackShopItem.Description);
    }

    private void BuyButtonClickHandler()
    {
        SubscriptionShopItem vipPack = MonoSingleton<ShopManager>.Instance.VipPackShopItem;
        // The pop-up hides only in this callback, after the business event is sent with the
        // receipt data and the "VipOffer" tag.
        MonoSingleton<ShopManager>.Instance.RequestItemPurchase(vipPack, MonoSingleton<CloudSaveManager>.Instance.UserId, receiptValidationData =>
        {
            AnalyticsManager.SendBusinessEvent(vipPack, receiptValidationData, "VipOffer", vipPack.analyticsItemType);
            HidePopUp();
        });
    }
}
