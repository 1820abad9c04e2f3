/*
 * Shows the result of a finished tournament and lets the player claim the prize. Init builds a
 * fixed pool of leaderboard rows and subscribes to a one-second poll and to ranking updates.
 * UpdateLeaderboard either fetches fresh rankings from TournamentManager or lays the rows out from
 * its RankingsList and AdjacentRankingList. The poll reveals the result section once the
 * tournament has ended and keeps the claim button in step with server activity. ClaimReward grants
 * gems, random new crystals and skill points, removes the tournament mission, resets the
 * tournament and plays the reward effect.
 */
using System.Collections.Generic;
using UnityEngine;
using Evmevan;

public class TournamentClaimOldPopUp : PopUp
{
    [Header("Leaderboard")]
    public GameObject leaderboardContainer;
    public Transform leaderboardItemContainer;
    public GameObject leaderboardItemPrefab;
    public GameObject ellipsisObject;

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

    /// <summary>
    /// Fixed pool filled once by CreateLeaderboardItems. UpdateLeaderboard repositions, fills or
    /// hides these rows and never adds or removes any.
    /// </summary>
    private TournamentLeaderboardItem[] leaderboardItems;

    /// <summary>
    /// Number of leaderboard rows. It sizes the pool and bounds both drawing loops; rows sit 75
    /// units apart.
    /// </summary>
    const int LEADERBOARD_MAX_ITEMS = 11;

    /// <summary>
    /// With a room id present, every prize field is set to -1 until UpdateReward writes the
    /// player's values. The poll and the ranking event are subscribed here as well.
    /// </summary>
    public override bool Init()
    {
        if (base.Init())
        {
            claimRewardButton.OnClick += ClaimRewardButtonClickHandler;
            shareButton.OnClick += ShareButtonClickHandler;

            CreateLeaderboardItems();

            if (MonoSingleton<TournamentManager>.Instance.HasTournamentRoomId)
            {
                rewardPrizeItem.UpdateRankText(-1, -1);
                rewardPrizeItem.UpdateTrophyText(-1);
                rewardPrizeItem.UpdateGemText(-1);
                rewardPrizeItem.UpdateCrystalText(-1);
                rewardPrizeItem.UpdateSkillPointText(-1);
            }

            MonoSingleton<PollingHelper>.Instance.OnOneSecondInterval += PollingHelperOneSecondIntervalHandler;
            MonoSingleton<TournamentManager>.Instance.OnRankingUpdated += TournamentManagerRankingUpdatedHandler;

            return true;
        }

        return false;
    }

    private void ShareButtonClickHandler()
    {
        // Does nothing until the player's ranking entry has come.
        if (!MonoSingleton<TournamentManager>.Instance.RankingsList.HasIndex(MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex))
        {
            return;
        }
        // The player's own ranking row supplies the rank and distance progress handed over for
        // sharing.
        TournamentManager.TournamentRankingData playerData = MonoSingleton<TournamentManager>.Instance.RankingsList[MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex];
        MonoSingleton<GameManager>.Instance.ShareFacebookTournamentResult(playerData.rank, playerData.progress);
    }

    private void ClaimRewardButtonClickHandler()
    {
        ClaimReward();
    }

    /// <summary>
    /// Runs every second but does nothing while the object is inactive. Once neither a retrieve nor
    /// an upload is running, the next tick re-enables the button that UpdateLeaderboard disabled.
    /// </summary>
    private void PollingHelperOneSecondIntervalHandler()
    {
        if (gameObject.activeSelf)
        {
            // The result section appears only when all four conditions hold: a room, synced server
            // time, a known end time and an ended tournament. UpdateReward then reruns every
            // second.
            if (MonoSingleton<TournamentManager>.Instance.HasTournamentRoomId && MonoSingleton<TimeManager>.Instance.IsServerTimeSync && MonoSingleton<TournamentManager>.Instance.HasValueForTournamentEndTime && MonoSingleton<TournamentManager>.Instance.HasTournamentEnded)
            {
                resultContainer.SetActiveWithCheck(true);

                UpdateReward();
            }

            if (MonoSingleton<TournamentManager>.Instance.IsRetrieveInProgress || MonoSingleton<TournamentManager>.Instance.IsUploadInProgress)
            {
                claimRewardButton.IsEnabled = false;
                claimRewardButtonText.SetText(Language.Get("ui_popup_tournament_buttontext_updating", "Game"));
            }
            else
            {
                claimRewardButton.IsEnabled = true;
                claimRewardButtonText.SetText(Language.Get("ui_popup_tournament_buttontext_claimreward", "Game"));
            }
        }
    }

