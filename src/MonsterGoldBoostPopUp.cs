/*
 * Shows the monster gold boost power-up from PowerUpManager and lets the player raise it by
 * watching video ads. Init binds the buttons and the power-up's deactivation event.
 * PrepareBeforeShowPopUp copies the alert state from the HUD button and redraws the view, and
 * Update ticks the countdown each frame while the boost runs. A watch tap checks reachability,
 * locks the buttons and hands off to AdManager. The callback records the watch, activates the
 * power-up again and redraws through UpdateDisplay. Level 3 hides the ad offer, and levels 1 and 2
 * each light one of three watch icons.
 */
using UnityEngine;
using Evmevan;
using PathologicalGames;

public class MonsterGoldBoostPopUp : PopUp
{
    //----- Variables -----//
    [Header("Components")]
    public SpriteButton watchAdButton;
    public SpriteButton okButton;
    public tk2dTextMesh timeText;
    public tk2dTextMesh boostText;
    public GameObject activeGroup;
    public GameObject inactiveGroup;
    public GameObject[] watchCountIcons;
    [Header("Colors")]
    public Color activeColor;
    public Color inactiveColor;
    //--- AlertIcon ---//
    [Header("AlertIcon")]
    public AlertIcon alertIcon;
    //------//

    private PowerUp powerUp;
    //----- End of Variables -----//

