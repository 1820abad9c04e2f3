/*
 * Shows the fairy fragment reward and offers a video ad that doubles the displayed amount.
 * PrepareBeforeShowPopUp enables all buttons and shows the plain layout. A watch-ad click hides
 * the choices and requests an ad. ShowVideoAdCallback either reports the extra fragments to
 * MissionManager and switches to the doubled layout, or restores the choice. The collect buttons
 * start a particle effect with FragmentDrop or twice it and hide the popup.
 */
using UnityEngine;

public class EventFairyRewardPopUp : PopUp {
    private const string FORMAT = "x {0}";

    public tk2dTextMesh amountText;
    public SpriteButton collectButton;
    public SpriteButton watchAdButton;
    public SpriteButton collectAdRewardButton;

    public override bool Init() {
        if (base.Init()) {
            collectButton.OnClick += CollectButtonClickHandler;
            watchAdButton.OnClick += WatchAdButtonClickHandler;
            collectAdRewardButton.OnClick += CollectAdRewardButtonClickHandler;

            return true;
        } else {
            return false;
        }
    }

    private void ShowWatchAdUI() {
        // amountText is rewritten from FragmentDrop on every layout change: FragmentDrop 3 gives
        // "x 3" here and "x 6" in ShowAdRewardsUI.
        amountText.SetText(string.Format(FORMAT, MonoSingleton<FairyManager>.Instance.FragmentDrop));
        collectButton.gameObject.SetActiveWithCheck(true);
        watchAdButton.gameObject.SetActiveWithCheck(true);
        collectAdRewardButton.gameObject.SetActiveWithCheck(false);
    }

    private void ShowAdRewardsUI() {
        amountText.SetText(string.Format(FORMAT, MonoSingleton<FairyManager>.Instance.FragmentDrop * 2));
        collectButton.gameObject.SetActiveWithCheck(false);
        watchAdButton.gameObject.SetActiveWithCheck(false);
        collectAdRewardButton.gameObject.SetActiveWithCheck(true);
    }

    private void WatchAdButtonClickHandler() {

        // The Watched event fires before the reachability check; with no network the plain layout
        // returns and the internet-required popup opens instead of an ad.
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:EventFairy:Watched");

        if (Application.internetReachability == NetworkReachability.NotReachable) {

            ShowWatchAdUI();
            MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false, false);

            return;
        }

        // Disabling and hiding the choices keeps a second tap from requesting another ad until the
        // callback runs.
        watchAdButton.IsEnabled = false;

        collectButton.gameObject.SetActiveWithCheck(false);
        watchAdButton.gameObject.SetActiveWithCheck(false);

        MonoSingleton<AdManager>.Instance.ShowVideoAds("eventfairy", ShowVideoAdCallback);
    }

    private void ShowVideoAdCallback(AdManager.VideoAdResult result) {
        // SUCCESS, TIMEOUT and FAILED all lead to the doubled layout, and only FAILED adds the
        // no-ads message first. Other results show a generic error and re-enable the watch-ad
        // button.
        if (result == AdManager.VideoAdResult.SUCCESS || result == AdManager.VideoAdResult.TIMEOUT || result == AdManager.VideoAdResult.FAILED) {

            if (result == AdManager.VideoAdResult.FAILED) {

                MonoSingleton<UIManager>.Instance.DisplayGeneralMessagePopUp(Evmevan.Language.Get("ui_text_noads_title", "Game"),
                Evmevan.Language.Get("ui_text_noads_desc", "Game"), MonoSingleton<SpriteSettingManager>.Instance.internetRequiredSprite);

                // Reports one FragmentDrop to the FairyFragments objective, the difference between
                // the doubled and plain amounts (6 - 3 = 3).
                MonoSingleton<MissionManager>.Instance.TriggerMissionObjective(MissionManager.Objective.FairyFragments, MonoSingleton<FairyManager>.Instance.FragmentDrop);
                ShowAdRewardsUI();
            } else {

                MonoSingleton<MissionManager>.Instance.TriggerMissionObjective(MissionManager.Objective.FairyFragments, MonoSingleton<FairyManager>.Instance.FragmentDrop);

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

        // The effect starts 150 units right of and 50 below the button and carries the plain
        // FragmentDrop.
        MonoSingleton<FairyManager>.Instance.PlayParticleEffect(collectButton.transform.position + new Vector3(150, -50, 0), MonoSingleton<FairyManager>.Instance.FragmentDrop);

        HidePopUp();
    }

    private void CollectAdRewardButtonClickHandler() {
        collectAdRewardButton.IsEnabled = false;

        // Uses a 225 offset and twice FragmentDrop, matching the doubled text.
        MonoSingleton<FairyManager>.Instance.PlayParticleEffect(collectAdRewardButton.transform.position + new Vector3(225, -50, 0), MonoSingleton<FairyManager>.Instance.FragmentDrop * 2);

        HidePopUp();
    }

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();
        // All three buttons are re-enabled on every show, since the click handlers leave the used
        // button disabled.
        watchAdButton.IsEnabled = true;
        collectAdRewardButton.IsEnabled = true;
        collectButton.IsEnabled = true;

        ShowWatchAdUI();

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:EventFairy:Shown");
    }
}