    /// <summary>
    /// Non-forced refresh. It redraws rows from current data, or starts a new fetch instead when
    /// the last ranking is more than two minutes old.
    /// </summary>
    private void TournamentManagerRankingUpdatedHandler()
    {
        if (MonoSingleton<TournamentManager>.Instance.HasTournamentRoomId)
        {
            UpdateLeaderboard();
        }
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        if (MonoSingleton<TournamentManager>.Instance.HasTournamentRoomId)
        {
            ShowLeaderboard();
        }
    }

    /// <summary>
    /// The forced call always takes the fetch branch of UpdateLeaderboard and returns before
    /// drawing. The rows are drawn by a later non-forced call, such as the ranking-updated handler.
    /// </summary>
    private void ShowLeaderboard()
    {
        UpdateLeaderboard(true);
        leaderboardContainer.SetActiveWithCheck(true);

        MissionManager.Mission mission = MonoSingleton<MissionManager>.Instance.TournamentMission;

        // Result and mission sections are filled only after the tournament has ended. Before that,
        // only the leaderboard container is activated here.
        if (MonoSingleton<TimeManager>.Instance.IsServerTimeSync && MonoSingleton<TournamentManager>.Instance.HasTournamentRoomId && MonoSingleton<TournamentManager>.Instance.HasValueForTournamentEndTime && MonoSingleton<TournamentManager>.Instance.HasTournamentEnded)
        {
            resultContainer.SetActiveWithCheck(true);

            UpdateReward();
            
            if (mission != null) {
                TournamentMissionData missionData = mission.Data as TournamentMissionData;

                if (mission.IsTargetComplete) {
                    // If several skill point rewards exist the last one wins; with none, "0" is
                    // shown.
                    string skillPointString = "0";

                    for (int i = 0; i < mission.Rewards.Length; i++) {
                        if (mission.Rewards[i].type == RewardItemData.RewardType.SkillPoint) {
                            skillPointString = mission.Rewards[i].GetRewardAmount().ToString();
                        }
                    }
                    // The format wraps the amount in the highlight colour code ({2}) and white
                    // ({3}), then appends the localised skill point label.
                    missionRewardIconText.SetText(string.Format("{2}{0}{3} {1}", skillPointString, Language.Get("ui_text_skillpoint", "Game"), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()), true, false);
                    missionCompleteText.SetText(Language.Get("ui_popup_achievements_completed", "Game"));

                    missionInProgressGroup.SetActiveWithCheck(false);
                    missionCompleteRewardGroup.SetActiveWithCheck(true);
                } else {
                    missionProgressBar.Value = mission.ProgressRatio;
                    // Two formats are nested: "current / target" is built first and becomes
                    // argument 0 of the localised description. Example: progress 3 of 10 inserts
                    // "3 / 10".
                    missionProgressText.SetText(string.Format(missionData.descriptionKey.GetText(), string.Format("{0} / {1}", mission.CurrentProgress, mission.Target)));
                    missionIconSprite.SetSprite(missionData.icon);
                    missionProgressBarToggleSprite.IsEnabled = false;

                    for (int i = 0; i < mission.Rewards.Length; i++) {
                        if (mission.Rewards[i].type == RewardItemData.RewardType.SkillPoint) {
                            missionRewardAmountText.SetText(mission.Rewards[i].GetRewardAmount().ToString());
                        }
                    }
                    missionCompleteText.SetText(Language.Get("ui_text_failed", "Game"));

                    missionInProgressGroup.SetActiveWithCheck(true);
                    missionCompleteRewardGroup.SetActiveWithCheck(false);
                }

                missionCompleteText.gameObject.SetActiveWithCheck(true);
                missionContainer.SetActiveWithCheck(true);
            } else {
                missionContainer.SetActiveWithCheck(false);
            }
        }
    }

