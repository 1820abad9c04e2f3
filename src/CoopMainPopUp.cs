/*
 * Drives the coop main screen: the player's custom creature and its stats, the coop rank and exp
 * bar, the daily war status with a countdown to the next server UTC midnight, and the buttons and
 * alert badges for chests, events and allies. PrepareBeforeShowPopUp fills everything from the
 * manager singletons, then asks the server for coop stats and recent thanks and turns any pooled
 * exp into rank exp. Exp gains play in two stages: PlayExpExplosion flings particles toward the
 * exp bar, and the first particle to arrive starts PlayGainExpEffect through the shared
 * expParticleReachedCallback field. While the bar animates, blockerCollider and the back button
 * are locked.
 */
using System;
using Evmevan;
using DG.Tweening;
using UnityEngine;

public class CoopMainPopUp : PopUp {

	[Header("Player Stats")]
	public CustomCreatureUI playerCustomCreatureUI;
	public tk2dUIProgressBar playerExpProgressBar;
	public Transform playerExpBarChestTransform;
	public tk2dTextMesh playerExpText;
	public tk2dTextMesh playerRankText;
	public tk2dTextMesh playerCustomCreatureDamageText;
	public tk2dTextMesh playerCustomCreatureStatCritRateText;
	public tk2dTextMesh playerCustomCreatureStatCritDamageText;
	public tk2dTextMesh playerCustomCreatureStatDodgeText;
	public tk2dTextMesh playerCustomCreatureStatSpeedText;
	public tk2dTextMesh playerCustomCreatureStatExpText;
	public tk2dTextMesh playerCustomCreatureStatAllyExpText;
	public AlertIcon newCreaturePartAlertIcon;

	[Header("War Status")]
	public tk2dTextMesh warStatusTitleText;
	public tk2dTextMesh globalReptilesKilledText;
	public tk2dTextMesh playerReptilesKilledText;
	public tk2dTextMesh globalContributionText;
	public tk2dTextMesh playerContributionText;
	public tk2dTextMesh timeLeftText;
	public GameObject timeLeftPanel;
	public SpriteButton claimWarRewardButton;

	[Header("Others")]
	public tk2dTextMesh descriptionText;
	public SpriteButton fightButton;
	/// <summary>
	/// The hidden Y and Z set the fight button's start position before it slides in after a reward
	/// claim. The shown Y is the tween target, and the shown Z is applied only once the slide
	/// finishes.
	/// </summary>
	public float fightButtonHiddenY = -695f;
	public float fightButtonShownY = -865f;
	public float fightButtonHiddenZ = -0.1f;
	public float fightButtonShownZ = -0.5f;
	public SpriteButton chestButton;
	public SpriteButton eventChestButton;
	public SpriteButton event2Button;
	public SpriteButton alliesButton;
	public tk2dUIItem customCreatureUiItem;
	public GameObject chestAlertObject;
	public tk2dTextMesh chestAlertText;
	public GameObject eventChestAlertObject;
	public ParticleSystem loveParticleSystem;
	public Collider blockerCollider;
	public GameObject event2AlertObject;
	public GameObject lockedObject;
	public tk2dTextMesh lockedText;
	/// <summary>
	/// Degree range around Vector3.forward used to tilt each exp particle's launch direction away
	/// from straight up, so particles spread within plus or minus 15 degrees.
	/// </summary>
	private float startAngle = -15f;
	private float endAngle = 15f;

	/// <summary>
	/// Holds the action to run when the first particle of the latest explosion reaches the bar.
	/// Each PlayExpExplosion call overwrites it, and Particle_OnTargetReached clears it after one
	/// call.
	/// </summary>
	private Action expParticleReachedCallback;

	#region Unity lifecycle

