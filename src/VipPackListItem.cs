/*
 * List entry for the VIP daily pack. Each time it is enabled, it fills its texts from
 * ShopManager's VipPackShopItem and switches between a buy layout and a collect layout, depending
 * on whether the pack is active. Both buttons lead to one click handler, which opens the claim
 * pop-up for an active pack and the subscription offer otherwise. Nothing is updated or opened
 * when the shop has no VIP pack item.
 */
using UnityEngine;

public class VipPackListItem : MonoBehaviour
{
    public tk2dTextMesh nameText;
    public tk2dTextMesh descriptionText;
    public tk2dTextMesh slashedText;

    public SpriteButton actionButton;
    public tk2dTextMesh buttonText;
    public tk2dTextMesh dayText;

    public tk2dTextMesh button2Text;
    public SpriteButton action2Button;

    void Awake()
    {
        actionButton.OnClick += ActionButtonClickHandler;
        action2Button.OnClick += ActionButtonClickHandler;
    }

    void ActionButtonClickHandler()
    {
        if(MonoSingleton<ShopManager>.Instance.VipPackShopItem != null)
        {
            if(MonoSingleton<ShopManager>.Instance.VipPackShopItem.IsActive)
            {
                MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.VIP_PACK_CLAIM);
            }
            else
            {
                MonoSingleton<UIManager>.Instance.ShowVipSubscriptionOfferPopUp();
            }
        }
    }

    void OnEnable()
    {
        UpdateDisplayInfo();
    }

    void UpdateDisplayInfo()
    {
        if(MonoSingleton<ShopManager>.Instance.VipPackShopItem != null)
        {
            var vipPackShopItem = MonoSingleton<ShopManager>.Instance.VipPackShopItem;
            var count = vipPackShopItem.dailyItems.Length;
            // Uses the first daily item's quantity for every day, so dailyItems needs at least one
            // entry. For example, 5 per day over 30 items gives the arguments 5 and 30, and a
            // total of 150.
            var quantity = (int) vipPackShopItem.dailyItems[0].quantity;
            
            nameText.SetText(string.Format(Evmevan.Language.Get("vipsubscription_itemdesc1", "Shop"), quantity, count));
            descriptionText.SetText(string.Format(Evmevan.Language.Get("vipsubscription_itemdesc2", "Shop"), quantity * count));
            slashedText.SetText(MonoSingleton<ShopManager>.Instance.VipPackOriginalValueItem.FormattedPrice);

            if(vipPackShopItem.IsActive)
            {
                ShowCollectUI();
            }
            else
            {
                ShowBuyUI();
            }
        }
    }

    void ShowCollectUI()
    {
        var vipPackShopItem = MonoSingleton<ShopManager>.Instance.VipPackShopItem;
        var collectedDays = vipPackShopItem.collectedDays;

        // Current day of the subscription, counted from 1 on the start date in server UTC calendar
        // days and capped at the number of daily items; startDate must have a value. For example,
        // a pack started two days ago with 7 items is on day 3, so the button offers collection
        // while fewer than 3 days have been collected.
        var activeDay = Mathf.Min((MonoSingleton<TimeManager>.Instance.ServerUtcTime.Date.Subtract(vipPackShopItem.startDate.Value.Date).Days) + 1, vipPackShopItem.dailyItems.Length);

        if(activeDay > collectedDays)
        {
            button2Text.SetText(Evmevan.Language.Get("ui_text_collectreward", "Game"));
        }
        else
        {
            button2Text.SetText(Evmevan.Language.Get("ui_text_claimed", "Game"));
        }

        dayText.SetText(string.Format(Evmevan.Language.Get("ui_textformat_day", "Game"), vipPackShopItem.collectedDays));

        slashedText.gameObject.SetActiveWithCheck(false);
        actionButton.gameObject.SetActiveWithCheck(false);
        action2Button.gameObject.SetActiveWithCheck(true);
    }

    void ShowBuyUI()
    {
        buttonText.SetText(Evmevan.Language.Get("ui_text_buy", "Game"));

        slashedText.gameObject.SetActiveWithCheck(true);
        actionButton.gameObject.SetActiveWithCheck(true);
        action2Button.gameObject.SetActiveWithCheck(false);
    }
}