    /// <summary>
    /// Clears the container first, so a repeat call leaves no earlier rows behind. It then
    /// instantiates, activates and parents LEADERBOARD_MAX_ITEMS prefab copies and stores their
    /// components in slot order.
    /// </summary>
    private void CreateLeaderboardItems()
    {
        leaderboardItemContainer.ClearChildren();

        leaderboardItems = new TournamentLeaderboardItem[LEADERBOARD_MAX_ITEMS];
        for (int i = 0; i < leaderboardItems.Length; i++)
        {
            GameObject itemGameObject = Instantiate(leaderboardItemPrefab);
            itemGameObject.SetActiveWithCheck(true);
            itemGameObject.transform.SetParent(leaderboardItemContainer);

            TournamentLeaderboardItem item = itemGameObject.GetComponent<TournamentLeaderboardItem>();
            leaderboardItems[i] = item;
        }
    }

    private void ForceUpdateLeaderboard()
    {
        UpdateLeaderboard(true);
    }

    /// <summary>
    /// Either fetches or draws, never both in one call. It fetches when forced, when no ranking has
    /// arrived yet, or when the last one is over two minutes old. The fetch path disables the claim
    /// button, shows the updating text and returns.
    /// </summary>
    private void UpdateLeaderboard(bool isForceUpdate = false)
    {
        // Example: ranking received at T, now T+90 s. T+2 min is later than now, so CompareTo is
        // positive and rows are drawn; at T+121 s it is negative and a fetch starts.
        if (isForceUpdate || !MonoSingleton<TournamentManager>.Instance.LastRankingUpdateTime.HasValue || MonoSingleton<TournamentManager>.Instance.LastRankingUpdateTime.Value.AddMinutes(2).CompareTo(MonoSingleton<TimeManager>.Instance.ServerUtcTime) < 0)
        {
            claimRewardButton.IsEnabled = false;
            claimRewardButtonText.SetText(Language.Get("ui_popup_tournament_buttontext_updating", "Game"));

            // While the player's own tournament is still running, a pending progress upload is
            // retried first, so the ranking is fetched only after the server accepts it. Otherwise
            // the ranking is fetched directly and the reward refreshed on success.
            if (!MonoSingleton<TournamentManager>.Instance.HasPlayerTournamentEnded && MonoSingleton<TournamentManager>.Instance.HasPendingUploadProgress)
            {
                // Success fetches the ranking. An upload already in flight waits, then forces this
                // method again. No internet shows the internet-required pop-up. Any other result
                // leaves the button for the poll to re-enable.
                MonoSingleton<TournamentManager>.Instance.RetryUpdateTournamentRoomPlayer(MonoSingleton<TournamentManager>.Instance.TournamentRoomId, PlayerSystem.Instance.Name, PlayerSystem.Instance.PrestigeCount, (serverResult) => {
                    if (serverResult == TournamentManager.ServerResult.SUCCESS)
                    {
                        MonoSingleton<TournamentManager>.Instance.RetrieveTournamentRoomPlayersRanking(MonoSingleton<TournamentManager>.Instance.TournamentRoomId);
                    }
                    else if (serverResult == TournamentManager.ServerResult.UPLOAD_IN_PROGRESS)
                    {
                        MonoSingleton<TournamentManager>.Instance.WaitForUploadInProgress(ForceUpdateLeaderboard);
                    }
                    else if (serverResult == TournamentManager.ServerResult.NO_INTERNET)
                    {
                        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED);
                    }
                });
            }
            else
            {
                MonoSingleton<TournamentManager>.Instance.RetrieveTournamentRoomPlayersRanking(MonoSingleton<TournamentManager>.Instance.TournamentRoomId, (result) => {
                    if (result == TournamentManager.ServerResult.SUCCESS)
                    {
                        UpdateReward();
                    }
                });
            }

            return;
        }

