/*
 * Sells a limited-time bundle and counts down until its promotion ends. Init binds the buy button
 * to the bundle found by its product id. On purchase the callback hides the offer, completes the
 * promotion, plays the reward effect with newly acquired crystals, sends analytics and saves.
 * PrepareBeforeShowPopUp fills in the two bundle amounts and reads the remaining time from
 * PromotionManager only while server time is synced. Update counts timeRemaining down by frame
 * time. It stops, switching the label to last-chance text, once sync is lost or the time runs out.
 */
using UnityEngine;
using Evmevan;

public class PearlValuePackOfferPopUp : PopUp
{
    public tk2dTextMesh timeText;
    public tk2dTextMesh timeLabel;
    public IAPSpriteButton buyButton;
    public tk2dTextMesh pearlsAmountText;
    public tk2dTextMesh gemsAmountText;

    float timeRemaining;
    bool isUpdating = true;

    public override bool Init()
    {
        if (base.Init())
        {
            // The bundle id must exist in the shop, since its item is bound straight to the
            // button.
            ShopItem shopItem = ShopManager.Instance.FindItem("com.evmevan.crabwar.bundle.pearlvaluepack");
            buyButton.AssignShopItem(shopItem);
            buyButton.OnClick += BuyButtonClickHandler;

            return true;
        }

        return false;
    }

    void BuyButtonClickHandler()
    {
        BundleShopItem bundleShopItem = ShopManager.Instance.FindItem("com.evmevan.crabwar.bundle.pearlvaluepack") as BundleShopItem;

        ShopManager.Instance.RequestItemPurchase(bundleShopItem,
                                                 CloudSaveManager.Instance.UserId,
                                                 (receiptValidationData) =>
                                                 {
                                                     HidePopUp();

                                                     UIManager.Instance.HidePearlValuePackOfferButton(true);

                                                     PromotionManager.Instance.CompletePromotion("PEARLOFFERPACK");

                                                     var crystalList = CrystalManager.Instance.GetNewAcquiredCrystals();
                                                     // New crystals are read and then reset, so the
                                                     // reward effect shows them only once.
                                                     CrystalManager.Instance.ResetNewAcquiredCrystals();

                                                     // Passes the first bundled quantity, the same one
                                                     // shown in pearlsAmountText.
                                                     UIManager.Instance.ShowReceiveTournamentRewardEffect(bundleShopItem.bundledItemQuantity[0], 25, crystalList, 0, 0);

                                                     AnalyticsManager.SendBusinessEvent(bundleShopItem, receiptValidationData, "LimitedOffer", "PearlValuePack");

                                                     // Saved straight after the grant and the promotion's
                                                     // completion.
                                                     GameManager.Instance.SaveGame(true);
                                                 });
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        BundleShopItem bundleShopItem = ShopManager.Instance.FindItem("com.evmevan.crabwar.bundle.pearlvaluepack") as BundleShopItem;
        pearlsAmountText.SetText(string.Format(Language.Get("ui_textformat_gem"), bundleShopItem.bundledItemQuantity[0]), true);
        gemsAmountText.SetText(string.Format(Language.Get("ui_textformat_crystal"), bundleShopItem.bundledItemQuantity[1]), true);

        if (TimeManager.Instance.IsServerTimeSync)
        {
            // While the promotion is active, each opening sets its expiry and has the HUD button
            // re-check its own time.
            if (PromotionManager.Instance.IsPromotionActive("PEARLOFFERPACK"))
            {
                PromotionManager.Instance.SetPearlOfferPackPromotionExpireDate();
                UIManager.Instance.pearlValuePackOfferButton.CheckRemainingTime();
            }

            timeRemaining = PromotionManager.Instance.GetPromotionRemainingTime("PEARLOFFERPACK");
        }
        else
        {
            // Without server sync the countdown starts at zero, and dashes are shown in place of a
            // time.
            timeRemaining = 0f;
        }

        UpdateRemainingTimeLabel();
        UpdateRemainingTimeText();
        isUpdating = true;
    }

    void Update()
    {
        if (isUpdating)
        {
            UpdateRemainingTimeText();

            // Text is drawn before this check, so the final frame shows 0:00:00 or dashes before
            // updating stops.
            if (!TimeManager.Instance.IsServerTimeSync || timeRemaining <= 0f)
            {
                UpdateRemainingTimeLabel();
                isUpdating = false;
            }

            // Decremented after the check, so it can dip below zero; the text then reads 0:00:00.
            timeRemaining -= Time.deltaTime;
        }
    }

    void UpdateRemainingTimeText()
    {
        if (!TimeManager.Instance.IsServerTimeSync)
        {
            timeText.SetText("--:--:--", true);
        }
        else if (timeRemaining > 0)
        {
            timeText.SetText(DateTimeEx.SecondsToHourMinutesString(timeRemaining), true);
        }
        else
        {
            timeText.SetText("0:00:00", true);
        }
    }

    void UpdateRemainingTimeLabel()
    {
        if (!TimeManager.Instance.IsServerTimeSync)
        {
            // Unsynced time keeps the running-offer label; only a synced, expired offer switches
            // to the last-chance text.
            timeLabel.SetLanguageText("ui_popup_evmevancraboffer_text_offerexpirein", "Game");
        }
        else if (timeRemaining > 0)
        {
            timeLabel.SetLanguageText("ui_popup_evmevancraboffer_text_offerexpirein", "Game");
        }
        else
        {
            timeLabel.SetLanguageText("ui_popup_evmevancraboffer_text_offerlastchance", "Game");
        }
    }
}
