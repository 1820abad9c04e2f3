/*
 * Shows the co-op battle entry screen and starts a battle through CoopManager when a fight button
 * is pressed. The screen holds the difficulty selectors, the kill-count indicators toward the
 * special boss, the free-entry cooldown, and the current tier with its skip distance. Init wires
 * the selectors, the buttons and a one-second polling tick, and PrepareBeforeShowPopUp refreshes
 * every panel each time the pop-up opens. The isRankingUp flag, set by CheckTier, links the two:
 * while a tier rise is pending, UpdateTier runs the rank-up, and the selector refresh moves from
 * PrepareBeforeShowPopUp into TierUp's effect callback.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CoopReptilePopUp : PopUp
{
    /// <summary>
    /// One selector per difficulty. Index i is level i + 1, as Init numbers them and as
    /// SelectDifficultyLevel(int) looks them up.
    /// </summary>
    public CoopLevelSelector[] coopLevelSelector;
    /// <summary>
    /// Indicators from index 0 up to NormalReptileKillCount are lit by UpdateReptilePanel, and the
    /// rest are switched off.
    /// </summary>
    public ToggleSprite[] reptileCountIndicator;
    public tk2dTextMesh specialReptileTitle;
    public tk2dTextMesh specialReptileDescription;
    public Transform specialReptileThumbnailContainer;
    public tk2dTextMesh cooldownTimeText;
    public tk2dTextMesh tierText;
    public tk2dTextMesh skipText;
    public SpriteButton fightButton;
    public BuyButton fightNowButton;
    public BuyButton confirmFightNowButton;
    public GameObject cooldownReadyPanel;
    public GameObject cooldownNotReadyPanel;
    public ToggleSprite bossMonsterBackgroundToggleSprite;
    public ToggleSprite bossMonsterButtonToggleSprite;
    public GameObject doubleExpIconObject;
    public ToggleSpriteButton helpButton;
    public GameObject infoContent;

    /// <summary>
    /// True while free entry is on cooldown. It tells the one-second tick to keep redrawing the
    /// countdown, and it is cleared once free entry becomes available.
    /// </summary>
    bool isUpdating = false;
    /// <summary>
    /// Set by CheckTier when the recorded highest tier is above CoopManager's current tier. It
    /// suppresses UpdateSelectors in PrepareBeforeShowPopUp and makes UpdateTier run the rank-up.
    /// UpdateSelectors clears it.
    /// </summary>
    bool isRankingUp = false;
    /// <summary>
    /// The chosen selector. It is kept disabled so it reads as selected, and its SelectorLevel is
    /// the value StartCoopBattle passes to SetDifficulty.
    /// </summary>
    CoopLevelSelector selectedLevelSelector;

    /// <summary>
    /// Runs setup only when the base Init succeeds, and returns that result. CheckTier may select
    /// level 1 for a pending rank-up. The stored difficulty is selected afterwards, so if it is in
    /// range it replaces that choice.
    /// </summary>
    public override bool Init()
    {
        if(base.Init())
        {
            // Paid entry costs 100 gems. The same amount is checked and passed to the not-enough-gems
            // pop-up in ConfirmFightNowButtonClickHandler and deducted in StartCoopBattle, so all of
            // them must change together.
            fightNowButton.UpdateCostText(100);
            confirmFightNowButton.UpdateCostText(100);

            CheckTier();

            for(int i = 0; i < coopLevelSelector.Length; i++)
            {
                // Selectors are numbered from 1, so the first array entry is level 1.
                coopLevelSelector[i].Init(i + 1);
                coopLevelSelector[i].OnClickUIItem += CoopLevelSelectedHandler;
            }

            SelectDifficultyLevel(CoopManager.Instance.SelectedDifficulty);

            fightButton.OnClick += FightButtonClickHandler;
            fightNowButton.OnClick += FightNowButtonClickHandler;
            confirmFightNowButton.OnClick += ConfirmFightNowButtonClickHandler;

            helpButton.OnClick += HelpButtonClickHandler;

            // The subscription stays for the object's lifetime. The handler does work only while
            // isUpdating is set.
            PollingHelper.Instance.OnOneSecondInterval += PollingHelperOneSecondUpdate;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Called once a second. While entry is on cooldown it redraws the countdown. The first tick
    /// that finds free entry available swaps to the ready panel and stops the updates until the
    /// pop-up is prepared again.
    /// </summary>
    void PollingHelperOneSecondUpdate()
    {
        if(isUpdating)
        {
            if(CoopManager.Instance.IsFreeEntryAvailable)
            {
                UpdateReadyPanels();
                isUpdating = false;
            }
            else
            {
                UpdateCooldownTimeText();
            }
        }
    }

    #region Button Callbacks
    /// <summary>
    /// Second step of paid entry, reached only after FightNowButtonClickHandler reveals this
    /// button. At most one of the two event checks sends its analytics event, and it is sent when
    /// the request goes out, not when the server replies.
    /// </summary>
    void ConfirmFightNowButtonClickHandler()
    {
        // Both the displayed and the stored gem balance must be at least 100. Each is reduced by
        // 100 once the battle is entered.
        if(PlayerSystem.Instance.DisplayedGems >= 100 && PlayerSystem.Instance.Gems >= 100)
        {
            StartCoopBattle(true);

            if(EventsManager.Instance.CheckIsEventActive("EASTER2018_COOP"))
            {
                AnalyticsManager.SendUniqueDesignEvent("EASTER2018_COOP_PAY", string.Format("Events:{0}:PayingUser", "EASTER2018_COOP"));
            }
            else if(EventsManager.Instance.CheckIsEventActive("CNY2018_COOP2"))
            {
                AnalyticsManager.SendUniqueDesignEvent("CNY2018_COOP2_PAY", string.Format("Events:{0}:PayingUser", "CNY2018_COOP2"));
            }
        }
        else
        {
            UIManager.Instance.ShowNotEnoughGemPopUp(100);
        }
    }
    
    /// <summary>
    /// Swaps the pay button for its confirm button, so paying takes two taps. UpdateReadyPanels
    /// swaps them back whenever the cooldown panel is shown.
    /// </summary>
    void FightNowButtonClickHandler()
    {
        fightNowButton.gameObject.SetActiveWithCheck(false);
        confirmFightNowButton.gameObject.SetActiveWithCheck(true);
    }
    
    void FightButtonClickHandler()
    {
        StartCoopBattle();
    }

    /// <summary>
    /// The clicked item must carry a CoopLevelSelector. If it has none, GetComponent returns null
    /// and the selection stays as it was.
    /// </summary>
    void CoopLevelSelectedHandler(tk2dUIItem uiItem)
    {
        SelectDifficultyLevel(uiItem.GetComponent<CoopLevelSelector>());
    }

    /// <summary>
    /// Toggles the info panel. The help button's sprite is enabled exactly when the panel is
    /// hidden.
    /// </summary>
    void HelpButtonClickHandler()
    {
        infoContent.SetActive(!infoContent.activeInHierarchy);
        helpButton.buttonToggleSprite.IsEnabled = !infoContent.activeInHierarchy;
    }
    #endregion

    #region Screen Display & Updates
    /// <summary>
    /// Refreshes everything before each showing, and the order matters. CheckTier sets isRankingUp,
    /// which UpdateTier and the UpdateSelectors guard both read. Re-selecting the current selector
    /// re-applies its disabled state, whether that is the stored choice or level 1 picked by
    /// CheckTier.
    /// </summary>
    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

		CheckTier();
		SelectDifficultyLevel(selectedLevelSelector);

		// Asks MonsterSystem to re-check the special boss against server time. A true result means
		// the boss changed, and only then are its name and thumbnail rebuilt.
		bool isSpecialBossUpdated = MonsterSystem.Instance.RecheckCurrentCoopBossData(TimeManager.Instance.ServerUtcTime, EventsManager.Instance.CheckIsEventActive("HLWN2018_COOPMONSTER"));

		UpdateReptilePanel(isSpecialBossUpdated);
		UpdateReadyPanels();
		UpdateTier();

		if(!isRankingUp)
		{
			UpdateSelectors();
		}

		// Starts or stops the one-second countdown refresh. It also draws the countdown at once,
		// so the text is not stale until the first tick.
		if(CoopManager.Instance.IsFreeEntryAvailable)
		{
			isUpdating = false;
		}
		else
		{
			isUpdating = true;
			UpdateCooldownTimeText();
		}

		// The double-experience icon is shown only while that event is active.
		if(EventsManager.Instance.CheckIsEventActive("2XEXP"))
		{
			doubleExpIconObject.SetActiveWithCheck(true);
		}
		else
		{
			doubleExpIconObject.SetActiveWithCheck(false);
		}
    }
    #endregion

    /// <summary>
    /// Moves the selection by re-enabling the previous selector and disabling the new one. Null is
    /// ignored and the current selection stays. Selecting the already-selected selector leaves it
    /// disabled.
    /// </summary>
    void SelectDifficultyLevel(CoopLevelSelector selector)
    {
        if(selector != null)
        {
            if(selectedLevelSelector != null)
            {
                selectedLevelSelector.IsEnabled = true;
            }

            selectedLevelSelector = selector;
            selector.IsEnabled = false;
        }
    }

    /// <summary>
    /// Maps a 1-based level to the array and ignores out-of-range levels. Example: level 3 selects
    /// coopLevelSelector[2], while level 0 changes nothing.
    /// </summary>
    void SelectDifficultyLevel(int level)
    {
        if(coopLevelSelector.HasIndex(level - 1))
        {
            SelectDifficultyLevel(coopLevelSelector[level - 1]);
        }
    }

    /// <summary>
    /// Checks server time sync, then the cheater flag, then (for free entry) the cooldown, and
    /// stops at the first failure with a pop-up or a panel refresh. It then stores the selected
    /// level, shows the processing overlay and asks CoopManager to enter. The callback decides what
    /// is charged and whether co-op mode starts.
    /// </summary>
    void StartCoopBattle(bool isPaidEntry = false)
    {
        if(!TimeManager.Instance.IsServerTimeSync)
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
            return;
        }

        if(PlayerSystem.Instance.IsCheater)
        {
            PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.CHEATER);
            return;
        }

        // Paid entry skips the cooldown check. A free attempt during cooldown only redraws the
        // panels, which switches the screen to the cooldown view.
        if(!isPaidEntry && !CoopManager.Instance.IsFreeEntryAvailable)
        {
            UpdateReadyPanels();
            return;
        }

        // Precondition: a selector has been chosen, since SelectorLevel is read from it directly.
        CoopManager.Instance.SetDifficulty(selectedLevelSelector.SelectorLevel);
        UIManager.Instance.ShowProcessingOverlay();

        CoopManager.Instance.EnterCoopBattle(CustomCreatureManager.Instance.InitNewCoopHelper,
        (result) =>
        {
            switch(result)
            {
                case CoopManager.ServerResult.SUCCESS:
                    // Gems or a free entry are taken only after the server reports success. If
                    // GiveFreeEntry refuses, the overlay is hidden and no battle starts.
                    bool isEnterredBattle = false;
                    // Paid entry takes 100 from both the stored and the displayed gems and records
                    // a sink of 100. Free entry is consumed through GiveFreeEntry, and its result
                    // decides whether the battle starts.
                    if(isPaidEntry)
                    {
                        PlayerSystem.Instance.AddGems(-100);
                        PlayerSystem.Instance.AddDisplayedGems(-100);
                        AnalyticsManager.SendResourceEvent(AnalyticsManager.ResourceFlowType.Sink, "Pearl", 100, "CoopMode", "CoopFightNow");
                        isEnterredBattle = true;
                    }
                    else if(CoopManager.Instance.GiveFreeEntry())
                    {
                        isEnterredBattle = true;
                    }
                    else
                    {
                        isEnterredBattle = false;
                    }

                    if(isEnterredBattle)
                    {
                        // The save runs after the charge is applied and before EnterCoopMode. The
                        // processing overlay is not hidden on this path.
                        GameManager.Instance.SaveGame(true);

                        CoopGameManager.Instance.EnterCoopMode();

                        if(isPaidEntry)
                        {
                            AnalyticsManager.SendDesignEvent(string.Format("Coop:Start:{0}", "Paid"));
                        }
                        else
                        {
                            AnalyticsManager.SendDesignEvent(string.Format("Coop:Start:{0}", "Free"));
                        }
                    }
                    else
                    {
                        UIManager.Instance.HideProcessingOverlay();
                    }
                    break;
                // Each non-success result shows its pop-up and hides the overlay. Nothing has been
                // charged at this point.
                case CoopManager.ServerResult.CHEATER:
                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.CHEATER);
                    UIManager.Instance.HideProcessingOverlay();
                    break;
                case CoopManager.ServerResult.FEATURE_NOT_AVAILABLE:
                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                    UIManager.Instance.HideProcessingOverlay();
                    break;
                case CoopManager.ServerResult.NO_INTERNET:
                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                    UIManager.Instance.HideProcessingOverlay();
                    break;
                // Shows a localized dialog whose OK action saves, opens an external link and quits
                // the application.
                case CoopManager.ServerResult.VERSION_MISMATCH:
                    PluginAgent.Instance.callDialogBox(Evmevan.Language.Get("ui_dialog_update_title", "Game"),
                                                       Evmevan.Language.Get("ui_dialog_update_message", "Game"),
                                                       Evmevan.Language.Get("ui_text_ok", "Game"),
														() =>
														{
                                                            GameManager.Instance.SaveGame(false);
                                                            Application.OpenURL("market://details?id=com.example.crabwar");
													        Application.Quit();
												        });
                    UIManager.Instance.HideProcessingOverlay();
                    Debug.Log("Version Outdated!");
                    break;
                case CoopManager.ServerResult.FAILED:
                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.ERROR);
                    UIManager.Instance.HideProcessingOverlay();
                    break;
            }
        });
    }

    /// <summary>
    /// Shows one of two panels depending on free-entry state. On cooldown it also resets the paid
    /// button pair to its first step and hides the confirm button.
    /// </summary>
    void UpdateReadyPanels()
    {
        if(CoopManager.Instance.IsFreeEntryAvailable)
        {
            cooldownReadyPanel.SetActiveWithCheck(true);
            cooldownNotReadyPanel.SetActiveWithCheck(false);
        }
        else
        {
            cooldownReadyPanel.SetActiveWithCheck(false);
            cooldownNotReadyPanel.SetActiveWithCheck(true);
            fightNowButton.gameObject.SetActiveWithCheck(true);
            confirmFightNowButton.gameObject.SetActiveWithCheck(false);
        }
    }

    /// <summary>
    /// Example: with a kill count of 3, indicators 0, 1 and 2 are lit and every higher index is
    /// off.
    /// </summary>
    void UpdateReptilePanel(bool isSpecialBossUpdated)
    {
        for(int i = 0; i < reptileCountIndicator.Length; i++)
        {
            if(i < CoopManager.Instance.NormalReptileKillCount)
            {
                reptileCountIndicator[i].IsEnabled = true;
            }
            else
            {
                reptileCountIndicator[i].IsEnabled = false;
            }
        }

        if(isSpecialBossUpdated)
        {
            specialReptileTitle.SetLanguageFormatText("ui_popup_coopreptile_textformat_specialreptilename", "Game", MonsterSystem.Instance.CurrentSpecialMonsterData.Name);

            // Old thumbnail children are removed before the new one is loaded from Resources, so
            // only one thumbnail shows. The new one is centred at the container's origin.
            specialReptileThumbnailContainer.ClearChildren();
            GameObject spriteGameObject = GameObject.Instantiate(Resources.Load<GameObject>(MonsterSystem.Instance.CurrentSpecialMonsterData.monsterSpritePath));
            spriteGameObject.transform.SetParent(specialReptileThumbnailContainer);
            spriteGameObject.transform.localPosition = Vector3.zero;
        }

        // Five normal kills unlock the special boss, the same threshold UpdateSelectors uses.
        // Below that, the text shows how many kills remain (2 kills gives 3 needed) and both boss
        // sprites are switched off.
        if(CoopManager.Instance.NormalReptileKillCount < 5)
        {
            specialReptileDescription.SetLanguageFormatText("ui_popup_coopreptile_textformat_reptileneeded", "Game", 5 - CoopManager.Instance.NormalReptileKillCount);

            bossMonsterBackgroundToggleSprite.IsEnabled = false;
            bossMonsterButtonToggleSprite.IsEnabled = false;
        }
        else
        {
            specialReptileDescription.SetLanguageText("ui_popup_coopreptile_text_specialreptilenow", "Game");

            bossMonsterBackgroundToggleSprite.IsEnabled = true;
            bossMonsterButtonToggleSprite.IsEnabled = true;
        }
    }

    /// <summary>
    /// TimeUntilNextFreeEntry is in seconds and is shown as hours and minutes.
    /// </summary>
    void UpdateCooldownTimeText()
    {
        cooldownTimeText.SetText(DateTimeEx.SecondsToHourMinutesString(CoopManager.Instance.TimeUntilNextFreeEntry), true);
    }

    #region Difficulties
    /// <summary>
    /// Sets each selector's boss look by the 5-kill threshold, then its lock. Index i is unlocked
    /// when i &lt; HighestCoopLevelUnlocked. A locked index that is at most
    /// HighestCoopLevelDefeated raises the unlocked statistic to i + 1 and plays its unlock
    /// animation. Example: with unlocked 2 and defeated 2, indexes 0–1 are unlocked, index 2 is set
    /// locked and animates, and the statistic becomes 3.
    /// </summary>
    void UpdateSelectors()
    {
		int HighestCoopLevelDefeated = Convert.ToInt32(StatisticsManager.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelDefeated));
		int HighestCoopLevelUnlocked = Convert.ToInt32(StatisticsManager.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelUnlocked));

		for (int i = 0; i < coopLevelSelector.Length; i++)
        {
            coopLevelSelector[i].UpdateMonster(CoopManager.Instance.NormalReptileKillCount >= 5);

			if (i < HighestCoopLevelUnlocked)
				coopLevelSelector[i].SetLocked(false);
			else 
			{
				coopLevelSelector[i].SetLocked(true);

				if (i <= HighestCoopLevelDefeated)
				{
					StatisticsManager.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelUnlocked, i + 1);
					coopLevelSelector[i].PlayUnlockAnimation();
				}
			}
        }

        isRankingUp = false;
    }
    #endregion

    #region Tier
    /// <summary>
    /// Compares the recorded highest tier with CoopManager's tier. A higher record means a rank-up
    /// is pending, so it sets isRankingUp and selects level 1.
    /// </summary>
    void CheckTier()
    {
		int HighestCoopTier = Convert.ToInt32(StatisticsManager.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopTier));

        isRankingUp = false;
		if (HighestCoopTier > CoopManager.Instance.CoopTier)
        {
            isRankingUp = true;
            SelectDifficultyLevel(1);
        }
    }

    /// <summary>
    /// The tier text and the skip distance are always written, and the distance is 20 plus
    /// SkipDistance (SkipDistance 5 shows "25m"). If the record leads by two or more tiers, every
    /// selector locks, TierUp is handed to the tutorial manager, and the level-progress statistics
    /// reset. A lead of exactly one runs TierUp at once.
    /// </summary>
    void UpdateTier()
    {
        if(isRankingUp)
        {
            tierText.SetText(string.Format(Evmevan.Language.Get("ui_popup_coopreptile_textformat_tier", "Game"), CoopManager.Instance.CoopTier), true);
            skipText.SetText(string.Format("{0}m", 20 + CoopManager.Instance.SkipDistance), true);

			int HighestCoopTier = Convert.ToInt32(StatisticsManager.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopTier));

			if (HighestCoopTier > CoopManager.Instance.CoopTier + 1)
			{
				for (int i = 0; i < coopLevelSelector.Length; i++) 
					coopLevelSelector[i].SetLocked (true);

				TutorialManager.Instance.CheckCoopTierStart(TierUp);

				StatisticsManager.Instance.ResetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelDefeated);
				StatisticsManager.Instance.ResetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopLevelUnlocked);
			}
			else
			{
				TierUp ();
			}
        }
        else
        {
            tierText.SetText(string.Format(Evmevan.Language.Get("ui_popup_coopreptile_textformat_tier", "Game"), CoopManager.Instance.CoopTier), true);
            skipText.SetText(string.Format("{0}m", 20 + CoopManager.Instance.SkipDistance), true);
        }
    }

	/// <summary>
	/// Resets every lock and plays the rank-up effect, whose completion runs UpdateSelectors. In
	/// the tween, both texts grow over 0.3 s starting at 3.5 s. The appended callback fires at 3.8
	/// s, as they shrink back, and raises the tier by the gap (recorded 4, current 2 gives
	/// TierRankUp(2)). It then redraws the texts and saves.
	/// </summary>
	void TierUp()
	{
		for (int i = 0; i < coopLevelSelector.Length; i++)
		{
			coopLevelSelector[i].ResetLock();
		}

		EffectsManager.Instance.PlayEffect(EffectsManager.Effects.TierRankUp, null, null, null, null, false, () =>
		{
			UpdateSelectors (); 
		});

		DOTween.Sequence().Insert(3.5f, tierText.DOToScale(new Vector3(0.80f, 0.8f, 1f), 0.3f))
			.Insert(3.5f, skipText.DOToScale(new Vector3(0.65f, 0.65f, 1f), 0.3f))
			.AppendCallback(() =>
			{
				int HighestCoopTier = Convert.ToInt32(StatisticsManager.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopTier));
				CoopManager.Instance.TierRankUp(HighestCoopTier - CoopManager.Instance.CoopTier);

				tierText.SetText(string.Format(Evmevan.Language.Get("ui_popup_coopreptile_textformat_tier", "Game"), CoopManager.Instance.CoopTier), true);
				skipText.SetText(string.Format("{0}m", 20 + CoopManager.Instance.SkipDistance), true);

				GameManager.Instance.SaveGame(false);

			}).Insert(3.8f, tierText.DOToScale(new Vector3(0.52f, 0.52f, 1f), 0.3f))
        	.Insert(3.8f, skipText.DOToScale(new Vector3(0.40f, 0.40f, 1f), 0.3f));
	}
    #endregion
}