        ellipsisObject.SetActiveWithCheck(false);

        // The index is zero-based, so a player at index 0 to 8 gets a plain list of the first
        // eleven entries. Slots past the end of the list are hidden.
        if (MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex < 9)
        {
            for (int i = 0; i < LEADERBOARD_MAX_ITEMS; i++)
            {
                if (MonoSingleton<TournamentManager>.Instance.RankingsList.HasIndex(i))
                {
                    leaderboardItems[i].transform.localPosition = new Vector3(0f, i * -75);
                    leaderboardItems[i].gameObject.SetActiveWithCheck(true);
                    leaderboardItems[i].UpdateItem(MonoSingleton<TournamentManager>.Instance.RankingsList[i]);
                }
                else
                {
                    leaderboardItems[i].gameObject.SetActiveWithCheck(false);
                }
            }
        }
        else
        {
            // Let A be AdjacentRankingList.Count. Rows below 10 - A show the top of RankingsList,
            // row 10 - A is hidden behind the ellipsis, and the last A rows show the adjacent
            // entries. Example: A = 5 puts the top ranks in rows 0 to 4, the ellipsis in row 5 and
            // adjacent[0..4] in rows 6 to 10. The top rows skip HasIndex, so RankingsList needs at
            // least 10 - A entries.
            for (int i = 0; i < LEADERBOARD_MAX_ITEMS; i++)
            {
                if (LEADERBOARD_MAX_ITEMS - MonoSingleton<TournamentManager>.Instance.AdjacentRankingList.Count - 1 > i)
                {
                    leaderboardItems[i].transform.localPosition = new Vector3(0f, i * -75);
                    leaderboardItems[i].gameObject.SetActiveWithCheck(true);
                    leaderboardItems[i].UpdateItem(MonoSingleton<TournamentManager>.Instance.RankingsList[i]);
                }
                else if (LEADERBOARD_MAX_ITEMS - MonoSingleton<TournamentManager>.Instance.AdjacentRankingList.Count - 1 == i)
                {
                    leaderboardItems[i].gameObject.SetActiveWithCheck(false);
                    // The ellipsis is placed in world space: x is 0, y and z come from the
                    // container's world position, and y steps by the same 75 units as the row it
                    // replaces.
                    ellipsisObject.transform.position = new Vector3(0f, leaderboardItemContainer.position.y + i * -75, leaderboardItemContainer.position.z);
                    ellipsisObject.SetActiveWithCheck(true);
                }
                else
                {
                    leaderboardItems[i].transform.localPosition = new Vector3(0f, i * -75);
                    leaderboardItems[i].gameObject.SetActiveWithCheck(true);
                    // Subtracting 11 - A maps the last A rows onto adjacent indices 0 to A - 1.
                    leaderboardItems[i].UpdateItem(MonoSingleton<TournamentManager>.Instance.AdjacentRankingList[i - (LEADERBOARD_MAX_ITEMS - MonoSingleton<TournamentManager>.Instance.AdjacentRankingList.Count)]);
                }
            }
        }
    }

    /// <summary>
    /// Draws only when the player's ranking row exists. Prize amounts come from the settings for
    /// the player's tier and rank and are truncated to int. The rank fills both arguments of
    /// UpdateRankText.
    /// </summary>
    private void UpdateReward()
    {
        if (MonoSingleton<TournamentManager>.Instance.RankingsList.HasIndex(MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex))
        {
            TournamentManager.TournamentRankingData playerData = MonoSingleton<TournamentManager>.Instance.RankingsList[MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex];
            TournamentPrizeSettings prizeSetting = MonoSingleton<TournamentManager>.Instance.GetPrizeSetting(MonoSingleton<TournamentManager>.Instance.PlayerTier, playerData.rank);

            rewardPrizeItem.UpdateRankText(playerData.rank, playerData.rank);
            rewardPrizeItem.UpdateGemText((int)prizeSetting.gemRewardAmount);
            rewardPrizeItem.UpdateCrystalText((int)prizeSetting.crystalRewardAmount);
            rewardPrizeItem.UpdateSkillPointText((int)prizeSetting.skillPointRewardAmount);

            resultProgressText.SetText(string.Format("{0}m", playerData.progress));
        }
    }

    private void ClaimReward()
    {
        // Returns without granting anything, the tournament kept for a later claim, while the
        // player's ranking entry is missing.
        if (!MonoSingleton<TournamentManager>.Instance.RankingsList.HasIndex(MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex))
        {
            return;
        }
        // The ranking row and prize settings are read into locals before ResetTournament runs. The
        // amounts passed to the reward effect are therefore the ones granted here.
        TournamentManager.TournamentRankingData playerData = MonoSingleton<TournamentManager>.Instance.RankingsList[MonoSingleton<TournamentManager>.Instance.PlayerCurrentRankingIndex];
        TournamentPrizeSettings prizeSetting = MonoSingleton<TournamentManager>.Instance.GetPrizeSetting(MonoSingleton<TournamentManager>.Instance.PlayerTier, playerData.rank);

        // Effect auto-play stays off until the reward effect's callback switches it back on.
        MonoSingleton<GameManager>.Instance.AutoPlayEffects = false;

        PlayerSystem.Instance.AddGems((int)prizeSetting.gemRewardAmount);

        List<CrystalData> crystalDataList = new List<CrystalData>();

        // Each crystal is drawn, acquired at once and kept for the effect. The count is the prize
        // amount truncated to int, so 0 grants none.
        for (int i = 0; i < (int)prizeSetting.crystalRewardAmount; i++)
        {
            CrystalData crystalData = MonoSingleton<CrystalManager>.Instance.GetRandomNewCrystal();
            MonoSingleton<CrystalManager>.Instance.AcquireCrystal(crystalData);

            crystalDataList.Add(crystalData);
        }

        // Mission skill points count only when the target is complete, but the mission is removed
        // either way, so an unmet mission is discarded at claim time.
        int totalSkillPointsReward = 0;
        MissionManager.Mission mission = MonoSingleton<MissionManager>.Instance.TournamentMission;

        if (mission != null) {
            if (mission.IsTargetComplete) {
                for (int i = 0; i < mission.Rewards.Length; i++) {
                    if (mission.Rewards[i].type == RewardItemData.RewardType.SkillPoint) {
                        totalSkillPointsReward += mission.Rewards[i].GetRewardAmount();
                    }
                }
            }

            MonoSingleton<MissionManager>.Instance.RemoveTournamentMission();
        }

        // Prize and mission skill points are added and recorded as one sum. Example: a prize of 20
        // plus a completed mission worth 5 adds and records 25.
        MonoSingleton<SkillManager>.Instance.AddSkillPoints((int)prizeSetting.skillPointRewardAmount + totalSkillPointsReward);
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedSkillPointsCollected, (int)prizeSetting.skillPointRewardAmount + totalSkillPointsReward);
        MonoSingleton<TournamentManager>.Instance.ResetTournament();
        HidePopUp();

        MonoSingleton<UIManager>.Instance.ShowReceiveTournamentRewardEffect((int)prizeSetting.gemRewardAmount, 50, crystalDataList, (int)prizeSetting.skillPointRewardAmount + totalSkillPointsReward, 0,
                () =>
        {
            MonoSingleton<GameManager>.Instance.AutoPlayEffects = true;
            MonoSingleton<CrystalManager>.Instance.ResetNewAcquiredCrystals();
        });
    }
}