    public override bool Init()
    {
        if (base.Init())
        {
            // Init must run before Update, UpdateDisplay or the ad callback, since each of them
            // reads this field.
            powerUp = PowerUpManager.Instance.monsterGoldBoostSpecialPowerUp;
            closeButton.OnClick += CloseButtonClickHandler;
            watchAdButton.OnClick += WatchAdButtonClickHandler;
            okButton.OnClick += CloseButtonClickHandler;
            // When the boost runs out, the view switches to its inactive state without waiting for
            // the pop-up to be reopened.
            powerUp.OnDeactivated += UpdateDisplay;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the countdown text is touched per frame; colours, icons and boost text come from
    /// UpdateDisplay.
    /// </summary>
    void Update()
    {
        if (powerUp.IsActive)
        {
            // Up to one hour (3600 seconds) left uses the minutes format; 5400 seconds left
            // switches to the hours-and-minutes format.
            if (powerUp.DurationRemaining <= (60 * 60))
            {
                timeText.SetText(DateTimeEx.SecondsToMinutesString(powerUp.DurationRemaining), false);
            }
            else
            {
                timeText.SetText(DateTimeEx.SecondsToHourMinutesString(powerUp.DurationRemaining), false);
            }
        }
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        //--- AlertIcon ---//
        var goldBoostButton = UIManager.Instance.monsterGoldBoostButton.GetComponent<MonsterGoldBoostButton>();
        // Only an active alert is copied; the pop-up's own icon is switched off in
        // CloseButtonClickHandler, not here.
        if (goldBoostButton.alertIcon.IsActive)
        {
            alertIcon.SetActive(true);
        }
        //-----//

        UpdateDisplay();
    }

    /// <summary>
    /// The close and OK buttons both land here, so dismissing either way clears the alert on the
    /// pop-up and on the HUD button.
    /// </summary>
    protected override void CloseButtonClickHandler()
    {
        //--- AlertIcon ---//
        alertIcon.SetActive(false);
        //-----//

        base.CloseButtonClickHandler();

        //--- AlertIcon ---//
        var goldBoostButton = UIManager.Instance.monsterGoldBoostButton.GetComponent<MonsterGoldBoostButton>();
        goldBoostButton.alertIcon.SetActive(false);
        //-----//
    }

    protected void UpdateDisplay()
    {
        if (powerUp.IsActive)
        {
            // Level 3 or above counts as fully boosted: the active group replaces the ad offer and
            // the watch button is disabled.
            if (powerUp.level >= 3)
            {
                activeGroup.SetActive(true);
                inactiveGroup.SetActive(false);
                watchAdButton.IsEnabled = false;
            }
            else
            {
                activeGroup.SetActive(false);
                inactiveGroup.SetActive(true);
                watchAdButton.IsEnabled = true;
                // All three icons are cleared first so only the one for level 1 or 2 stays lit;
                // any other level below 3 leaves all three off.
                watchCountIcons[0].SetActive(false);
                watchCountIcons[1].SetActive(false);
                watchCountIcons[2].SetActive(false);
                if (powerUp.level == 1)
                {
                    watchCountIcons[1].SetActive(true);
                }
                else if (powerUp.level == 2)
                {
                    watchCountIcons[2].SetActive(true);
                }
            }

            // The percentage grows linearly with level: a multiplier of 0.5 at level 2 gives 0.5 *
            // 2 * 100 = +100%.
            float boostPercentage = FormulaSettings.Instance.monsterGoldVars.monsterGoldBoostMultiplier * powerUp.level * 100;
            boostText.SetText(string.Format("+{0}%", boostPercentage), true);

            timeText.color = activeColor;
            boostText.color = activeColor;
        }
        else
        {
            activeGroup.SetActive(false);
            inactiveGroup.SetActive(true);
            watchAdButton.IsEnabled = true;

            boostText.SetText("+0%", true);
            timeText.SetText("00:00:00", true);
            timeText.color = inactiveColor;
            boostText.color = inactiveColor;

            // The inactive state lights only the first icon.
            watchCountIcons[0].SetActive(true);
            watchCountIcons[1].SetActive(false);
            watchCountIcons[2].SetActive(false);
        }

        // Re-enables close, which WatchAdButtonClickHandler turns off while an ad plays; a granted
        // ad reaches this line through UpdateDisplay.
        closeButton.IsEnabled = true;
    }

    protected void WatchAdButtonClickHandler()
    {
        // With no network the buttons stay usable and an internet-required pop-up is shown instead
        // of an ad.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            watchAdButton.IsEnabled = true;
            closeButton.IsEnabled = true;

            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
        }
        else
        {
            // Both buttons stay locked until ShowVideoAdCallback runs, so a second ad cannot be
            // requested and the pop-up cannot be closed mid-ad.
            closeButton.IsEnabled = false;
            watchAdButton.IsEnabled = false;

            AdManager.Instance.ShowVideoAds("goldboost", ShowVideoAdCallback);
        }
    }

    void ShowVideoAdCallback(AdManager.VideoAdResult result)
    {
        // TIMEOUT and NO_ADS grant the boost just like SUCCESS; NO_ADS also shows a notice first.
        if (result == AdManager.VideoAdResult.SUCCESS || result == AdManager.VideoAdResult.TIMEOUT || result == AdManager.VideoAdResult.NO_ADS)
        {
            if (result == AdManager.VideoAdResult.NO_ADS)
            {
                UIManager.Instance.DisplayGeneralMessagePopUp(Language.Get("ui_text_noads_title"), Language.Get("ui_text_noads_desc"), SpriteSettingManager.Instance.internetRequiredSprite);
            }

            // Recorded only with the grant, so neither a tap made offline nor a failed or skipped ad
            // counts as watched.
            PlayerSystem.Instance.RecordGoldBoostAdWatched();

            PowerUpManager.Instance.monsterGoldBoostSpecialPowerUp.Activate();

            UpdateDisplay();
        }
        else
        {
            // Any other result unlocks both buttons so the player can retry or close, and shows a
            // generic error.
            watchAdButton.IsEnabled = true;
            closeButton.IsEnabled = true;

            UIManager.Instance.DisplayGeneralMessagePopUp(Language.Get("ui_text_genericerror_title"), Language.Get("ui_text_genericerror_desc"), SpriteSettingManager.Instance.internetRequiredSprite);
        }
    }
}
