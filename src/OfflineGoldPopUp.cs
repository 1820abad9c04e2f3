/*
 * Offers the player the gold earned while away, either as it stands or raised by watching a video
 * ad. PrepareBeforeShowPopUp resets both extra amounts, shows PlayerSystem's uncollected gold and
 * brings back the collect and watch buttons. A granted ad works out a bonus from
 * offlineGoldBonusMultiplier and swaps in the ad-reward collect button. It then tweens the shown
 * total up over one second before enabling that button. Either collect handler adds its extras to
 * UncollectedOfflineGold, has GameManager collect it and hides the pop-up. clawOfMidasExtraGold is
 * zeroed on each show and is added into every sum.
 */
using UnityEngine;
using Evmevan;
using DG.Tweening;
using GameAnalyticsSDK;

public class OfflineGoldPopUp : PopUp
{
    public SpriteButton watchAdButton;
    public SpriteButton collectButton;
    public IconText goldText;
    public SpriteButton collectAdRewardButton;

    public GameObject goldBoostIconObject;

    ObscuredBigNumber adRewardExtraGold = default(ObscuredBigNumber);
    ObscuredBigNumber clawOfMidasExtraGold = default(ObscuredBigNumber);

    /// <summary>
    /// A single plugin is shared by all instances and lets DOTween interpolate BigNumber values.
    /// </summary>
    static BigNumber.TweenPlugin bigNumberTweenPlugin = new BigNumber.TweenPlugin();

    public override bool Init()
    {
        if (base.Init())
        {
            watchAdButton.OnClick += WatchAdButtonClickHandler;
            collectButton.OnClick += CollectButtonClickHandler;
            collectAdRewardButton.OnClick += CollectAdRewardButtonClickHandler;

            return true;
        }

        return false;
    }

    protected void WatchAdButtonClickHandler()
    {
        // With no network both buttons stay usable and an internet-required pop-up is shown
        // instead.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            watchAdButton.IsEnabled = true;
            collectButton.IsEnabled = true;

            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
        }
        else
        {
            watchAdButton.IsEnabled = false;
            collectButton.IsEnabled = false;

            // Counted when the ad is requested, before its result is known.
            GameAnalytics.NewDesignEvent("Ads:QueenGold:Watched");

            AdManager.Instance.ShowVideoAds("offlinegold", ShowVideoAdCallback);
        }
    }

    void ShowVideoAdCallback(AdManager.VideoAdResult result)
    {
        // TIMEOUT and NO_ADS grant the bonus just like SUCCESS.
        if (result == AdManager.VideoAdResult.SUCCESS || result == AdManager.VideoAdResult.TIMEOUT || result == AdManager.VideoAdResult.NO_ADS)
        {
            if (result == AdManager.VideoAdResult.NO_ADS)
            {
                UIManager.Instance.DisplayGeneralMessagePopUp(Language.Get("ui_text_noads_title"), Language.Get("ui_text_noads_desc"), SpriteSettingManager.Instance.internetRequiredSprite);
            }

            BigNumber offlineGold = PlayerSystem.Instance.UncollectedOfflineGold.ToBigNumber() + clawOfMidasExtraGold.ToBigNumber();
            // The bonus is rounded; with 1000 offline gold and a multiplier of 2, extraGold is
            // 2000 and the shown total climbs to 3000.
            BigNumber extraGold = BigNumber.Round(offlineGold * (BigNumber)FormulaSettings.Instance.monsterGoldVars.offlineGoldBonusMultiplier);

            goldText.SetText(NumberUtils.ToGameDisplayString(offlineGold, true), true);

            // Kept for CollectAdRewardButtonClickHandler, which adds it when the player collects.
            adRewardExtraGold = extraGold;

            Sequence tweenSequence = DOTween.Sequence();

            collectButton.gameObject.SetActive(false);
            watchAdButton.gameObject.SetActive(false);
            collectAdRewardButton.gameObject.SetActive(true);
            // Stays disabled until the tween's closing callback, so collecting waits for the
            // count-up.
            collectAdRewardButton.IsEnabled = false;

            tweenSequence.Append(DOTween.To(
                                            bigNumberTweenPlugin
                                            , () => { return offlineGold; }                                 // the getter method
                                            , (x) => {
                                                // The setter writes back to the captured local, so
                                                // each tween step redraws the text with the current
                                                // interpolated value.
                                                offlineGold = x;
                                                goldText.SetText(NumberUtils.ToGameDisplayString(offlineGold, true), true);
                                            }  // the setter method
                                            , offlineGold + extraGold                                          // the final value
                                            , 1.0f                                                             // the duration of the tween
                                         ));

            tweenSequence.AppendCallback(() =>
            {
                collectAdRewardButton.IsEnabled = true;
            });
        }
        else
        {
            watchAdButton.IsEnabled = true;
            collectButton.IsEnabled = true;

            UIManager.Instance.DisplayGeneralMessagePopUp(Language.Get("ui_text_genericerror_title"), Language.Get("ui_text_genericerror_desc"), SpriteSettingManager.Instance.internetRequiredSprite);
        }
    }

    protected void CollectButtonClickHandler()
    {
        collectButton.IsEnabled = false;

        // Extras are folded into UncollectedOfflineGold before CollectOfflineGold runs.
        PlayerSystem.Instance.UncollectedOfflineGold = PlayerSystem.Instance.UncollectedOfflineGold.ToBigNumber() + clawOfMidasExtraGold.ToBigNumber();
        GameManager.Instance.CollectOfflineGold();
        HidePopUp();
    }

    protected void CollectAdRewardButtonClickHandler()
    {
        collectAdRewardButton.IsEnabled = false;

        // Also adds the ad bonus, which is zero unless an ad was granted since the last show.
        PlayerSystem.Instance.UncollectedOfflineGold = PlayerSystem.Instance.UncollectedOfflineGold.ToBigNumber() + adRewardExtraGold.ToBigNumber() + clawOfMidasExtraGold.ToBigNumber();
        GameManager.Instance.CollectOfflineGold();
        HidePopUp();
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        // Reset on every show so a bonus from an earlier ad is not carried over.
        adRewardExtraGold = ObscuredBigNumber.ZERO;

        BigNumber offlineGold = PlayerSystem.Instance.UncollectedOfflineGold;
        goldText.SetText(NumberUtils.ToGameDisplayString(offlineGold, true), true);

        clawOfMidasExtraGold = ObscuredBigNumber.ZERO;

        goldBoostIconObject.SetActiveWithCheck(false);

        collectButton.gameObject.SetActive(true);
        watchAdButton.gameObject.SetActive(true);
        collectAdRewardButton.gameObject.SetActive(false);

        GameAnalytics.NewDesignEvent("Ads:QueenGold:Shown");
    }

    /// <summary>
    /// Only the collect and watch buttons are handled here; collectAdRewardButton is left to the ad
    /// flow.
    /// </summary>
    public override void EnableButtons()
    {
        base.EnableButtons();
        watchAdButton.IsEnabled = true;
        collectButton.IsEnabled = true;
    }

    public override void DisableButtons()
    {
        base.DisableButtons();
        watchAdButton.IsEnabled = false;
        collectButton.IsEnabled = false;
    }
}