	/// <summary>
	/// Subscriptions happen only when base.Init returns true. In the description format, {2} and
	/// {3} are colour codes placed around {1}, so the second description line is highlighted and
	/// colour then returns to white.
	/// </summary>
	public override bool Init ()
	{
		if (base.Init ()) {
			descriptionText.SetText (string.Format ("{0}\n{2}{1}{3}", Language.Get ("ui_popup_coopmain_desc"), Language.Get ("ui_popup_coopmain_desc2"), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode (), Color.white.ToTk2dTextColorCode ()), true);

			fightButton.OnClick += FightButtonClickHandler;
			chestButton.OnClick += ChestButtonClickHandler;
			eventChestButton.OnClick += EventChestButtonClickHandler;
			event2Button.OnClick += Event2ButtonClickHandler;
			alliesButton.OnClick += AlliesButtonClickHandler;
			customCreatureUiItem.OnClick += CustomCreatureUiItemClickHandler;
			claimWarRewardButton.OnClick += ClaimWarRewardButtonClickHandler;

			MonoSingleton<PollingHelper>.Instance.OnOneSecondInterval += OneSecondUpdate;
			MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureUpdated += PlayerCustomCreatureUpdatedHandler;
			MonoSingleton<CoopManager>.Instance.UnopenedChestsUpdated += CoopManagerUnopenedChestsUpdatedHandler;
			return true;
		}
		return false;
	}


	#endregion

	#region Event handlers

	private void CoopManagerUnopenedChestsUpdatedHandler ()
	{
		UpdateAlertObjects ();
	}

	private void PlayerCustomCreatureUpdatedHandler ()
	{
		UpdatePlayerCustomCreatureUI ();
	}

	/// <summary>
	/// Counts down to the next server UTC midnight. For example, at 22:30:15 the target is 00:00 of
	/// the next day, so the span is 1h29m45s, or 5385 seconds.
	/// </summary>
	private void OneSecondUpdate () {
		DateTime serverTimeNow = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
		DateTime tomorrowDate = serverTimeNow.AddDays(1).Date;

		TimeSpan span = tomorrowDate - serverTimeNow;

		double secondsLeft = span.TotalSeconds;
		timeLeftText.SetText(secondsLeft.SecondsToHourMinutesString(), true);
	}

	private void ClaimWarRewardButtonClickHandler() {
		ClaimCoopReward ();
	}

