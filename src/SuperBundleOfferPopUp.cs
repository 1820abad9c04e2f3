/*
 * Offers a limited-time bundle and runs its purchase. PrepareBeforeShowPopUp reads the bundle's
 * item quantities, caches the pearl amount and seeds a countdown from the matching promotion.
 * Update then ticks the countdown each frame until it reaches zero or server time is lost. A
 * completed purchase ends the promotion, hides the offer button and menu, plays the bundle effect
 * with the cached pearl amount, sends an analytics event and saves.
 */
using Evmevan;
using UnityEngine;

public class SuperBundleOfferPopUp : PopUp {
    public tk2dTextMesh timeText;
    public tk2dTextMesh timeLabel;
    public IAPSpriteButton buyButton;
    public tk2dTextMesh pearlsAmountText;
    public tk2dTextMesh gemsAmountText;
    public tk2dTextMesh geneAmountText;
    public tk2dTextMesh legendConchAmountText;
    public tk2dTextMesh conchAmountText;
    public tk2dTextMesh originalPriceText;

    /// <summary>
    /// Seconds left on the promotion. It is set at show time and then reduced by Time.deltaTime,
    /// not re-read from the server.
    /// </summary>
    private double timeRemaining;
    /// <summary>
    /// Copied from the bundle's first quantity at show time. The purchase callback hands it to the
    /// dragon effect, so a purchase must follow a showing.
    /// </summary>
    private int pearlsAmount;
    private bool isUpdating = true;

    /// <summary>
    /// The buy button is bound to the bundle product. The original-price text takes the formatted
    /// price of a different product and places it in a localised template.
    /// </summary>
    public override bool Init() {
        if (base.Init()) {
            ShopItem shopItem = MonoSingleton<ShopManager>.Instance.FindItem("com.evmevan.crabwar.bundle.cny");
            buyButton.AssignShopItem(shopItem);
            buyButton.OnClick += BuyButtonClickHandler;

            ShopItem xmasShopItem = MonoSingleton<ShopManager>.Instance.FindItem("com.evmevan.crabwar.bundle.xmasoriginal");
            originalPriceText.SetText(string.Format(Language.Get("xmasbundle_2018_oriPrice", "Shop"), xmasShopItem.FormattedPrice));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Everything in the lambda runs only when the shop reports a completed purchase for the
    /// cloud-save user. Effect auto-play is switched off first. It is switched back on, and new
    /// crystals reset, only when the dragon effect finishes.
    /// </summary>
    private void BuyButtonClickHandler() {
        BundleShopItem bundleShopItem = MonoSingleton<ShopManager>.Instance.FindItem("com.evmevan.crabwar.bundle.cny") as BundleShopItem;
        MonoSingleton<ShopManager>.Instance.RequestItemPurchase(bundleShopItem, MonoSingleton<CloudSaveManager>.Instance.UserId,
                (receiptValidationData) => {
                    MonoSingleton<GameManager>.Instance.AutoPlayEffects = false;
                    MonoSingleton<UIManager>.Instance.HideSuperBundleOfferButton(true);

                    MonoSingleton<PromotionManager>.Instance.CompletePromotion(MonoSingleton<PromotionManager>.Instance.GetPromotionByProductId("com.evmevan.crabwar.bundle.cny"));

                    MonoSingleton<UIManager>.Instance.HideMenu();

                    DragonEffect dragon = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.DragonBundle) as DragonEffect;
                    dragon.gemAmount = pearlsAmount;

                    MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.DragonBundle, null, null, null, null, false,
                            () => {
                                MonoSingleton<GameManager>.Instance.AutoPlayEffects = true;
                                MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();
                            });

                    HidePopUp();

                    AnalyticsManager.SendBusinessEvent(bundleShopItem, receiptValidationData, "LimitedOffer", "CNY2019SuperBundleOffer");
                    MonoSingleton<GameManager>.Instance.SaveGame(true);
                });
    }

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();

        BundleShopItem shopItem = MonoSingleton<ShopManager>.Instance.FindItem("com.evmevan.crabwar.bundle.cny") as BundleShopItem;
        // Quantities are read by position: 0 pearls, 1 gems, 2 genes, 3 legend conches, 4 conches.
        // The bundle therefore needs at least five entries.
        pearlsAmount = shopItem.bundledItemQuantity[0];
        pearlsAmountText.SetText(string.Format("x{0}", pearlsAmount));
        gemsAmountText.SetText(string.Format("x{0}", shopItem.bundledItemQuantity[1]));
        geneAmountText.SetText(string.Format("x{0}", shopItem.bundledItemQuantity[2]));
        legendConchAmountText.SetText(string.Format("x{0}", shopItem.bundledItemQuantity[3]));
        conchAmountText.SetText(string.Format("x{0}", shopItem.bundledItemQuantity[4]));

        PromotionManager.Promotion promotion = MonoSingleton<PromotionManager>.Instance.GetPromotionByProductId("com.evmevan.crabwar.bundle.cny");
        // A countdown is taken only when server time is synced and the promotion exists and is
        // active. Otherwise it is 0, shown as "0:00:00", or as "--:--:--" while unsynced.
        if (MonoSingleton<TimeManager>.Instance.IsServerTimeSync && promotion != null && MonoSingleton<PromotionManager>.Instance.IsPromotionActive(promotion.id)) {
            timeRemaining = MonoSingleton<PromotionManager>.Instance.GetPromotionRemainingTime(MonoSingleton<PromotionManager>.Instance.GetPromotionByProductId("com.evmevan.crabwar.bundle.cny").id);
        } else {
            timeRemaining = 0;
        }
        UpdateRemainingTimeText();

        isUpdating = true;
    }

    /// <summary>
    /// Text is drawn before the stop check and the decrement, so the frame that finds zero or less
    /// still shows "0:00:00". Example: 0.01 s left with a 0.016 s frame gives -0.006, and the next
    /// frame shows zeros and stops. Only a new showing restarts the loop.
    /// </summary>
    private void Update() {
        if (isUpdating) {
            UpdateRemainingTimeText();

            if (!MonoSingleton<TimeManager>.Instance.IsServerTimeSync || timeRemaining <= 0) {
                isUpdating = false;
            }

            timeRemaining -= Time.deltaTime;
        }
    }

    private void UpdateRemainingTimeText() {
        if (!MonoSingleton<TimeManager>.Instance.IsServerTimeSync) {
            timeText.SetText("--:--:--");
        } else {
            if (timeRemaining > 0) {
                timeText.SetText(DateTimeEx.SecondsToHourMinutesString(timeRemaining));
            } else {
                timeText.SetText("0:00:00");
            }
        }
    }
}
