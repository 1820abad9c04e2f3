/*
 * Shows the reward for one event bug and offers a video ad for a fivefold reward.
 * PrepareBeforeShowPopUp opens on the plain collect and watch-ad buttons. A watch-ad click checks
 * reachability, hides both buttons and asks AdManager for an ad. ShowVideoAdCallback then either
 * adds the ad bonus experience and swaps in the ad-reward collect button, or restores the first
 * layout. Either collect button starts the experience effect for its amount and hides the popup,
 * and the description is localized with a count of 1 or 5 to match the layout shown.
 */
using UnityEngine;

public class EventBugRewardPopup : PopUp {
    private const string FORMAT = "x {0}";

    public tk2dTextMesh amountText;
    public SpriteButton collectButton;
    public SpriteButton watchAdButton;
    public SpriteButton collectAdRewardButton;
    public tk2dLocalizedText descLocalized;

    /// <summary>
    /// Hooks the three button handlers and fills the description with a count of 1, so it reads
    /// correctly before the first show.
    /// </summary>
    public override bool Init() {
        if (base.Init()) {
            collectButton.OnClick += CollectButtonClickHandler;
            watchAdButton.OnClick += WatchAdButtonClickHandler;
            collectAdRewardButton.OnClick += CollectAdRewardButtonClickHandler;
            UpdateText(1);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Skipped when no localized description is assigned; count fills the format slot, 1 for the
    /// plain reward and 5 for the ad reward.
    /// </summary>
    private void UpdateText(int count = 1) {
        if (descLocalized != null) {
            descLocalized.LocalizeTextFormat(count);
        }
    }

    private void ShowWatchAdUI() {
        collectButton.gameObject.SetActiveWithCheck(true);
        watchAdButton.gameObject.SetActiveWithCheck(true);
        collectAdRewardButton.gameObject.SetActiveWithCheck(false);
        UpdateText(1);
    }

    private void ShowAdRewardsUI() {
        collectButton.gameObject.SetActiveWithCheck(false);
        watchAdButton.gameObject.SetActiveWithCheck(false);
        collectAdRewardButton.gameObject.SetActiveWithCheck(true);
        UpdateText(5);
    }

    /// <summary>
    /// The Watched design event is sent on every click before the reachability check, so it is
    /// counted even when no ad is requested.
    /// </summary>
    private void WatchAdButtonClickHandler() {

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:EventBug:Watched");

        if (Application.internetReachability == NetworkReachability.NotReachable) {

            // With no network the plain layout is reshown and the internet-required popup opened
            // instead of an ad.
            ShowWatchAdUI();
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false, false);

            return;
        }

        // Disabling the button and hiding both choices keeps a second tap from requesting another
        // ad while one is pending; an unhandled callback result restores them.
        watchAdButton.IsEnabled = false;

        collectButton.gameObject.SetActiveWithCheck(false);
        watchAdButton.gameObject.SetActiveWithCheck(false);

        MonoSingleton<AdManager>.Instance.ShowVideoAds("eventbug", ShowVideoAdCallback);
    }

    private void ShowVideoAdCallback(AdManager.VideoAdResult result) {
        // SUCCESS, TIMEOUT and FAILED all grant the ad bonus, and FAILED also shows the no-ads
        // message. Any other result shows a generic error and returns to the watch-ad layout with
        // the button enabled.
        if (result == AdManager.VideoAdResult.SUCCESS || result == AdManager.VideoAdResult.TIMEOUT || result == AdManager.VideoAdResult.FAILED) {

            if (result == AdManager.VideoAdResult.FAILED) {
                MonoSingleton<UIManager>.Instance.DisplayGeneralMessagePopUp(Evmevan.Language.Get("ui_text_noads_title", "Game"),
                Evmevan.Language.Get("ui_text_noads_desc", "Game"), MonoSingleton<SpriteSettingManager>.Instance.internetRequiredSprite);

                // Adds only the bonus over the plain reward: with ExpPerBug 10 this is 10 * 5 - 10
                // = 40.
                MonoSingleton<MonthlyLevelManager>.Instance.AddExp((MonoSingleton<EventBugManager>.Instance.ExpPerBug * 5) - MonoSingleton<EventBugManager>.Instance.ExpPerBug);
                ShowAdRewardsUI();
            } else {

                MonoSingleton<MonthlyLevelManager>.Instance.AddExp((MonoSingleton<EventBugManager>.Instance.ExpPerBug * 5) - MonoSingleton<EventBugManager>.Instance.ExpPerBug);

                ShowAdRewardsUI();
            }
        } else {

            MonoSingleton<UIManager>.Instance.DisplayGeneralMessagePopUp(Evmevan.Language.Get("ui_text_genericerror_title", "Game"),
                Evmevan.Language.Get("ui_text_genericerror_desc", "Game"), MonoSingleton<SpriteSettingManager>.Instance.internetRequiredSprite);

            ShowWatchAdUI();
            watchAdButton.IsEnabled = true;
        }
    }

    private void CollectButtonClickHandler() {
        collectButton.IsEnabled = false;

        // The effect starts at a fixed offset from the button and carries ExpPerBug once for the
        // plain reward.
        MonoSingleton<EventBugManager>.Instance.PlayExpEffect(collectButton.transform.position + new Vector3(225, -47, 0), MonoSingleton<EventBugManager>.Instance.ExpPerBug);

        HidePopUp();
    }

    private void CollectAdRewardButtonClickHandler() {
        collectAdRewardButton.IsEnabled = false;

        // Passes five times ExpPerBug, e.g. 50 for ExpPerBug 10, matching the count of 5 shown by
        // ShowAdRewardsUI.
        MonoSingleton<EventBugManager>.Instance.PlayExpEffect(collectAdRewardButton.transform.position + new Vector3(225, -47, 0), MonoSingleton<EventBugManager>.Instance.ExpPerBug * 5);

        HidePopUp();
    }

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();           

        // Each show resets to the watch-ad layout, so a popup last closed on the ad-reward layout
        // reopens with the choice again.
        ShowWatchAdUI();

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:EventBug:Shown");
    }

    public override void EnableButtons() {
        base.EnableButtons();
        // Turns all three buttons on regardless of which layout is visible; hidden ones stay
        // hidden.
        collectButton.IsEnabled = true;
        watchAdButton.IsEnabled = true;
        collectAdRewardButton.IsEnabled = true;
    }

    public override void DisableButtons() {
        base.DisableButtons();
        collectButton.IsEnabled = false;
        watchAdButton.IsEnabled = false;
        collectAdRewardButton.IsEnabled = false;
    }
}