	private void CustomCreatureUiItemClickHandler ()
	{
		MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.CUSTOM_CREATURE_DETAILS);
	}

	private void AlliesButtonClickHandler ()
	{
		MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.COOP_ALLIES);
	}

	private void ChestButtonClickHandler ()
	{
		MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.COOP_CHEST);
	}

	private void EventChestButtonClickHandler ()
	{
		// The same button opens a different popup depending on whether the event is still active,
		// so rewards stay reachable after the event ends.
		if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive ("EASTER2018_COOP")) {
			MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.COOP_EVENTCHEST);
		} else {
			MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.COOP_EVENTCHEST_ENDED);
		}
	}

	private void Event2ButtonClickHandler ()
	{
		MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.COOP2_EVENT);
	}

	/// <summary>
	/// The checks run in order: server time sync first, then the cheater flag. The reptile fight
	/// popup opens only if both pass.
	/// </summary>
	private void FightButtonClickHandler ()
	{
		if (!MonoSingleton<TimeManager>.Instance.IsServerTimeSync) {
			MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.INTERNET_REQUIRED);
			return;
		}
		if (PlayerSystem.Instance.IsCheater) {
			MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.CHEATER);
			return;
		}
		MonoSingleton<PopUpManager>.Instance.ShowPopUp (PopUpManager.PopUpType.COOP_REPTILE);
	}

	#endregion

	#region Methods

	private void UpdateCreatureStats ()
	{
		var customCreatureSlot = MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureSlot;

		playerCustomCreatureDamageText.SetLanguageFormatText ("ui_textformat_damage_colored", "Game", customCreatureSlot.FinalDamage.ToGameDisplayString (), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2, Color.white);

		string textFormat = "{0}%";
		playerCustomCreatureStatCritRateText.SetText (string.Format (textFormat, customCreatureSlot.FinalCriticalChance), true);
		playerCustomCreatureStatCritDamageText.SetText (string.Format ("x{0}", customCreatureSlot.FinalCriticalDamageMultiplier), true);
		playerCustomCreatureStatDodgeText.SetText (string.Format (textFormat, customCreatureSlot.FinalDodgeChance), true);
		playerCustomCreatureStatSpeedText.SetText (Mathf.RoundToInt (customCreatureSlot.FinalSpeed).ToString (), true);

		string bonusTextFormat = "+{0}%";
		// The bonus is truncated to an int after the float math. For example, CoopEXPMultiplier
		// 5000 and HonorBonus 20 give 50 * 1.2 = 60, shown as "+60%".
		int bonusExpPercentage = (int) ((MonoSingleton<GlobalStatSystem>.Instance.CoopEXPMultiplier / 100f) * (1 + (MonoSingleton<GlobalStatSystem>.Instance.HonorBonus / 100f)));
		playerCustomCreatureStatExpText.SetText (string.Format (bonusTextFormat, bonusExpPercentage), true);
		// Unlike the line above, this value is not truncated. A multiplier of 250 shows "+2.5%".
		playerCustomCreatureStatAllyExpText.SetText (string.Format (bonusTextFormat, MonoSingleton<GlobalStatSystem>.Instance.CoopAllyEXPMultiplier / 100f), true);
	}

	/// <summary>
	/// Order matters here. Cached values are drawn first, then server requests refresh the war
	/// stats and pooled ally exp asynchronously.
	/// </summary>
	protected override void PrepareBeforeShowPopUp ()
	{
		base.PrepareBeforeShowPopUp ();

		UpdatePlayerCustomCreatureUI ();

        UpdatePlayerStats();

        UpdateCreatureStats();

		var eventMission = MonoSingleton<MissionManager>.Instance.CoopEventMission;
		// The event chest button stays visible while the event runs, and also afterwards while
		// event chests are unopened or the event mission target is complete.
		if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive ("EASTER2018_COOP") || MonoSingleton<CoopManager>.Instance.UnopenedEventChests > 0 || eventMission.IsTargetComplete) {
			eventChestButton.gameObject.SetActiveWithCheck(true);
		} else {
			eventChestButton.gameObject.SetActiveWithCheck(false);
		}

		if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive ("CNY2018_COOP2")) {
			event2Button.gameObject.SetActiveWithCheck(true);
		} else {
			event2Button.gameObject.SetActiveWithCheck(false);
		}

		UpdateAlertObjects ();

		// Starts unblocked; PlayGainExpEffect enables the blocker only while its sequence runs.
		blockerCollider.enabled = false;

		// War status is drawn first from the last retrieved values. The claim button stays
		// disabled until GetCoopStats reports SUCCESS, and stays disabled if the request fails.
		UpdateCoopStats ();

		claimWarRewardButton.IsEnabled = false;
		MonoSingleton<CoopManager>.Instance.GetCoopStats (result => {
			if (result == CoopManager.ServerResult.SUCCESS) {
				claimWarRewardButton.IsEnabled = true;
				UpdateCoopStats ();	
			}
		});
		
		// Pooled ally exp is checked now and again after GetRecentThanks succeeds. Each check
		// resets the pool after adding it, so exp already added is not added a second time.
		CheckPooledAllyExp ();
		MonoSingleton<CoopManager>.Instance.GetRecentThanks (MonoSingleton<CustomCreatureManager>.Instance.InitNewCoopHelper, 
		                                                     (result) => {
			if (result == CoopManager.ServerResult.SUCCESS) {
				CheckPooledAllyExp ();
			}
		});

        lockedText.SetLanguageFormatText("ui_textformat_unlockbyprogress", FormulaSettings.Instance.gameVars.coopUnlockProgressRequirement);
        // Unlocked when progress is strictly greater than the requirement, or after any prestige.
        // A progress value equal to the requirement still shows the lock.
        if ((int)PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.coopUnlockProgressRequirement || PlayerSystem.Instance.PrestigeCount > 0) {
            lockedObject.SetActiveWithCheck(false);
        }
        else {
            lockedObject.SetActiveWithCheck(true);
        }
	}

	/// <summary>
	/// AddExp returns the number of level-ups, and one chest is added per level-up. The level exp
	/// values are read after AddExp, so they describe the new level and become the bar's end
	/// fraction; for example, 30 of 120 ends at 0.25. The pool is reset before the animation
	/// starts.
	/// </summary>
	private void CheckPooledAllyExp ()
	{
		int pooledAllyExp = MonoSingleton<CoopManager>.Instance.PooledAllyExp;
		if (pooledAllyExp > 0) {
			int levelUpCount = MonoSingleton<CoopManager>.Instance.AddExp (pooledAllyExp);
			int playerCurrentExp = MonoSingleton<CoopManager>.Instance.CurrentLevelExp;
			int playerExpToNextLevel = MonoSingleton<CoopManager>.Instance.ExpToNextLevel;

			MonoSingleton<CoopManager>.Instance.ResetPooledAllyExp ();
			MonoSingleton<CoopManager>.Instance.AddChest (levelUpCount);

			PlayExpExplosion (alliesButton.transform.position, 700f, 200f, () => {
				PlayGainExpEffect (levelUpCount, (float)playerCurrentExp / playerExpToNextLevel, UpdatePlayerStats);	
			});

			loveParticleSystem.Play ();
		}
	}

	/// <summary>
	/// When the last contribution date is before today's server date, the war is over: the claim
	/// button shows and the timer and fight button hide. A null date or a date from today shows the
	/// normal fighting layout.
	/// </summary>
	private void UpdateCoopStats() {
		var lastContribDate = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
		if (MonoSingleton<CoopManager>.Instance.LastContributionDate != null) {
			lastContribDate = (DateTime)MonoSingleton<CoopManager>.Instance.LastContributionDate;
			if (MonoSingleton<CoopManager>.Instance.LastContributionDate.Value.CompareTo(MonoSingleton<TimeManager>.Instance.ServerUtcTime.Date) < 0) {
				claimWarRewardButton.gameObject.SetActiveWithCheck(true);
				timeLeftPanel.SetActiveWithCheck(false);
				fightButton.gameObject.SetActiveWithCheck(false);
			}
			else {
				claimWarRewardButton.gameObject.SetActiveWithCheck(false);
				timeLeftPanel.SetActiveWithCheck(true);
				fightButton.gameObject.SetActiveWithCheck(true);
			}
		}
		else {
			claimWarRewardButton.gameObject.SetActiveWithCheck(false);
			timeLeftPanel.SetActiveWithCheck(true);
			fightButton.gameObject.SetActiveWithCheck(true);
		}
			
		// The title shows the last contribution date, or the current server date when there is
		// none.
		warStatusTitleText.SetLanguageFormatText("ui_popup_coopmain_textformat_warstatusdate", "Game", lastContribDate.ToString("MM/dd/yyyy"));

		globalContributionText.SetText(MonoSingleton<CoopManager>.Instance.LastRetrievedTotalContributionAmount.ToString(), true);
		playerContributionText.SetText(MonoSingleton<CoopManager>.Instance.LastRetrievedPlayerContributionAmount.ToString(), true);

		globalReptilesKilledText.SetText(MonoSingleton<CoopManager>.Instance.LastRetrievedTotalReptilesCount.ToString(), true);
		playerReptilesKilledText.SetText(MonoSingleton<CoopManager>.Instance.LastRetrievedPlayerReptilesCount.ToString(), true);
	}

	/// <summary>
	/// Disabling the button first prevents a second claim while the request is pending. On failure
	/// the button is re-enabled so the player can retry.
	/// </summary>
	private void ClaimCoopReward ()
	{
		claimWarRewardButton.IsEnabled = false;

		MonoSingleton<CoopManager>.Instance.GetCoopReward (getCoopRewardResult => {
			if (getCoopRewardResult == CoopManager.ServerResult.SUCCESS) {
				// Same exp flow as CheckPooledAllyExp, but with the war reward pool and a stronger
				// explosion from the claim button.
				int reward = MonoSingleton<CoopManager>.Instance.PooledExp;
				int levelUpCount = MonoSingleton<CoopManager>.Instance.AddExp (reward);
				int playerCurrentExp = MonoSingleton<CoopManager>.Instance.CurrentLevelExp;
				int playerExpToNextLevel = MonoSingleton<CoopManager>.Instance.ExpToNextLevel;
				MonoSingleton<CoopManager>.Instance.ResetPooledExp ();
				MonoSingleton<CoopManager>.Instance.AddChest (levelUpCount);

				PlayExpExplosion (claimWarRewardButton.transform.position, 1300f, 400f, () => {
					PlayGainExpEffect (levelUpCount, (float)playerCurrentExp / playerExpToNextLevel, UpdatePlayerStats);	
				});
				// The fight button is snapped to its hidden position, then slides to the shown Y
				// over 0.5s. It can't be clicked during the slide, and its Z changes only on
				// completion.
				fightButton.transform.SetLocalPositionY (fightButtonHiddenY);
				fightButton.transform.SetLocalPositionZ (fightButtonHiddenZ);

				fightButton.gameObject.SetActiveWithCheck(true);
				fightButton.IsEnabled = false;
				fightButton.transform.DOLocalMoveY (fightButtonShownY, 0.5f).SetEase(Ease.InOutCubic).OnComplete (() => {
					fightButton.IsEnabled = true;
					fightButton.transform.SetLocalPositionZ (fightButtonShownZ);
				});

				// The display is redrawn at once, then war stats are requested again. The claim
				// button stays disabled until that request succeeds.
				UpdateCoopStats();

				claimWarRewardButton.IsEnabled = false;
				MonoSingleton<CoopManager>.Instance.GetCoopStats (getCoopStatsResult => {
					if (getCoopStatsResult == CoopManager.ServerResult.SUCCESS) {
						claimWarRewardButton.IsEnabled = true;
						UpdateCoopStats ();	
					}
				});
			} else {
				claimWarRewardButton.IsEnabled = true;
			}
		});
	}
		
	private void UpdatePlayerStats ()
	{
		int currentLevelExp = MonoSingleton<CoopManager>.Instance.CurrentLevelExp;
		int expToNextLevel = MonoSingleton<CoopManager>.Instance.ExpToNextLevel;

		// The bar value is the fraction of the current level's exp, from 0 to 1.
		playerExpProgressBar.Value = (float)currentLevelExp / expToNextLevel;
		playerExpText.SetLanguageFormatText ("ui_textformat_expratio", currentLevelExp, expToNextLevel);

		playerRankText.SetLanguageFormatText ("ui_textformat_rank_colored", MonoSingleton<CoopManager>.Instance.PlayerLevel, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor, Color.white);
	}

	private void UpdatePlayerCustomCreatureUI ()
	{
		if (MonoSingleton<CustomCreatureManager>.Instance.HasUnlockedCustomCreature && MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureData != null) {
			playerCustomCreatureUI.SetActive (true);
			playerCustomCreatureUI.AssembleCustomCreatureUI (MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureData);
		} else {
			playerCustomCreatureUI.SetActive (false);
		}
	}

	/// <summary>
	/// DOComplete(true) finishes any earlier sequence tagged with this popup (see SetId below) and
	/// fires its callbacks, so two fills never drive the bar together. Input is blocked until this
	/// sequence completes.
	/// </summary>
	private void PlayGainExpEffect (int levelUpCount, float progressBarEndValue, Action onCompleteCallback)
	{
		this.DOComplete (true);

		blockerCollider.enabled = true;
		MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

		Sequence seq = DOTween.Sequence ();

		float animationSpeedMultiplier = 1f;

		float startValue = playerExpProgressBar.Value;

		CoopRankUpEffect coopRankUpEffect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect (EffectsManager.Effects.CoopRankUp) as CoopRankUpEffect;

		// Without a level-up, the bar fills from its current value, and the duration is twice the
		// distance but at least 1s. For example, going from 0.2 to 0.5 gives 0.6s, raised to 1s.
		if (levelUpCount == 0) {
			float fillDuration = (progressBarEndValue - startValue) * animationSpeedMultiplier * 2f;
			fillDuration = Mathf.Max (fillDuration, 1f);
			seq.Append (DOTween.To (() => playerExpProgressBar.Value, x => playerExpProgressBar.Value = x, progressBarEndValue, fillDuration));
		} else {
			// With level-ups, the bar goes from start to full, punches the chest, plays the
			// rank-up effect, resets to 0 and pauses 0.1s. The loop repeats this with 1s fills for
			// each extra level. For example, start 0.6, two level-ups and end 0.25 give fills of
			// 0.4s, 1s, then 0.25s.
			seq.Append (DOTween.To (() => playerExpProgressBar.Value, x => playerExpProgressBar.Value = x, 1f, (1f - startValue) * animationSpeedMultiplier))
				.Append (playerExpBarChestTransform.DOPunchScale (new Vector3 (1.1f, 1.1f, 1f), 0.3f, 1, 1f))
				.Append (coopRankUpEffect.GetEffectTween ())
				.AppendCallback (() => playerExpProgressBar.Value = 0f)
				.AppendInterval (0.1f);

			for (int i = 1; i < levelUpCount; i++) {
				seq.Append (DOTween.To (() => playerExpProgressBar.Value, x => playerExpProgressBar.Value = x, 1f, 1f))
					.Append (playerExpBarChestTransform.DOPunchScale (new Vector3 (1.1f, 1.1f, 1f), 0.3f, 1, 1f))
					.Append (coopRankUpEffect.GetEffectTween ())
					.AppendCallback (() => playerExpProgressBar.Value = 0f)
					.AppendInterval (0.1f);	
			}

			seq.Append (DOTween.To (() => playerExpProgressBar.Value, x => playerExpProgressBar.Value = x, progressBarEndValue, progressBarEndValue * animationSpeedMultiplier));
		}

		seq.SetId (this);
		// The callback runs before input is unlocked, so the labels are already updated when the
		// player can act again.
		seq.OnComplete (() => {
			onCompleteCallback ();
			blockerCollider.enabled = false;
			MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
		});
	}

	/// <summary>
	/// Spawns 10 pooled particles 0.05s apart, from 0s to 0.45s. Each is launched up to 15 degrees
	/// off vertical with the given force plus or minus the variance, and targets the exp bar.
	/// </summary>
	private void PlayExpExplosion (Vector3 startPosition, float explosionForce, float explosionForceVariance, Action onParticleReached)
	{
		Sequence seq = DOTween.Sequence ();

		int particleCount = 10;

		expParticleReachedCallback = onParticleReached;

		for (int i = 0; i < particleCount; i++) {
			int particleIndex = i;

			seq.InsertCallback (i * 0.05f, () => {
				GameObject expParticle = MonoSingleton<ObjectPoolManager>.Instance.RequestObject ("ExpParticle");
				ExplosionParticle particle = expParticle.GetComponent<ExplosionParticle> ();

				particle.transform.position = startPosition;
				particle.SetTarget (playerExpProgressBar.transform);
				Quaternion rotation = Quaternion.AngleAxis (UnityEngine.Random.Range (startAngle, endAngle), Vector3.forward);
				Vector3 dir = rotation * Vector3.up;
				particle.SetExplosion (dir, explosionForce + UnityEngine.Random.Range (-explosionForceVariance, explosionForceVariance));
				expParticle.SetActive (true);

				// Only the first particle carries the handler, so the callback fires once per
				// explosion rather than once per particle.
				if (particleIndex == 0) {
					particle.OnTargetReached += Particle_OnTargetReached;
				}
			});
		}
	}

	private void Particle_OnTargetReached (ExplosionParticle particle)
	{
		// The handler is removed because the pooled particle object can be handed out again by a
		// later explosion.
		particle.OnTargetReached -= Particle_OnTargetReached;
		if (expParticleReachedCallback != null) {
			expParticleReachedCallback ();
			expParticleReachedCallback = null;
		}
	}

	public override void HidePopUp (bool isSilent = false)
	{
		base.HidePopUp (isSilent);
		// Leaving the screen clears the new-chests flag. A chance-based interstitial ad is shown
		// only on a non-silent hide.
		MonoSingleton<CoopManager>.Instance.HasNewChests = false;

		if (!isSilent) {
			MonoSingleton<AdManager>.Instance.ShowInterstitialWithChance ("coop");
		}
	}

	private void UpdateAlertObjects ()
	{
		
		// The chest badge shows the unopened count and is hidden when the count is zero.
		if (MonoSingleton<CoopManager>.Instance.UnopenedChests > 0) {
			chestAlertText.SetText (MonoSingleton<CoopManager>.Instance.UnopenedChests.ToString (), true);
			chestAlertObject.gameObject.SetActiveWithCheck(true);
		} else {
			chestAlertObject.gameObject.SetActiveWithCheck(false);
		}

		var eventMission = MonoSingleton<MissionManager>.Instance.CoopEventMission;
		// The event badge uses the same condition as the event chest button, minus the
		// event-active check.
		if (MonoSingleton<CoopManager>.Instance.UnopenedEventChests > 0 || eventMission.IsTargetComplete) {
			eventChestAlertObject.SetActiveWithCheck(true);
		} else {
			eventChestAlertObject.SetActiveWithCheck(false);
		}

		var event2Mission = MonoSingleton<MissionManager>.Instance.Coop2EventMission;
		if (event2Mission.IsTargetComplete) {
			event2AlertObject.SetActiveWithCheck(true);
		} else {
			event2AlertObject.SetActiveWithCheck(false);
		}
	}

	/// <summary>
	/// When the popup comes back on top, only the creature stats and alert badges are refreshed.
	/// Exp and war status are left as they were.
	/// </summary>
	public override void BringToFront ()
	{
		UpdateCreatureStats ();
		UpdateAlertObjects ();
	}

	/// <summary>
	/// Overridden with an empty body, so sending this popup back does nothing.
	/// </summary>
	public override void SendToBack ()
	{
	}

	#endregion
}
