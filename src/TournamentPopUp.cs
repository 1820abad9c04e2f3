/*
 * Drives the tournament pop-up, which shows one of several sections depending on the player's
 * tournament state: join, prize list, live leaderboard with current and next prize tier, final
 * result with claim, and the tournament mission. TournamentManager, TimeManager and MissionManager
 * supply all state. Init must run first because it subscribes to button clicks, the one-second
 * poll and ranking updates, and builds the pooled leaderboard rows. PrepareBeforeShowPopUp picks
 * the section for each showing, and the poll then keeps countdowns, last-updated text and stale
 * rankings (older than two minutes) fresh while the pop-up is active.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Evmevan;

public class TournamentPopUp : PopUp {
  #region Constant field

  /// <summary>
  /// Size of the pooled row array built in CreateLeaderboardItems; UpdateLeaderboard fills exactly
  /// this many slots, either with the top ranks or with top ranks, an ellipsis and the player's
  /// adjacent ranks.
  /// </summary>
  const int LEADERBOARD_MAX_ITEMS = 9;

  #endregion

  #region Inspector field
  [Header("Join")]
  public GameObject joinContainer;
  public TournamentPrizeItem[] joinPrizeItems;
  public tk2dTextMesh timeLeftToJoinText;
  public GameObject joinEndTimeLabelObject;
  public GameObject joinStartTimeLabelObject;
  public SpriteButton joinButton;
  public SpriteButton showPrizeListButton;

  [Header("PrizeList")]
  public GameObject prizeContainer;
  public TournamentPrizeItem[] prizeItems;
  public SpriteButton prizeListBackButton;

  [Header("Leaderboard")]
  public GameObject leaderboardContainer;
  public Transform leaderboardItemContainer;
  public GameObject leaderboardItemPrefab;
  public GameObject ellipsisObject;
  [Header("CurrentRanking")]
  public GameObject currentRankingContainer;
  public SpriteButton showPrizeListButton2;
  public TournamentPrizeItem currentRankingPrizeItem;
  public TournamentPrizeItem nextRankingPrizeItem;
  public tk2dTextMesh timeUntilEndLabel;
  public tk2dTextMesh timeUntilEndText;
  public SpriteButton continueButton;
  public tk2dTextMesh lastUpdatedText;
  public SpriteButton leaveButton;

  [Header("Result")]
  public GameObject resultContainer;
  public TournamentPrizeItem rewardPrizeItem;
  public tk2dTextMesh resultProgressText;
  public SpriteButton claimRewardButton;
  public tk2dTextMesh claimRewardButtonText;
  public SpriteButton shareButton;

  [Header("Mission")]
  public GameObject missionContainer;
  public tk2dBaseSprite missionIconSprite;
  public tk2dUIProgressBar missionProgressBar;
  public tk2dTextMesh missionProgressText;
  public tk2dTextMesh missionRewardAmountText;
  public ToggleSprite missionProgressBarToggleSprite;
  public tk2dTextMesh missionCompleteText;
  public IconText missionRewardIconText;
  public GameObject missionInProgressGroup;
  public GameObject missionCompleteRewardGroup;

  [Header("League Info")]
  public tk2dBaseSprite[] tierIcons;
  public tk2dTextMesh[] tierNameTexts;
  public tk2dTextMesh[] trophiesTexts;
  public SpriteButton[] tierInfoButtons;
  #endregion

  #region Instance field
  /// <summary>
  /// Pooled rows created once in Init by CreateLeaderboardItems and reused on every redraw; rows
  /// with no data are deactivated rather than destroyed.
  /// </summary>
  TournamentLeaderboardItem[] leaderboardItems;
  /// <summary>
  /// Limits the internet-required pop-up to one appearance per showing; set by the failure
  /// callbacks in UpdateLeaderboard and HandleRetriveData and cleared in PrepareBeforeShowPopUp.
  /// </summary>
  private bool hasShownOnceThisTime = false;
  #endregion

  #region Implement PopUp
  /// <summary>
  /// Runs setup only when the base Init returns true, and returns that result. Prize rows are
  /// filled from the current tier before anything else so the join and prize-list sections have
  /// content even before any ranking arrives.
  /// </summary>
  public override bool Init() {
    if (base.Init()) {
      UpdatePrizeItems();

      joinButton.OnClick += JoinButtonClickHandler;
      showPrizeListButton.OnClick += ShowPrizeListButtonClickHandler;
      prizeListBackButton.OnClick += PrizeListBackButtonClickHandler;
      showPrizeListButton2.OnClick += ShowPrizeListButtonClickHandler;
      continueButton.OnClick += ContinueButtonClickHandler;
      leaveButton.OnClick += LeaveButtonClickHandler;
      claimRewardButton.OnClick += ClaimRewardButtonClickHandler;
      shareButton.OnClick += ShareButtonClickHandler;
      for (int i = 0; i < tierInfoButtons.Length; i++)
      {
        tierInfoButtons[i].OnClick += TierInfoButtonClickHandler;
      }

      // The row pool must exist before any UpdateLeaderboard call, including the forced one from
      // ShowLeaderboard and those made by the ranking-updated handler subscribed below.
      CreateLeaderboardItems();
      // When the player is already in a room, the current, next and result prize items are reset
      // with -1 for every field until a ranking with the player's entry fills them in
      // UpdateLeaderboard or UpdateReward.
      if (TournamentManager.Instance.HasTournamentRoomId) {
        currentRankingPrizeItem.UpdateRankText(-1,-1);
        currentRankingPrizeItem.UpdateTrophyText(-1);
        currentRankingPrizeItem.UpdateGemText(-1);
        currentRankingPrizeItem.UpdateCrystalText(-1);
        currentRankingPrizeItem.UpdateSkillPointText(-1);

        nextRankingPrizeItem.UpdateRankText(-1,-1);
        nextRankingPrizeItem.UpdateTrophyText(-1);
        nextRankingPrizeItem.UpdateGemText(-1);
        nextRankingPrizeItem.UpdateCrystalText(-1);
        nextRankingPrizeItem.UpdateSkillPointText(-1);

        rewardPrizeItem.UpdateRankText(-1,-1);
        rewardPrizeItem.UpdateTrophyText(-1);
        rewardPrizeItem.UpdateGemText(-1);
        rewardPrizeItem.UpdateCrystalText(-1);
        rewardPrizeItem.UpdateSkillPointText(-1);
      }

      // Both subscriptions stay for the life of this component; each handler checks for itself
      // whether it has work to do.
      PollingHelper.Instance.OnOneSecondInterval += PollingHelperOneSecondIntervalHandler;
      TournamentManager.Instance.OnRankingUpdated += TournamentManagerRankingUpdatedHandler;
      return true;
    }
    return false;
  }

  void TierInfoButtonClickHandler()
  {
    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_TIER_INFO, isSilent: false);
  }

  void LeaveButtonClickHandler() {
    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_LEAVE_CONFIRM, isSilent: false);
  }

  void ShareButtonClickHandler() {
    // Does nothing until the player's ranking entry has come.
    if (!TournamentManager.Instance.RankingsList.HasIndex(TournamentManager.Instance.PlayerCurrentRankingIndex)) {
      return;
    }
    var playerRankingData = TournamentManager.Instance.RankingsList[TournamentManager.Instance.PlayerCurrentRankingIndex];
    GameManager.Instance.ShareFacebookTournamentResult(playerRankingData.rank, playerRankingData.progress);
  }

  void ClaimRewardButtonClickHandler() {
    ClaimReward();
  }

  void ContinueButtonClickHandler() {
    HidePopUp();
  }

  /// <summary>
  /// Per-second refresh, skipped while the pop-up's GameObject is inactive. In a room it switches
  /// between result and current-ranking sections as the tournament end passes, and asks for a new
  /// ranking only when online, server time is synced and the last ranking is missing or over two
  /// minutes old. Outside a room it only ticks the join countdown.
  /// </summary>
  void PollingHelperOneSecondIntervalHandler() {
    if (gameObject.activeSelf) {
      if (TournamentManager.Instance.HasTournamentRoomId) {
        UpdateTournamentEndTime();

        // The tournament counts as ended only when server time is synced and an end time is known,
        // so an unsynced clock keeps the live ranking section showing rather than the result.
        if (TimeManager.Instance.IsServerTimeSync &&
            TournamentManager.Instance.HasValueForTournamentEndTime &&
            TournamentManager.Instance.HasTournamentEnded) {
          resultContainer.SetActiveWithCheck(true);
          currentRankingContainer.SetActiveWithCheck(false);
          UpdateReward();
        } else {
          currentRankingContainer.SetActiveWithCheck(true);
          resultContainer.SetActiveWithCheck(false);
          UpdateLastUpdatedTime();

          if (NetworkUtils.IsConnectionReachable()) {
            if (TimeManager.Instance.IsServerTimeSync) {
              // Same two-minute staleness rule that UpdateLeaderboard applies; checking it here
              // avoids calling UpdateLeaderboard, which would redo the last-updated text, every
              // second.
              if (!TournamentManager.Instance.LastRankingUpdateTime.HasValue ||
                  TournamentManager.Instance.LastRankingUpdateTime.Value.AddMinutes(2).CompareTo(TimeManager.Instance.ServerUtcTime) < 0) {
                UpdateLeaderboard();
              }
            }
          }
        }
      } else {
        // no tournament room id
        UpdateTournamentJoinEndTime();
      }

      // Runs after the room logic on every tick, so the claim button's enabled state and its label
      // follow the manager's retrieve and upload flags, overriding what UpdateLeaderboard set
      // earlier.
      if (TournamentManager.Instance.IsRetrieveInProgress ||
          TournamentManager.Instance.IsUploadInProgress) {
        claimRewardButton.IsEnabled = false;
        claimRewardButtonText.SetText(Language.Get("ui_popup_tournament_buttontext_updating"), isParseEmoji: true);
      } else {
        claimRewardButton.IsEnabled = true;
        claimRewardButtonText.SetText(Language.Get("ui_popup_tournament_buttontext_claimreward"), isParseEmoji: true);
      }
    }
  }

  /// <summary>
  /// Non-forced call: if the ranking time was just refreshed the staleness check passes and the
  /// rows and prize tiers are redrawn; if it is still stale, another fetch is started instead.
  /// </summary>
  void TournamentManagerRankingUpdatedHandler() {
    if (TournamentManager.Instance.HasTournamentRoomId) {
      UpdateLeaderboard();
    }
  }

  void ShowPrizeListButtonClickHandler() {
    ShowPrizeList();
  }

  void PrizeListBackButtonClickHandler() {
    HidePrizeList();
  }

  /// <summary>
  /// Joining proceeds only while the join end time is still after server time; the pop-up then
  /// hides and the prestige pop-up opens. Otherwise the click has no effect.
  /// </summary>
  void JoinButtonClickHandler() {
    if (TournamentManager.Instance.TournamentJoinEndTime.CompareTo(TimeManager.Instance.ServerUtcTime) > 0) {
      HidePopUp();
      PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_PRESTIGE, isSilent: false);
    } else {
      // do nothing
    }
  }

  /// <summary>
  /// Chooses the section for each showing: leaderboard when the player has a room id, join
  /// otherwise, with the prize list always closed. The leave button is disabled once the player has
  /// left.
  /// </summary>
  protected override void PrepareBeforeShowPopUp()
  {
    base.PrepareBeforeShowPopUp();

    UpdateTierInfo();

    if (TournamentManager.Instance.HasTournamentRoomId)
    {
      ShowLeaderboard();
      HidePrizeList();
    }
    else
    {
      ShowJoinTournament();
      HidePrizeList();
    }

    if (TournamentManager.Instance.CurrentPlayerStatus == TournamentManager.PlayerStatus.Left)
    {
      leaveButton.IsEnabled = false;
    }
    else
    {
      leaveButton.IsEnabled = true;
    }

    // Reset on each showing so a connection failure can raise the internet-required pop-up once
    // again.
    hasShownOnceThisTime = false;
  }

  public override void ShowPopUp(bool isSilent = false) {
    base.ShowPopUp(isSilent);

  }
  #endregion

  #region Private function

  /// <summary>
  /// Hides every room-related section and starts the join countdown. If the current tier is lower
  /// than the default tier, the tier-update pop-up is opened on top.
  /// </summary>
  void ShowJoinTournament() {
    joinContainer.SetActiveWithCheck(true);
    leaderboardContainer.SetActiveWithCheck(false);
    currentRankingContainer.SetActiveWithCheck(false);
    resultContainer.SetActiveWithCheck(false);
    missionContainer.SetActiveWithCheck(false);
    UpdateTournamentJoinEndTime();

    if (TournamentManager.Instance.GetCurrentTierSettings().tier < TournamentManager.Instance.GetDefaultTierSettings().tier)
    {
      PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_TIER_UPDATE, isSilent: false);
    }
  }

  /// <summary>
  /// The forced update always starts a fetch and returns before drawing rows, so rows keep whatever
  /// they showed until a later ranking update redraws them. The rest fills either the result
  /// section with the mission's final outcome or the live ranking section with mission progress.
  /// </summary>
  void ShowLeaderboard() {
    UpdateLeaderboard(true);
    leaderboardContainer.SetActiveWithCheck(true);
    joinContainer.SetActiveWithCheck(false);

    var tournamentMission = MissionManager.Instance.TournamentMission;
    // Same end-of-tournament test as the poll, with the room id checked again since this runs
    // straight from PrepareBeforeShowPopUp.
    if (TimeManager.Instance.IsServerTimeSync &&
        TournamentManager.Instance.HasTournamentRoomId &&
        TournamentManager.Instance.HasValueForTournamentEndTime &&
        TournamentManager.Instance.HasTournamentEnded) {
      currentRankingContainer.SetActiveWithCheck(false);
      resultContainer.SetActiveWithCheck(true);
      UpdateReward();

      // Without a tournament mission the ended view simply hides the mission section; unlike the
      // live branch below, no mission is created here.
      if (tournamentMission != null)
      {
        var tournamentMissionData = (TournamentMissionData)tournamentMission.Data;

        if (tournamentMission.IsTargetComplete)
        {
          // If several rewards have the SkillPoint type, each overwrites this value, so the last
          // one's amount is shown; "0" is shown when there is none.
          string skillPointReward = "0";

          for (int i = 0; i < tournamentMission.Rewards.Length; i++)
          {
            if (tournamentMission.Rewards[i].type == RewardItemData.RewardType.SkillPoint)
            {
              skillPointReward = tournamentMission.Rewards[i].GetRewardAmount().ToString();
            }
          }

          // Format order puts the highlight colour code first, then the amount, then white, then a
          // space and the skill-point label; with an amount of 5 only "5" is highlighted.
          missionRewardIconText.SetText(
              string.Format(
                "{2}{0}{3} {1}",
                skillPointReward,
                Language.Get("ui_text_skillpoint"),
                MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                Color.white.ToTk2dTextColorCode()
                )
              );
          missionCompleteText.SetText(Language.Get("ui_popup_achievements_completed"));
          missionInProgressGroup.SetActiveWithCheck(false);
          missionCompleteRewardGroup.SetActiveWithCheck(true);
        }
        else
        {
          missionProgressBar.Value = tournamentMission.ProgressRatio;
          missionProgressText.SetText(string.Format(tournamentMissionData.descriptionKey.GetText(), string.Format("{0} / {1}", tournamentMission.CurrentProgress, tournamentMission.Target)));
          missionIconSprite.SetSprite(tournamentMissionData.icon);
          missionProgressBarToggleSprite.IsEnabled = false;

          for (int i = 0; i < tournamentMission.Rewards.Length; i++)
          {
            if (tournamentMission.Rewards[i].type == RewardItemData.RewardType.SkillPoint)
            {
              missionRewardAmountText.SetText(tournamentMission.Rewards[i].GetRewardAmount().ToString());
            }
          }

          missionCompleteText.SetText(Language.Get("ui_text_failed"));
          missionInProgressGroup.SetActiveWithCheck(true);
          missionCompleteRewardGroup.SetActiveWithCheck(false);
        }

        missionCompleteText.gameObject.SetActiveWithCheck(true);
        missionContainer.SetActiveWithCheck(true);
      }
      else
      {
        missionContainer.SetActiveWithCheck(false);
      }
    } else {
      currentRankingContainer.SetActiveWithCheck(true);
      resultContainer.SetActiveWithCheck(false);

      // A running tournament always gets a mission: one is created for the tournament date when
      // missing, so the cast below has data to work on.
      if (tournamentMission == null) {
        MissionManager.Instance.CreateTournamentMission(TournamentManager.Instance.TournamentDate);
        tournamentMission = MissionManager.Instance.TournamentMission;
      }

      var tournamentMissionData = (TournamentMissionData)tournamentMission.Data;

      missionProgressBar.Value = tournamentMission.ProgressRatio;

      // The player's own run may finish before the whole tournament ends; in that case the mission
      // outcome is final and shown like the ended view, with the toggle sprite disabled.
      if (TournamentManager.Instance.HasPlayerTournamentEnded)
      {
        if (tournamentMission.IsTargetComplete)
        {
          string skillPointReward = "0";

          for (int i = 0; i < tournamentMission.Rewards.Length; i++)
          {
            if (tournamentMission.Rewards[i].type == RewardItemData.RewardType.SkillPoint)
            {
              skillPointReward = tournamentMission.Rewards[i].GetRewardAmount().ToString();
            }
          }

          missionRewardIconText.SetText(
              string.Format(
                "{2}{0}{3} {1}",
                skillPointReward,
                Language.Get("ui_text_skillpoint"),
                MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                Color.white.ToTk2dTextColorCode()
                )
              );
          missionCompleteText.SetText(Language.Get("ui_popup_achievements_completed"));
          missionInProgressGroup.SetActiveWithCheck(false);
          missionCompleteRewardGroup.SetActiveWithCheck(true);
        }
        else
        {
          missionProgressBar.Value = tournamentMission.ProgressRatio;
          missionProgressText.SetText(string.Format(tournamentMissionData.descriptionKey.GetText(), string.Format("{0} / {1}", tournamentMission.CurrentProgress, tournamentMission.Target)));
          missionIconSprite.SetSprite(tournamentMissionData.icon);
          missionProgressBarToggleSprite.IsEnabled = false;

          for (int i = 0; i < tournamentMission.Rewards.Length; i++)
          {
            if (tournamentMission.Rewards[i].type == RewardItemData.RewardType.SkillPoint)
            {
              missionRewardAmountText.SetText(tournamentMission.Rewards[i].GetRewardAmount().ToString());
            }
          }

          missionCompleteText.SetText(Language.Get("ui_text_failed"));
          missionInProgressGroup.SetActiveWithCheck(true);
          missionCompleteRewardGroup.SetActiveWithCheck(false);
        }

        missionCompleteText.gameObject.SetActiveWithCheck(true);
        missionContainer.SetActiveWithCheck(true);
      }
      else
      {
        // Live run: the description with "current / target" is shown until the target is met, then
        // the completed text replaces it, while the toggle sprite is enabled and the outcome label
        // is hidden.
        if (tournamentMission.IsTargetComplete)
        {
          missionProgressText.SetText(Language.Get("ui_popup_achievements_completed"));
        }
        else
        {
          missionProgressText.SetText(string.Format(tournamentMissionData.descriptionKey.GetText(), string.Format("{0} / {1}", tournamentMission.CurrentProgress, tournamentMission.Target)));
        }
        missionIconSprite.SetSprite(tournamentMissionData.icon);
        missionProgressBarToggleSprite.IsEnabled = true;

        for (int i = 0; i < tournamentMission.Rewards.Length; i++)
        {
          if (tournamentMission.Rewards[i].type == RewardItemData.RewardType.SkillPoint)
          {
            missionRewardAmountText.SetText(tournamentMission.Rewards[i].GetRewardAmount().ToString());
          }
        }

        missionCompleteText.gameObject.SetActiveWithCheck(false);
        missionInProgressGroup.SetActiveWithCheck(true);
        missionCompleteRewardGroup.SetActiveWithCheck(false);
        missionContainer.SetActiveWithCheck(true);
      }
    }
  }

  void ShowPrizeList() {
    prizeContainer.SetActiveWithCheck(true);
  }

  void HidePrizeList() {
    prizeContainer.SetActiveWithCheck(false);
  }

  /// <summary>
  /// Clears any children already under the container, then instantiates nine prefab rows, parents
  /// them there and stores their TournamentLeaderboardItem components; positions are set later in
  /// UpdateLeaderboard.
  /// </summary>
  void CreateLeaderboardItems() {
    leaderboardItemContainer.ClearChildren();

    leaderboardItems = new TournamentLeaderboardItem[LEADERBOARD_MAX_ITEMS];
    for (int i = 0; i < leaderboardItems.Length; i++) {
      var itemGameObject = GameObject.Instantiate(leaderboardItemPrefab);
      itemGameObject.SetActiveWithCheck(true);
      itemGameObject.transform.SetParent(leaderboardItemContainer);

      var item = itemGameObject.GetComponent<TournamentLeaderboardItem>();
      leaderboardItems[i] = item;
    }
  }

  /// <summary>
  /// Method-group callback for WaitForUploadInProgress, which needs a parameterless action.
  /// </summary>
  void ForceUpdateLeaderboard()
  {
    UpdateLeaderboard(true);
  }

  /// <summary>
  /// Two-phase update. If the ranking is stale (none yet, over two minutes old) or the update is
  /// forced, it starts a network request and returns early. Otherwise it lays out the nine rows
  /// from the cached lists and works out the player's current and next prize tier from their rank.
  /// </summary>
  void UpdateLeaderboard(bool isForceUpdate = false) {
    UpdateLastUpdatedTime();

    if (isForceUpdate ||
        !TournamentManager.Instance.LastRankingUpdateTime.HasValue ||
        TournamentManager.Instance.LastRankingUpdateTime.Value.AddMinutes(2).CompareTo(TimeManager.Instance.ServerUtcTime) < 0) {
      claimRewardButton.IsEnabled = false;
      claimRewardButtonText.SetText(Language.Get("ui_popup_tournament_buttontext_updating"), isParseEmoji: true);

      // A pending progress upload is retried before fetching, so the fetched ranking includes the
      // player's latest progress; after the player's own run has ended only a plain fetch is made.
      if (!TournamentManager.Instance.HasPlayerTournamentEnded &&
          TournamentManager.Instance.HasPendingUploadProgress) {
        TournamentManager.Instance.RetryUpdateTournamentRoomPlayer(
            TournamentManager.Instance.TournamentRoomId,
            PlayerSystem.Instance.Name,
            PlayerSystem.Instance.PrestigeCount,
            serverResult => {
              if (serverResult == TournamentManager.ServerResult.SUCCESS) {
                // retry upload success
                // then retrieve ranking again
                TournamentManager.Instance.RetrieveTournamentRoomPlayersRanking(
                    TournamentManager.Instance.TournamentRoomId);
              } else if (serverResult == TournamentManager.ServerResult.UPLOAD_IN_PROGRESS)
              {
                  // When an upload is already in flight, the wait ends in a forced update, which
                  // passes through this method again.
                  TournamentManager.Instance.WaitForUploadInProgress(ForceUpdateLeaderboard);
              }
              else if (serverResult == TournamentManager.ServerResult.NO_INTERNET)
              {
                // A missing connection is reported once per showing; later failures in the same
                // showing stay silent.
                if (!hasShownOnceThisTime)
                {
                  PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_INTERNET_REQUIRED);
                  hasShownOnceThisTime = true;
                }
              }
            });
      } else {
        TournamentManager.Instance.RetrieveTournamentRoomPlayersRanking(
            TournamentManager.Instance.TournamentRoomId,
            result => {
              if (result == TournamentManager.ServerResult.SUCCESS) {
                UpdateReward();
              }
            });
      }

      // Rows and prize tiers are not drawn in this call; a later non-forced call made after
      // LastRankingUpdateTime has been refreshed draws them.
      return;
    } else {
      // no need to update
    }

    // update player ranking data
    ellipsisObject.SetActiveWithCheck(false);
    // Players at index 0 to 6 fit within the nine top rows, so the top nine entries are shown
    // directly; missing entries leave their rows hidden.
    if (TournamentManager.Instance.PlayerCurrentRankingIndex < 7) {
      // show first 9 ranking data
      for (int i = 0; i < LEADERBOARD_MAX_ITEMS; i++) {
        if (TournamentManager.Instance.RankingsList.HasIndex(i)) {
          leaderboardItems[i].transform.localPosition = new Vector3(0, i * -75, 0);
          leaderboardItems[i].gameObject.SetActiveWithCheck(true);
          leaderboardItems[i].UpdateItem(TournamentManager.Instance.RankingsList[i]);
        } else {
          leaderboardItems[i].gameObject.SetActiveWithCheck(false);
        }
      }
    } else {
      // show adjacent or last few item
      for (int i = 0; i < LEADERBOARD_MAX_ITEMS; i++) {
        // With A adjacent entries, rows before 9 - A - 1 show the top of the list, that row
        // becomes the ellipsis, and the last A rows show the adjacent list. For A = 3: rows 0 to 4
        // show ranks from the top, row 5 is the ellipsis, rows 6 to 8 show adjacent entries 0 to
        // 2.
        if (LEADERBOARD_MAX_ITEMS - TournamentManager.Instance.AdjacentRankingList.Count - 1 > i) {
          leaderboardItems[i].transform.localPosition = new Vector3(0, i * -75, 0);
          leaderboardItems[i].gameObject.SetActiveWithCheck(true);
          leaderboardItems[i].UpdateItem(TournamentManager.Instance.RankingsList[i]);
        } else if (LEADERBOARD_MAX_ITEMS - TournamentManager.Instance.AdjacentRankingList.Count - 1 == i) {
          leaderboardItems[i].gameObject.SetActiveWithCheck(false);
          // The ellipsis is placed in world space at the container's y plus the same 75-unit row
          // step used for the rows' local positions.
          ellipsisObject.transform.position = new Vector3(0, leaderboardItemContainer.position.y + i * -75, leaderboardItemContainer.position.z);
          ellipsisObject.SetActiveWithCheck(true);
        } else {
          leaderboardItems[i].transform.localPosition = new Vector3(0, i * -75, 0);
          leaderboardItems[i].gameObject.SetActiveWithCheck(true);
          // Maps row i to adjacent entry i - (9 - A), so with A = 3, row 6 takes entry 0 and row 8
          // takes entry 2.
          leaderboardItems[i].UpdateItem(TournamentManager.Instance.AdjacentRankingList[i - (LEADERBOARD_MAX_ITEMS - TournamentManager.Instance.AdjacentRankingList.Count)]);
        }
      }
    }

    // Prize tiers follow the player's rank, so they wait for a ranking that holds the player.
    if (!TournamentManager.Instance.RankingsList.HasIndex(TournamentManager.Instance.PlayerCurrentRankingIndex)) {
      return;
    }
    var playerRankingData = TournamentManager.Instance.RankingsList[TournamentManager.Instance.PlayerCurrentRankingIndex];

    var formulaSetting = FormulaSettings.Instance.tournamentVars;
    var tournamentPrizeSetting = TournamentManager.Instance.GetCurrentTierSettings().prizes;

    // Finds the prize whose lower bound is the highest one not above the player's rank. With lower
    // bounds 1, 2, 4, 11 and rank 3, the loop stops at index 2 (3 < 4) and picks index 1, covering
    // ranks 2 to 3; rank 15 never breaks and keeps the last index.
    int rewardIndex = tournamentPrizeSetting.Length - 1;
    for (int i = 1; i < tournamentPrizeSetting.Length; i++) {
      var prizeSetting = tournamentPrizeSetting[i];

      if (playerRankingData.rank < prizeSetting.rankLowerBound) {
        rewardIndex = i - 1;
        break;
      }
    }

    currentRankingPrizeItem.gameObject.SetActiveWithCheck(true);
    // The shown range runs up to one below the next prize's lower bound; the last prize ends at
    // the formula setting's default room size.
    if (tournamentPrizeSetting.HasIndex(rewardIndex + 1)) {
      currentRankingPrizeItem.UpdateRankText(
          tournamentPrizeSetting[rewardIndex].rankLowerBound,
          tournamentPrizeSetting[rewardIndex+1].rankLowerBound - 1);
    } else {
      currentRankingPrizeItem.UpdateRankText(
          tournamentPrizeSetting[rewardIndex].rankLowerBound,
          formulaSetting.defaultMaxPlayersPerRoom);
    }
    currentRankingPrizeItem.UpdateTrophyText((int)tournamentPrizeSetting[rewardIndex].trophyRewardAmount);
    currentRankingPrizeItem.UpdateGemText((int)tournamentPrizeSetting[rewardIndex].gemRewardAmount);
    currentRankingPrizeItem.UpdateCrystalText((int)tournamentPrizeSetting[rewardIndex].crystalRewardAmount);
    currentRankingPrizeItem.UpdateSkillPointText((int)tournamentPrizeSetting[rewardIndex].skillPointRewardAmount);

    // The next-tier item shows the prize just better than the current one (lower index, smaller
    // ranks); it is hidden when the player is already in the first prize band.
    if (rewardIndex > 0) {
      nextRankingPrizeItem.gameObject.SetActiveWithCheck(true);
      nextRankingPrizeItem.UpdateRankText(
          tournamentPrizeSetting[rewardIndex-1].rankLowerBound,
          tournamentPrizeSetting[rewardIndex].rankLowerBound - 1);
      nextRankingPrizeItem.UpdateTrophyText((int)tournamentPrizeSetting[rewardIndex-1].trophyRewardAmount);
      nextRankingPrizeItem.UpdateGemText((int)tournamentPrizeSetting[rewardIndex-1].gemRewardAmount);
      nextRankingPrizeItem.UpdateCrystalText((int)tournamentPrizeSetting[rewardIndex-1].crystalRewardAmount);
      nextRankingPrizeItem.UpdateSkillPointText((int)tournamentPrizeSetting[rewardIndex-1].skillPointRewardAmount);
    } else {
      nextRankingPrizeItem.gameObject.SetActiveWithCheck(false);
    }
  }

  /// <summary>
  /// Fills the result item from the prize for the player's tier and exact rank, so the rank range
  /// is that single rank. Does nothing until the ranking list holds the player's entry.
  /// </summary>
  void UpdateReward() {
    if (TournamentManager.Instance.RankingsList.HasIndex(TournamentManager.Instance.PlayerCurrentRankingIndex)) {
      var playerRankingData = TournamentManager.Instance.RankingsList[TournamentManager.Instance.PlayerCurrentRankingIndex];

      var prizeSetting =
        TournamentManager.Instance.GetPrizeSetting(TournamentManager.Instance.PlayerTier,
            playerRankingData.rank);

      rewardPrizeItem.UpdateRankText(playerRankingData.rank, playerRankingData.rank);
      rewardPrizeItem.UpdateTrophyText((int)prizeSetting.trophyRewardAmount);
      rewardPrizeItem.UpdateGemText((int)prizeSetting.gemRewardAmount);
      rewardPrizeItem.UpdateCrystalText((int)prizeSetting.crystalRewardAmount);
      rewardPrizeItem.UpdateSkillPointText((int)prizeSetting.skillPointRewardAmount);

      // Progress is shown as a plain number followed by "m".
      resultProgressText.SetText(string.Format("{0}m", playerRankingData.progress));
    }
  }

  /// <summary>
  /// Grants the prize for the player's tier and rank, adds mission skill points when the mission
  /// target is met, resets the tournament and plays the reward effect. Returns with no effect while
  /// the player's ranking entry is missing.
  /// </summary>
  void ClaimReward() {
    if (!TournamentManager.Instance.RankingsList.HasIndex(TournamentManager.Instance.PlayerCurrentRankingIndex)) {
      return;
    }
    var playerRankingData = TournamentManager.Instance.RankingsList[TournamentManager.Instance.PlayerCurrentRankingIndex];

    var prizeSetting =
      TournamentManager.Instance.GetPrizeSetting(
          TournamentManager.Instance.PlayerTier,
          playerRankingData.rank);

    // Automatic effects stay off until the reward effect's end callback turns them back on.
    GameManager.Instance.AutoPlayEffects = false;
    PlayerSystem.Instance.AddGems((int)prizeSetting.gemRewardAmount);

    var crystals = new List<CrystalData>();
    // One random new crystal is acquired per unit of the crystal amount, and each is kept for the
    // reward effect to display.
    for (int i = 0; i < (int)prizeSetting.crystalRewardAmount; i++) {
      var crystal = CrystalManager.Instance.GetRandomNewCrystal();
      CrystalManager.Instance.AcquireCrystal(crystal);
      crystals.Add(crystal);
    }

    // Mission skill points are summed over every SkillPoint reward, but only when the target is
    // complete; the mission is removed whether or not it was completed.
    var additionalSkillPoint = 0;
    var tournamentMission = MissionManager.Instance.TournamentMission;
    if (tournamentMission != null)
    {
      if (tournamentMission.IsTargetComplete)
      {
        for (int i = 0; i < tournamentMission.Rewards.Length; i++)
        {
          if (tournamentMission.Rewards[i].type == RewardItemData.RewardType.SkillPoint)
          {
            additionalSkillPoint += tournamentMission.Rewards[i].GetRewardAmount();
          }
        }
      }
      MissionManager.Instance.RemoveTournamentMission();
    }

    SkillManager.Instance.AddSkillPoints((int)prizeSetting.skillPointRewardAmount + additionalSkillPoint);

    StatisticsManager.Instance.UpdateStatistic(
        StatisticsManager.AllTimeStatisticsType.AccumulatedSkillPointsCollected,
        ((int)prizeSetting.skillPointRewardAmount + additionalSkillPoint));

    // AddTrophy's result decides whether the tier-promotion pop-up follows the reward effect.
    var isTierPromotion = TournamentManager.Instance.AddTrophy((int)prizeSetting.trophyRewardAmount);

    // All reward figures were read from prizeSetting and the mission before this reset, so the
    // effect below still receives them.
    TournamentManager.Instance.ResetTournament();
    HidePopUp();

    // Runs when the reward effect finishes: re-enables automatic effects and clears the newly
    // acquired crystal list, then, when the trophies caused a promotion, opens the tier-promotion
    // pop-up.
    System.Action endCallback = () => {
      GameManager.Instance.AutoPlayEffects = true;
      CrystalManager.Instance.ResetNewAcquiredCrystals();
    };

    if (isTierPromotion) {
      endCallback += () => {
        PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_TIER_PROMOTION);
      };
    }

    UIManager.Instance.ShowReceiveTournamentRewardEffect(
        (int)prizeSetting.gemRewardAmount,
        50,
        crystals,
        (int)prizeSetting.skillPointRewardAmount  + additionalSkillPoint,
        (int)prizeSetting.trophyRewardAmount,
        endCallback);
  }

  /// <summary>
  /// Shows the time until joining closes while joining is open, or the time until it opens
  /// otherwise, and enables the join button only in the first case.
  /// </summary>
  void UpdateTournamentJoinEndTime() {
    double totalSeconds = 0;
    if (TournamentManager.Instance.IsTournamentAvailableForJoin) {
      joinEndTimeLabelObject.SetActiveWithCheck(true);
      joinStartTimeLabelObject.SetActiveWithCheck(false);
      joinButton.IsEnabled = true;

      // DateTime.MaxValue marks a time not yet known; a server check is started, and the countdown
      // is still computed from the current value on this tick.
      if (TournamentManager.Instance.TournamentJoinEndTime == System.DateTime.MaxValue) {
        HandleRetriveData();
      }

      totalSeconds = (TournamentManager.Instance.TournamentJoinEndTime - TimeManager.Instance.ServerUtcTime).TotalSeconds;
    } else {
      joinEndTimeLabelObject.SetActiveWithCheck(false);
      joinStartTimeLabelObject.SetActiveWithCheck(true);
      joinButton.IsEnabled = false;

      if (TournamentManager.Instance.TournamentJoinStartTime == System.DateTime.MaxValue) {
        HandleRetriveData();
      }

      totalSeconds = (TournamentManager.Instance.TournamentJoinStartTime - TimeManager.Instance.ServerUtcTime).TotalSeconds;
    }

    timeLeftToJoinText.SetText(DateTimeEx.SecondsToHourMinutesString(System.Convert.ToSingle(totalSeconds)), isParseEmoji: false);
  }

  /// <summary>
  /// Asks the server for the join window; on no internet or failure it raises the internet-required
  /// pop-up once per showing and puts the connection-error text in the end-time labels.
  /// </summary>
  private void HandleRetriveData() {
    TournamentManager.Instance.CheckTimeLeftToJoinTournament(result => {
      if (result == TournamentManager.ServerResult.NO_INTERNET ||
          result == TournamentManager.ServerResult.FAILED) {
        if (!hasShownOnceThisTime)
        {
          PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_INTERNET_REQUIRED);
          hasShownOnceThisTime = true;
        }

        timeUntilEndLabel.SetText(Language.Get("ui_popup_tournament_text_connectionerror"), isParseEmoji: true);
        timeUntilEndText.SetText("-", isParseEmoji: false);
      }
    });
  }

  /// <summary>
  /// Chooses one of three displays: time until the player's own end while still playing, time until
  /// the whole tournament ends while waiting for others, or a connection error when offline,
  /// unsynced or without the needed end time.
  /// </summary>
  void UpdateTournamentEndTime() {
    if (!TournamentManager.Instance.IsConnectionReachable) {
      timeUntilEndLabel.SetText(Language.Get("ui_popup_tournament_text_connectionerror"), isParseEmoji: true);
      timeUntilEndText.SetText("-", isParseEmoji: false);
    } else if (TimeManager.Instance.IsServerTimeSync &&
               TournamentManager.Instance.HasValueForTournamentPlayerEndTime) {
      // The player's own countdown is used only while their run is active and they have not left;
      // otherwise the overall end time is used if known.
      if (!TournamentManager.Instance.HasPlayerTournamentEnded &&
          TournamentManager.Instance.CurrentPlayerStatus != TournamentManager.PlayerStatus.Left)
      {
        // Show Ends in
        var totalSeconds =
          (TournamentManager.Instance.TournamentPlayerEndTime - TimeManager.Instance.ServerUtcTime).TotalSeconds;
        timeUntilEndLabel.SetText(Language.Get("ui_popup_tournament_text_endsin"), isParseEmoji: true);
        timeUntilEndText.SetText(DateTimeEx.SecondsToHourMinutesString(System.Convert.ToSingle(totalSeconds)), isParseEmoji: false);
      } else if (TournamentManager.Instance.HasValueForTournamentEndTime) {
        // Show waiting for other player
        var totalSeconds =
          (TournamentManager.Instance.TournamentEndTime - TimeManager.Instance.ServerUtcTime).TotalSeconds;
        timeUntilEndLabel.SetText(Language.Get("ui_popup_tournament_text_waitingplayers"), isParseEmoji: true);
        timeUntilEndText.SetText(DateTimeEx.SecondsToHourMinutesString(System.Convert.ToSingle(totalSeconds)), isParseEmoji: false);
      } else {
        // show unable to connect
        timeUntilEndLabel.SetText(Language.Get("ui_popup_tournament_text_connectionerror"), isParseEmoji: true);
        timeUntilEndText.SetText("-", isParseEmoji: false);
      }
    } else {
      // show unable to connect
      timeUntilEndLabel.SetText(Language.Get("ui_popup_tournament_text_connectionerror"), isParseEmoji: true);
      timeUntilEndText.SetText("-", isParseEmoji: false);
    }
  }

  /// <summary>
  /// Shows "updating" while a fetch runs or before any ranking arrives; otherwise the minutes since
  /// the last ranking, floored.
  /// </summary>
  void UpdateLastUpdatedTime() {
    if (TournamentManager.Instance.LastRankingUpdateTime.HasValue) {
      if (TournamentManager.Instance.IsRetrieveInProgress) {
        lastUpdatedText.SetText(Language.Get("ui_popup_tournament_leaderboard_updating"), isParseEmoji: true);
      } else {
        var totalMinutes =
          (TimeManager.Instance.ServerUtcTime - TournamentManager.Instance.LastRankingUpdateTime.Value).TotalMinutes;

        string passedTimeString;
        // Under half a minute reads as just now, under one minute uses the one-minute text
        // prefixed with "<", and 3.7 minutes shows as 3.
        if (totalMinutes < 0.5) {
          passedTimeString = Language.Get("ui_popup_tournament_leaderboard_justnow");
        } else if (totalMinutes < 1) {
          passedTimeString = string.Format("<{0}", string.Format(Language.Get("ui_textformat_minutesago"), 1));
        } else {
          passedTimeString  = string.Format(Language.Get("ui_textformat_minutesago"), System.Convert.ToInt32(System.Math.Floor(totalMinutes)));
        }

        lastUpdatedText.SetText(string.Format(Language.Get("ui_popup_tournament_textformat_lastupdated"), passedTimeString), isParseEmoji: true);
      }
    } else {
      lastUpdatedText.SetText(Language.Get("ui_popup_tournament_leaderboard_updating"), isParseEmoji: true);
    }
  }

  /// <summary>
  /// Each prize covers ranks from its lower bound to one below the next prize's bound; the last
  /// runs to the manager's default room size. Only slots that exist in each item array are filled,
  /// so extra prizes are skipped and extra items are left as they were.
  /// </summary>
  void UpdatePrizeItems() {
    var prizeSettings = TournamentManager.Instance.GetCurrentTierSettings().prizes;

    for (int i = 0; i < prizeSettings.Length; i++) {
      var prizeSetting = prizeSettings[i];
      var from = prizeSetting.rankLowerBound;

      int to;
      if (prizeSettings.HasIndex(i+1)) {
        to = prizeSettings[i+1].rankLowerBound - 1;
      } else {
        to = TournamentManager.Instance.defaultMaxPlayersPerRoom;
      }

      if (prizeItems.HasIndex(i)) {
        prizeItems[i].UpdateRankText(from, to);
        prizeItems[i].UpdateTrophyText((int)prizeSetting.trophyRewardAmount);
        prizeItems[i].UpdateGemText((int)prizeSetting.gemRewardAmount);
        prizeItems[i].UpdateCrystalText((int)prizeSetting.crystalRewardAmount);
        prizeItems[i].UpdateSkillPointText((int)prizeSetting.skillPointRewardAmount);
      }

      if (joinPrizeItems.HasIndex(i)) {
        joinPrizeItems[i].UpdateRankText(from, to);
        joinPrizeItems[i].UpdateTrophyText((int)prizeSetting.trophyRewardAmount);
        joinPrizeItems[i].UpdateGemText((int)prizeSetting.gemRewardAmount);
        joinPrizeItems[i].UpdateCrystalText((int)prizeSetting.crystalRewardAmount);
        joinPrizeItems[i].UpdateSkillPointText((int)prizeSetting.skillPointRewardAmount);
      }
    }
  }

  /// <summary>
  /// Applies the current tier's icon and name, and the trophy count, to every copy of these widgets
  /// in the pop-up.
  /// </summary>
  void UpdateTierInfo() {
    var tierSettings = TournamentManager.Instance.GetCurrentTierSettings();
    var trophies = TournamentManager.Instance.PlayerTrophies;

    for (int i = 0; i < tierIcons.Length; i++)
    {
      tierIcons[i].SetSprite(tierSettings.tierIcon);
    }

    for (int i = 0; i < tierNameTexts.Length; i++)
    {
      tierNameTexts[i].SetText(tierSettings.TierName);
    }

    for (int i = 0; i < trophiesTexts.Length; i++)
    {
      trophiesTexts[i].SetText(trophies.ToString());
    }
  }
  #endregion

  #region Implement PopUp
  /// <summary>
  /// Records that another pop-up is over this one, so BringToFront knows to refresh.
  /// </summary>
  public override void SendToBack()
  {
    currentState = State.SentToBack;
  }

  /// <summary>
  /// Refreshes tier and prize data only when returning from SentToBack, since a pop-up opened over
  /// this one can change the player's tier or trophies.
  /// </summary>
  public override void BringToFront()
  {
    if (currentState == State.SentToBack)
    {
      currentState = State.Opened;
      UpdateTierInfo();
      UpdatePrizeItems();
    }
  }
  #endregion
}
