/*
 * Shows the milestone-reward popup for the event with code "CARNIVAL2019_BFLY". It first shows a
 * vertical ladder of reward items for the primary mission, and a single endless-mission item once
 * the primary mission is complete. Init builds the items once through CreateUIItems, and
 * PrepareBeforeShowPopUp refreshes the lock overlay, item states, scroll position and countdown
 * each time the popup opens. A claim goes through MissionItemClaimButtonClickedHandler, which
 * gives the reward, plays its effect and calls CompleteMission, which saves and calls
 * UpdateMission. When every reward is claimed, a coroutine waits for effects and the unlock popup,
 * then CheckIfCreate runs TransitionSequence to swap in the endless UI. The item lists,
 * showingEndlessUI and isPlayingEffect are shared by all of these steps.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Evmevan;

public class ButterflyMilestoneEventPopUp : PopUp {

	/// <summary>
	/// Row spacing, also used as the unit of scroll content length. Row i sits at y = (i + 1) *
	/// -270 - 105, so row 0 is at -375 and row 1 at -645, the same y the endless item uses.
	/// </summary>
	const float ITEM_GAP = 270f;
	const float OFFSET_Y = -105f;

	public Transform contentTransform;

	public tk2dTextMesh timeLeftText;

	public tk2dUIScrollableArea rewardsScrollableArea;
	public tk2dSlicedSprite backgroundLine;
	public tk2dSlicedSprite highlightLine;

	public Transform scrollableContentParent;
	public tk2dUIItem scrollableItem;

	public GameObject missionItemPrefab;

	public Transform currentProgressIndicatorTransform;
	public tk2dTextMesh currentProgressAmountText;

	public GameObject lockedObject;
	public tk2dTextMesh lockedText;

	public IconText pearlIconText;

	public tk2dUIItem completeUIOverlay;

	public EventButterflyPanel eventButterflyPanel;

	public BasicMiniPopupController miniPopupController;

	public GameObject missionItemEndlessPrefab;
	public MinipopupBasicButton endlessSideButton;

	public GameObject startObject;

	public tk2dBaseSprite fakeBg;

	public tk2dUIItem blockCollider;

	/// <summary>
	/// Seconds until the event ends, set from server time in PrepareBeforeShowPopUp and counted
	/// down locally in Update. It stays 0 if the event is not found.
	/// </summary>
	private double timeRemaining;

	/// <summary>
	/// Gates the countdown in Update. It is cleared once timeRemaining reaches zero and set again
	/// on every prepare, so the countdown can resume when the popup reopens.
	/// </summary>
	private bool isUpdating = true;
	/// <summary>
	/// Primary rows in target order. Row i is matched against targets[i] and RewardsClaimed[i] in
	/// UpdateMission. The endless list below is read only at element 0.
	/// </summary>
	private List<EventMissionItem> eventMissionItemList = new List<EventMissionItem>();
	private List<EventMissionItem> eventMissionItemEndlessList = new List<EventMissionItem>();

	/// <summary>
	/// Set once the endless layout exists or its transition has started, so CheckIfCreate plays
	/// TransitionSequence at most once.
	/// </summary>
	private bool showingEndlessUI;
	/// <summary>
	/// Starts true and is cleared by OnCompleteRewardEffect. WaitUntilMissionComplete polls it
	/// before moving on to the endless UI.
	/// </summary>
	private bool isPlayingEffect = true;

	protected override void PrepareBeforeShowPopUp() {
		base.PrepareBeforeShowPopUp();

		// Get global time
		EventsManager.Event newEvent = GetEvent();
		if (newEvent != null) {
			// Negative if the event has already ended. UpdateTimeLeft then shows 0:00:00 and
			// Update stops on its first frame.
			timeRemaining = newEvent.endDate.Subtract(MonoSingleton<TimeManager>.Instance.ServerUtcTime).TotalSeconds;

			// Analytics
			AnalyticsManager.SendUniqueDesignEvent(newEvent.eventCode, string.Format("Events:{0}:Collected:00", newEvent.eventCode));
			AnalyticsManager.SendUniqueDesignEvent(newEvent.eventCode + "_LVL", string.Format("Events:{0}:BflyLevel:1", newEvent.eventCode));
		}

		// Locked Condition
		if (MonoSingleton<EventsManager>.Instance.IsEventLoadedFromServer) {
			// Check Locker
			if (lockedObject != null) {
				EventsManager.Event eventData = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("CARNIVAL2019_BFLY");
				// The lock applies only to players with no prestige whose progress is below the
				// event's requirement. An event missing from the server's list has no requirement.
				if (eventData != null && PlayerSystem.Instance.PrestigeCount < 1 && (int)PlayerSystem.Instance.Progress < eventData.eventData.unlockProgressRequirement) {
					lockedObject.SetActiveWithCheck(true);
					lockedText.SetLanguageFormatText("ui_textformat_unlockbyprogress", "Game", eventData.eventData.unlockProgressRequirement);
				} else {
					lockedObject.SetActiveWithCheck(false);
				}
			}
		} else {
			// Without server event data the unlock requirement is unknown, so the lock overlay
			// shows a connection error instead.
			if (lockedObject != null) {
				lockedObject.SetActiveWithCheck(true);
				lockedText.SetLanguageText("ui_text_error_serverconnection", "Game");
			}
		}

		// UpdateMission sets row states and the indicator before ScrollToLatest reads the content
		// length that CreateUIItems set. isUpdating is re-enabled last so a countdown that stopped
		// at zero during an earlier showing restarts.
		UpdateMission();
		ScrollToLatest();
		UpdateTimeLeft();
		eventButterflyPanel.OnPrepareBeforeShow();
		isUpdating = true;
	}

	public override void ShowPopUp(bool isSilent = false) {
		base.ShowPopUp(isSilent);
		eventButterflyPanel.OnShowPopUp();
	}

	/// <summary>
	/// Replaces the base show: it initialises lazily, prepares, then scales the content from zero
	/// to one over 0.3 seconds. The scrollable rows stay inactive until OnPopUpEffectDone
	/// reactivates them.
	/// </summary>
	public override void ShowPopUpWithEffect(bool isSilent = false) {
		if (!isInit) {
			Init();
		}

		PrepareBeforeShowPopUp();

		currentState = State.Opened;

		if (delayButtonsEnabling) {
			Invoke("EnableButtons", delayDuration);
		}

		thisGameObject.SetActive(true);

		scrollableContentParent.gameObject.SetActive(false);

		contentTransform.localScale = Vector3.zero;
		contentTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InSine).OnComplete(OnPopUpEffectDone);

		if (!isSilent && MonoSingleton<AudioManager>.isInstanceReady) {
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.POPUP_SHOW, false, 1f);
		}
		eventButterflyPanel.OnShowPopUp();
	}

	private void OnPopUpEffectDone() {
		scrollableContentParent.gameObject.SetActive(true);
		ExternalOnPopUpShown();
	}

	public override void HidePopUp(bool isSilent = false) {
		base.HidePopUp(isSilent);
		eventButterflyPanel.OnHidePopUp();
	}

	/// <summary>
	/// UpdateTimeLeft runs before the zero check, so the last frame draws "0:00:00" before updates
	/// stop. The extra decrement can push timeRemaining below zero, which UpdateTimeLeft treats the
	/// same as zero.
	/// </summary>
	private void Update() {
		if (isUpdating) {
			UpdateTimeLeft();
			if (timeRemaining <= 0) {
				// Stop Updating the UI because event is ended.
				isUpdating = false;
			}
			timeRemaining -= Time.deltaTime;
		}
	}

	/// <summary>
	/// Returns the primary mission until it is complete, then the endless mission.
	/// IsPrimaryMissionComplete applies the same test.
	/// </summary>
	private MissionManager.Mission GetMission() {
		if (!MonoSingleton<MissionManager>.Instance.FairyEventMission.IsMissionComplete) {
			return Get1stMission();
		} else {
			return Get2ndMission();
		}
	}

	private MissionManager.Mission Get1stMission() {
		return MonoSingleton<MissionManager>.Instance.FairyEventMission;
	}

	private MissionManager.Mission Get2ndMission() {
		return MonoSingleton<MissionManager>.Instance.FairyEventEndlessMission;
	}

	private EventsManager.Event GetEvent() {
		return MonoSingleton<EventsManager>.Instance.GetEventByEventCode("CARNIVAL2019_BFLY");
	}

	bool IsPrimaryMissionComplete {
		get {
			return Get1stMission().IsMissionComplete;
		}
	}

	/// <summary>
	/// The body runs only when base.Init reports a first initialisation. Rows must exist before
	/// UpdateMission iterates them. When a mini-popup controller is set, the close, yes and confirm
	/// buttons also close every open mini popup.
	/// </summary>
	public override bool Init() {
		if (base.Init()) {
			CreateUIItems();

			if (miniPopupController != null) {
				closeButton.OnClick += miniPopupController.CloseAllPopup;
				eventButterflyPanel.yesButton.OnClick += miniPopupController.CloseAllPopup;
				eventButterflyPanel.confirmButton.OnClick += miniPopupController.CloseAllPopup;

				endlessSideButton.Init();
				endlessSideButton.miniPopup.SetTitle(endlessSideButton.popupTitle);
				endlessSideButton.miniPopup.SetDesc(endlessSideButton.popupDesc);
			}

			UpdateMission();
			eventButterflyPanel.Init();

			// The completion overlay hides itself and the butterfly event button, then closes this
			// popup.
			completeUIOverlay.OnClick += delegate {
				completeUIOverlay.gameObject.SetActive(false);
				MonoSingleton<UIManager>.Instance.HideButterflyEventButton(false);
				HidePopUp(false);
			};

			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the starting layout. If the primary mission is incomplete, it makes one row per
	/// target. Otherwise it destroys any primary rows and makes the single endless item at -645,
	/// hiding the ladder graphics and the side button.
	/// </summary>
	private void CreateUIItems() {
		MissionManager.Mission mission = GetMission();

		GameObject prefabToUse = missionItemPrefab;
		List<EventMissionItem> itemList = new List<EventMissionItem>();

		if (!IsPrimaryMissionComplete) {
			// Primary Mission
			itemList = eventMissionItemList;
			for (int i = 0; i < mission.Data.targets.Length; i++) {
				GameObject missionItem = Instantiate(prefabToUse);
				missionItem.transform.SetParent(scrollableContentParent);
				missionItem.transform.localPosition = new Vector3(480, (i + 1) * -ITEM_GAP + OFFSET_Y, 0);

				EventMissionItem item = missionItem.GetComponent<EventMissionItem>();
				int rewardIndex = i;
				// Clamps to the last reward when there are fewer rewards than targets. With 5
				// targets and 3 rewards, rows 3 and 4 both use rewards[2].
				if (rewardIndex > mission.Data.rewards.Length - 1) {
					rewardIndex = mission.Data.rewards.Length - 1;
				}
				item.Init(mission.Data.rewards[rewardIndex], mission.Data.targets[i], i);
				item.OnClaimButtonClicked += MissionItemClaimButtonClickedHandler;
				item.SetMinipopup(miniPopupController);
				itemList.Add(item);
			}

			// The ladder background spans one gap per row, so 4 rows give 1080.
			backgroundLine.SetDimensionY(itemList.Count * ITEM_GAP);
			backgroundLine.gameObject.SetActiveWithCheck(true);
			highlightLine.gameObject.SetActiveWithCheck(true);
			startObject.gameObject.SetActiveWithCheck(true);
			endlessSideButton.gameObject.SetActiveWithCheck(true);
		} else {
			// Secondary Mission
			// Destroy first
			for (int i = 0; i < eventMissionItemList.Count; i++) {
				Destroy(eventMissionItemList[i].gameObject);
			}

			prefabToUse = missionItemEndlessPrefab;
			itemList = eventMissionItemEndlessList;

			// Init 1 item
			int lastIndex = mission.CompletedRounds;
			if (lastIndex > mission.Data.targets.Length - 1) {
				lastIndex = mission.Data.targets.Length - 1;
			}

			// For Endless Mission, always 1 item only.
			GameObject missionItem = Instantiate(prefabToUse);
			missionItem.transform.SetParent(scrollableContentParent);
			missionItem.transform.localPosition = new Vector3(480, -645, 0);

			EventMissionEndlessItem item = missionItem.GetComponent<EventMissionEndlessItem>();
			item.Init(mission.Data.rewards[lastIndex], mission.Data.targets[lastIndex], lastIndex);

			// Target of the round after the current one, clamped to the last target. With 3
			// targets, 0 completed rounds gives 1 and 2 completed rounds gives 2.
			int endlessRewardIndex = 0;
			if (mission.CompletedRounds + 1 < mission.Data.targets.Length) {
				endlessRewardIndex = mission.CompletedRounds + 1;
			} else {
				endlessRewardIndex = mission.Data.targets.Length - 1;
			}

			item.InitEndlessPart(mission.Data.targets[endlessRewardIndex]);
			item.UpdateAlertText(mission.RewardsLeftCount);
			item.OnClaimButtonClicked += MissionItemClaimButtonClickedHandler;
			item.SetMinipopup(miniPopupController);
			itemList.Add(item);

			backgroundLine.gameObject.SetActiveWithCheck(false);
			highlightLine.gameObject.SetActiveWithCheck(false);
			startObject.gameObject.SetActiveWithCheck(false);
			endlessSideButton.gameObject.SetActiveWithCheck(false);

			showingEndlessUI = true;
		}

		// One gap more than the row count. 4 primary rows give 1350, and the single endless item
		// gives 540.
		rewardsScrollableArea.ContentLength = (itemList.Count + 1) * ITEM_GAP;
	}

	/// <summary>
	/// Reached from ShowEndlessUI after all rewards are claimed. If the primary mission is complete
	/// and the endless layout is not shown yet, blockCollider is enabled for the length of
	/// TransitionSequence and disabled in its OnComplete. Otherwise it builds a row per target when
	/// the list holds fewer rows than there are targets, and restores the ladder graphics.
	/// </summary>
	private void CheckIfCreate() {
		MissionManager.Mission mission = GetMission();

		GameObject prefabToUse = missionItemPrefab;
		List<EventMissionItem> itemList = eventMissionItemList;

		if (IsPrimaryMissionComplete) {
			if (!showingEndlessUI) {
				blockCollider.gameObject.SetActive(true);
				TransitionSequence().Play().OnComplete(delegate {
					blockCollider.gameObject.SetActive(false);
				});
				showingEndlessUI = true;
			}
		} else {
			if (itemList.Count < mission.Data.targets.Length) {
				// Create list
				for (int i = 0; i < mission.Data.targets.Length; i++) {
					GameObject missionItem = Instantiate(prefabToUse);
					missionItem.transform.SetParent(scrollableContentParent);
					missionItem.transform.localPosition = new Vector3(480, (i + 1) * -ITEM_GAP + OFFSET_Y, 0);

					EventMissionItem item = missionItem.GetComponent<EventMissionItem>();
					item.Init(mission.Data.rewards[i], mission.Data.targets[i], i);
					item.OnClaimButtonClicked += MissionItemClaimButtonClickedHandler;
					item.SetMinipopup(miniPopupController);
					itemList.Add(item);
				}
			}

			backgroundLine.gameObject.SetActiveWithCheck(true);
			highlightLine.gameObject.SetActiveWithCheck(true);
			startObject.gameObject.SetActiveWithCheck(true);
			endlessSideButton.gameObject.SetActiveWithCheck(true);
			rewardsScrollableArea.ContentLength = (itemList.Count + 1) * ITEM_GAP;
			showingEndlessUI = true;
		}
	}

	/// <summary>
	/// Animated swap from the primary ladder to the endless layout. Append waits for the previous
	/// step, while Join runs alongside the last appended tween. In steps 4 and 5 the button move
	/// (0.5 s), sprite scale (0.8 s) and indicator move (0.5 s) therefore overlap. The button and
	/// indicator are moved to z -1.01 for the animation, and the indicator is returned to -0.01 in
	/// step 10.
	/// </summary>
	private Sequence TransitionSequence() {
		Sequence seq = DOTween.Sequence();

		// 1. Change to new scroll interactive space
		seq.AppendCallback(delegate {
			miniPopupController.CloseAllPopup();
			endlessSideButton.IsEnabled = false;
			endlessSideButton.transform.SetLocalPositionZ(-1.01f);
			currentProgressIndicatorTransform.SetLocalPositionZ(-1.01f);
		});

		// 2. Background fake animation to make it seems like endless UI is there
		seq.Append(fakeBg.DOToAlpha(1, 0.3f));

		// 3. Change the space
		seq.AppendCallback(delegate {
			// 540 equals (1 + 1) * 270, the length of the one-item endless layout, set before that
			// item exists.
			rewardsScrollableArea.ContentLength = 540;
		});

		// 4. Go to endless button
		seq.Append(endlessSideButton.transform.DOLocalMove(new Vector3(-8, -28, -1.01f), 0.5f).SetEase(Ease.InSine));
		seq.Join(endlessSideButton.GetComponentInChildren<tk2dBaseSprite>().DOToScale(new Vector3(1.2f, 1.2f, 1), 0.8f)).SetEase(Ease.InSine);

		// 5. Go to progress indicator
		seq.Join(currentProgressIndicatorTransform.DOLocalMoveY(-645, 0.5f).SetEase(Ease.InOutSine));

		// 6. Delete original UI
		seq.AppendCallback(delegate {
			// Once this list is empty, UpdateMission can switch to its endless branch as soon as
			// step 7 adds the endless item.
			for (int i = 0; i < eventMissionItemList.Count; i++) {
				Destroy(eventMissionItemList[i].gameObject);
			}
			eventMissionItemList.Clear();

			// Reset Always hidden UI
			backgroundLine.gameObject.SetActiveWithCheck(false);
			highlightLine.gameObject.SetActiveWithCheck(false);
			startObject.gameObject.SetActiveWithCheck(false);
		});

		// 7. Create Endless UI
		seq.AppendCallback(delegate {
			// The item starts with rewards[0] and targets[0]. The UpdateMission call below then
			// replaces them through UpdateData with the index that is actually current.
			MissionManager.Mission mission = GetMission();

			GameObject prefabToUse = missionItemEndlessPrefab;
			List<EventMissionItem> itemList = eventMissionItemEndlessList;

			// Create list
			if (itemList.Count < 1) {
				for (int i = 0; i < 1; i++) {
					GameObject missionItem = Instantiate(prefabToUse);
					missionItem.transform.SetParent(scrollableContentParent);
					missionItem.transform.localPosition = new Vector3(480, -645, 0);

					EventMissionEndlessItem item = missionItem.GetComponent<EventMissionEndlessItem>();
					item.Init(mission.Data.rewards[i], mission.Data.targets[i], i);
					item.OnClaimButtonClicked += MissionItemClaimButtonClickedHandler;
					item.SetMinipopup(miniPopupController);

					int endlessRewardIndex = 0;
					if (mission.CompletedRounds + 1 < mission.Data.targets.Length) {
						endlessRewardIndex = mission.CompletedRounds + 1;
					} else {
						endlessRewardIndex = mission.Data.targets.Length - 1;
					}

					item.InitEndlessPart(mission.Data.targets[endlessRewardIndex]);
					itemList.Add(item);
				}
			}

			rewardsScrollableArea.ContentLength = (itemList.Count + 1) * ITEM_GAP;

			// Update Mission
			UpdateMission();
		});

		// 8. Revert Background
		seq.Append(fakeBg.DOToAlpha(0, 0.3f));

		// 9. Remove endless button
		seq.AppendInterval(0.3f);
		seq.AppendCallback(delegate {
			endlessSideButton.gameObject.SetActiveWithCheck(false);
		});
		// 10. Set for next bar
		seq.AppendCallback(delegate {
			endlessSideButton.gameObject.SetActive(false);
			currentProgressIndicatorTransform.SetLocalPositionZ(-0.01f);
		});

		return seq;
	}

	/// <summary>
	/// Acts only when progress has reached the target at the row's RewardIndex, and does nothing if
	/// GiveReward returns null. AutoPlayEffects is turned off here and turned back on in
	/// OnCompleteRewardEffect. Instant-chest and dynamic rewards hand completion to their own popup
	/// with the index. Every other type plays its effect and calls CompleteMission right away,
	/// without waiting for the effect.
	/// </summary>
	private void MissionItemClaimButtonClickedHandler(EventMissionItem missionItem) {
		MissionManager.Mission mission = GetMission();
		int missionItemIndex = missionItem.RewardIndex;
		if (mission.CurrentProgress >= mission.Data.targets[missionItemIndex]) {
			MonoSingleton<GameManager>.Instance.AutoPlayEffects = false;
			RewardData rewardData = MonoSingleton<RewardManager>.Instance.GiveReward(mission.Rewards[missionItemIndex]);
			if (rewardData != null) {
				if (rewardData.type == RewardItemData.RewardType.EventInstantChest) {
					MonoSingleton<UIManager>.Instance.ShowEventInstantChestPopup(rewardData.amount, CompleteMission, missionItemIndex);
				} else if (rewardData.type == RewardItemData.RewardType.Dynamic) {
					MonoSingleton<UIManager>.Instance.ShowDynamicRewardPopup(mission.Rewards[missionItemIndex] as SelectableRewardItemData, CompleteMission, missionItemIndex);
				} else {
					isPlayingEffect = true;

					switch (rewardData.type) {
						case RewardItemData.RewardType.Gem:
						MonoSingleton<UIManager>.Instance.ShowReceiveRewardGravityEffect(rewardData.amount, 50, null, 0, 0, 0, delegate {
							OnCompleteRewardEffect();
						});
						break;
						case RewardItemData.RewardType.SkillPoint:
						MonoSingleton<UIManager>.Instance.ShowReceiveRewardGravityEffect(0, 0, null, rewardData.amount, 0, 0, delegate {
							OnCompleteRewardEffect();
						});
						break;

						case RewardItemData.RewardType.Chest:
						MonoSingleton<UIManager>.Instance.ShowReceiveRewardGravityEffect(0, 0, null, 0, 0, rewardData.amount, delegate {
							// Chest and event-chest effects also show the UNLOCKAT popup with the
							// co-op text for players with no prestige whose progress is below the
							// co-op requirement. WaitUntilMissionComplete later waits for that
							// popup to close.
							if (PlayerSystem.Instance.PrestigeCount < 1 && (int)PlayerSystem.Instance.Progress < FormulaSettings.Instance.gameVars.coopUnlockProgressRequirement) {
								UnlockAtPopup popup = MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.UNLOCKAT) as UnlockAtPopup;
								popup.SetMessageTextId("ui_popup_unlocktext_coop", "Game");
							}

							OnCompleteRewardEffect();
						});
						break;

						case RewardItemData.RewardType.EventChest:
						MonoSingleton<UIManager>.Instance.ShowReceiveRewardGravityEffect(0, 0, null, 0, 0, 0, delegate {
							if (PlayerSystem.Instance.PrestigeCount < 1 && (int)PlayerSystem.Instance.Progress < FormulaSettings.Instance.gameVars.coopUnlockProgressRequirement) {
								UnlockAtPopup popup = MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.UNLOCKAT) as UnlockAtPopup;
								popup.SetMessageTextId("ui_popup_unlocktext_coop", "Game");
							}

							OnCompleteRewardEffect();
						}, default(Vector3), rewardData.amount);
						break;

						case RewardItemData.RewardType.Crystal:
						case RewardItemData.RewardType.AmethystCrystalSet:
						case RewardItemData.RewardType.EmeraldCrystalSet:
						case RewardItemData.RewardType.GarnetCrystalSet:
						MonoSingleton<GameManager>.Instance.AutoPlayEffects = false;
						// The newly acquired crystals are read and then reset, so the gravity
						// effect receives this batch once.
						List<CrystalData> newAcquiredCrystals = MonoSingleton<CrystalManager>.Instance.GetNewAcquiredCrystals();
						MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();
						MonoSingleton<UIManager>.Instance.ShowReceiveRewardGravityEffect(0, 0, newAcquiredCrystals, 0, 0, 0, delegate {
							OnCompleteRewardEffect();
						});
						break;

						case RewardItemData.RewardType.SeasonSkin:
						isPlayingEffect = true;

						EasterEventRewardEffect effect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.EasterEventReward) as EasterEventRewardEffect;
						effect.gemAmount = 0;
						effect.crystalAmount = 0;
						effect.skillPointAmount = 0;
						effect.crystalDataList = new CrystalData[0];

						// Hide from top view
						Vector3 originalPos = effect.transform.localPosition;
						float lastZ = originalPos.z;
						effect.transform.SetLocalPositionZ(-400);

						MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.EasterEventReward, onComplete: delegate {
							effect.transform.SetLocalPositionZ(lastZ);
							OnCompleteRewardEffect();
						});
						break;

						case RewardItemData.RewardType.FortuneGem:
						isPlayingEffect = true;

						List<CrystalData> fortuneGemCrystals = MonoSingleton<CrystalManager>.Instance.GetNewAcquiredCrystals();
						MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();

						CapBurstingChestEffect capBurstingEffect = (MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.GemBox)) as CapBurstingChestEffect;
						capBurstingEffect.SetCrystalDataList(fortuneGemCrystals);
						MonoSingleton<EffectsManager>.Instance.PlayEffect(EffectsManager.Effects.GemBox, onComplete: delegate {
							OnCompleteRewardEffect();
						});
						break;

						default:
						OnCompleteRewardEffect();
						break;
					}

					// All-claimed is checked after CompleteMission has run. The close button stays
					// disabled until WaitUntilMissionComplete turns it back on.
					CompleteMission(missionItemIndex);

					if (AreAllClaimed(mission.RewardsClaimed)) {
						closeButton.enabled = false;
						// The coroutine runs on UIManager rather than on this popup, so it is not
						// tied to this object's active state.
						MonoSingleton<UIManager>.Instance.StartCoroutine(WaitUntilMissionComplete());
					}

					MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false, 1f);
				}
			}
		}
	}

	private void OnCompleteRewardEffect() {
		isPlayingEffect = false;

		// Resume auto play reward effect
		MonoSingleton<GameManager>.Instance.AutoPlayEffects = true;
	}

	/// <summary>
	/// Returns true for an empty array.
	/// </summary>
	private bool AreAllClaimed(bool[] rewardsClaimed) {
		for (int i = 0; i < rewardsClaimed.Length; i++) {
			if (!rewardsClaimed[i]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Waits first for the reward effect to clear isPlayingEffect, then for the UNLOCKAT popup to
	/// reach its closed state, and only then builds or animates in the endless UI.
	/// </summary>
	private IEnumerator WaitUntilMissionComplete() {
		MissionManager.Mission mission = GetMission();

		// Wait until they complete playing reward effect
		yield return new WaitUntil(() => {
			return !isPlayingEffect;
		});

		// Wait until Unlockat popup is closed.
		PopUp popup = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.UNLOCKAT);
		yield return popup.WaitUntilStateClosed();

		// After finished playing all effect, wait for effect to be done and show endless mode instead.
		ShowEndlessUI();
		closeButton.enabled = true;
		yield break;
	}

	private void ShowCompleteUI() {
		if (completeUIOverlay != null) {
			completeUIOverlay.enabled = false;
			completeUIOverlay.gameObject.SetActive(true);
			DOVirtual.DelayedCall(1f, delegate {
				completeUIOverlay.enabled = true;
			});
		}
	}

	private void ShowEndlessUI() {
		CheckIfCreate();
	}

	/// <summary>
	/// Shows "--:--:--" until server time is synced. In the format, {2} and {3} wrap only the time
	/// string {1} in the highlight colour and then white, leaving the label {0} uncoloured.
	/// </summary>
	protected virtual void UpdateTimeLeft() {
		string timeLeftString = string.Empty;
		if (!MonoSingleton<TimeManager>.Instance.IsServerTimeSync) {
			timeLeftString = "--:--:--";
		} else {
			if (timeRemaining > 0) {
				timeLeftString = timeRemaining.SecondsToHourMinutesString();
			} else {
				timeLeftString = "0:00:00";
			}
		}
		timeLeftText.SetText(string.Format("{0} {2}{1}{3}", Language.Get("ui_text_timeleft", "Game"), timeLeftString, MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
	}

	/// <summary>
	/// Refreshes row states and the progress indicator. The primary branch also runs while the
	/// endless list is still empty, for example during the transition before step 7. With no rows
	/// and primary complete, currentTargetIndex stays -1, the indicator sits at -105 and the
	/// interpolation is skipped.
	/// </summary>
	private void UpdateMission() {
		MissionManager.Mission mission = GetMission();

		List<EventMissionItem> itemList = eventMissionItemList;

		int currentTargetIndex = -1;
		float indicatorY = 0;

		if (!IsPrimaryMissionComplete || eventMissionItemEndlessList.Count < 1) {
			// 1st Mission
			mission = Get1stMission();

			// A row below its target is unavailable. A reached target is available until claimed,
			// then claimed. currentTargetIndex ends as the highest reached row, or -1 if none is
			// reached.
			for (int i = 0; i < itemList.Count; i++) {
				if (mission.CurrentProgress < mission.Data.targets[i]) {
					itemList[i].SetStateNotAvailable();
				} else {
					if (!mission.RewardsClaimed[i]) {
						itemList[i].SetStateAvailable();
					} else {
						itemList[i].SetStateClaimed();
					}
					currentTargetIndex = i;
				}
			}

			indicatorY = (currentTargetIndex + 1) * -ITEM_GAP + OFFSET_Y;
			if (currentTargetIndex < itemList.Count - 1) {
				float prevTargetVal = 0;
				// With no target reached the interpolation starts from 0 progress. When the last
				// row is reached there is no next target and the indicator stays on that row.
				if (currentTargetIndex >= 0) {
					prevTargetVal = mission.Data.targets[currentTargetIndex];
				}
				// Moves the indicator down past the last reached milestone by the fraction of the
				// way to the next target. Example: targets 10, 20, 40 and progress 25 give
				// currentTargetIndex 1, indicatorY = 2 * -270 - 105 = -645, then (25 - 20) / (40 - 20)
				// * 270 = 67.5 more, so -712.5.
				indicatorY -= (mission.CurrentProgress - prevTargetVal) / (mission.Data.targets[currentTargetIndex + 1] - prevTargetVal) * ITEM_GAP;
			}
			// The highlight fills from the top down to the indicator. Indicator y -712.5 gives
			// 712.5 - 105 = 607.5.
			highlightLine.SetDimensionY(-indicatorY + OFFSET_Y);
		} else {
			// Endless
			if (eventMissionItemEndlessList.Count >= 1) {
				EventMissionEndlessItem item = eventMissionItemEndlessList[0] as EventMissionEndlessItem;
				// Starts from the completed-round count, clamped, and is then moved to the first
				// target that is reached but not yet claimed, so a pending reward is shown before
				// later ones.
				int lastIndex = mission.CompletedRounds;

				if (lastIndex > mission.Data.targets.Length - 1) {
					lastIndex = mission.Data.targets.Length - 1;
				}

				for (int i = 0; i < mission.Data.targets.Length; i++) {
					if (mission.CurrentProgress < mission.Data.targets[i]) {
						continue;
					} else {
						if (!mission.RewardsClaimed[i]) {
							lastIndex = i;
							break;
						}
					}
				}

				if (mission.CurrentProgress < mission.Data.targets[lastIndex]) {
					item.UpdateData(mission.Data.rewards[lastIndex], mission.Data.targets[lastIndex], lastIndex);
					item.SetStateNotAvailable();
				} else {
					if (!mission.RewardsClaimed[lastIndex]) {
						item.UpdateData(mission.Data.rewards[lastIndex], mission.Data.targets[lastIndex], lastIndex);
						item.SetStateAvailable();
					} else {
						item.UpdateData(mission.Data.rewards[lastIndex], mission.Data.targets[lastIndex], lastIndex);
						item.SetStateClaimed();
					}
				}

				item.UpdateAlertText(mission.RewardsLeftCount);

				int endlessRewardIndex = 0;
				if (mission.CompletedRounds + 1 < mission.Data.targets.Length) {
					endlessRewardIndex = mission.CompletedRounds + 1;
				} else {
					endlessRewardIndex = mission.Data.targets.Length - 1;
				}

				item.InitEndlessPart(mission.Data.targets[endlessRewardIndex]);

				// In endless mode the indicator is pinned to row 1 at y = 2 * -270 - 105 = -645,
				// level with the endless item, and the highlight is collapsed.
				currentTargetIndex = 1;
				indicatorY = (currentTargetIndex + 1) * -ITEM_GAP + OFFSET_Y;

				highlightLine.SetDimensionY(0);
			}
		}

		currentProgressIndicatorTransform.SetLocalPositionY(indicatorY);
		currentProgressAmountText.SetText(mission.CurrentProgress.ToString());
	}

	/// <summary>
	/// Completes the reward at the given index, then logs "Collected" for the primary mission or
	/// "Conches" for the endless one. The index is logged 1-based and padded to two digits, so
	/// index 0 logs "01". It saves before refreshing.
	/// </summary>
	private void CompleteMission(int rewardIndex) {
		MissionManager.Mission mission = GetMission();

		mission.Complete(rewardIndex);
		EventsManager.Event eventData = GetEvent();
		if (eventData != null) {
			if (mission == MonoSingleton<MissionManager>.Instance.FairyEventMission) {
				AnalyticsManager.SendDesignEvent(string.Format("Events:{0}:Collected:{1}", eventData.eventCode, (rewardIndex + 1).ToString("D2")));
			} else {
				AnalyticsManager.SendDesignEvent(string.Format("Events:{0}:Conches:{1}", eventData.eventCode, (rewardIndex + 1).ToString("D2")));
			}
		}

		MonoSingleton<GameManager>.Instance.SaveGame(true);
		UpdateMission();
	}

	/// <summary>
	/// Completes the mission without an index and always logs slot "01" under "Collected".
	/// </summary>
	private void CompleteMission() {
		MissionManager.Mission mission = GetMission();

		mission.Complete();
		EventsManager.Event eventData = GetEvent();
		if (eventData != null) {
			AnalyticsManager.SendDesignEvent(string.Format("Events:{0}:Collected:{1}", eventData.eventCode, (1).ToString("D2")));
		}

		MonoSingleton<GameManager>.Instance.SaveGame(true);
		UpdateMission();
	}

	/// <summary>
	/// Scrolls to the first unclaimed primary row (row 0 if all are claimed), or to a fixed index 2
	/// in endless mode. Value is the offset over the scrollable range. With content 1350 and a
	/// visible length of 540, index 1 gives 270 / 810 ≈ 0.33.
	/// </summary>
	private void ScrollToLatest() {
		MissionManager.Mission mission = GetMission();

		int scrollIndex = 0;
		if (!IsPrimaryMissionComplete) {
			for (int i = 0; i < mission.RewardsClaimed.Length; i++) {
				if (!mission.RewardsClaimed[i]) {
					scrollIndex = i;
					break;
				}
			}
		} else {
			// Endless Mode
			scrollIndex = 2;
		}

		float scrollableRange = rewardsScrollableArea.ContentLength - rewardsScrollableArea.VisibleAreaLength;
		float scrollOffset = scrollIndex * ITEM_GAP;

		rewardsScrollableArea.Value = scrollOffset / scrollableRange;
	}
}
