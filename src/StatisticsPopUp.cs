/*
 * Fills the statistics pop-up with a snapshot of the player's numbers each time it is about to
 * open. Init hooks the share button. PrepareBeforeShowPopUp reads every value fresh: levels from
 * AutoCreatureSystem, damage and gold bonuses from GlobalStatSystem, all-time totals from
 * StatisticsManager, per-slot evolution counts from EvolutionManager, and prestige and play-time
 * data from PlayerSystem, TimeManager and SaveGameSystem. No code here refreshes the texts while
 * the pop-up stays open.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class StatisticsPopUp : PopUp {
    /// <summary>
    /// FormerlySerializedAs lets Unity load a value serialized under the field name
    /// totalQueenSkillsText into this field.
    /// </summary>
    [FormerlySerializedAs("totalQueenSkillsText")] public tk2dTextMesh totalQueenLevelsText;
    public tk2dTextMesh allDamageIncreaseText;
    public tk2dTextMesh allAmethystDamageIncreaseText;
    public tk2dTextMesh allEmeraldDamageIncreaseText;
    public tk2dTextMesh allGarnetDamageIncreaseText;
    public tk2dTextMesh timeSinceLastEcdysisText;
    public tk2dTextMesh goldDropMultiplierText;
    public tk2dTextMesh totalGoldText;
    public tk2dTextMesh totalClicksText;
    public tk2dTextMesh totalMonsterKillsText;
    public tk2dTextMesh totalBossKillsText;
    public tk2dTextMesh totalCriticalsText;
    public tk2dTextMesh furthestDistanceText;
    public tk2dTextMesh totalEcdysisText;
    public tk2dTextMesh amethystEvolutionsCollectedText;
    public tk2dTextMesh emeraldEvolutionsCollectedText;
    public tk2dTextMesh garnetEvolutionsCollectedText;
    public tk2dTextMesh goldenMonstersKilledText;
    public tk2dTextMesh playTimeText;
    public tk2dTextMesh dnaText;
    public tk2dTextMesh firefliesText;

    public SpriteButton facebookShareButton;

    /// <summary>
    /// Subscribes the share handler only when base initialisation succeeds, and returns the base
    /// result unchanged. A false result leaves the button unhooked.
    /// </summary>
    public override bool Init() {
        if (base.Init()) {
            facebookShareButton.OnClick += FacebookShareClickHandler;
            return true;
        }

        return false;
    }

    protected override void PrepareBeforeShowPopUp() {
        base.PrepareBeforeShowPopUp();

        // Values are inserted as they are, with no scaling. A stored 25 shows as "25%", but a
        // stored 0.25 would show as "0.25%".
        const string percentageText = "{0}%";

        totalQueenLevelsText.SetText(AutoCreatureSystem.Instance.GetTotalLevels().ToString());
        allDamageIncreaseText.SetText(string.Format(percentageText, MonoSingleton<GlobalStatSystem>.Instance.AllCreatureDamageIncrease));
        allAmethystDamageIncreaseText.SetText(string.Format(percentageText, MonoSingleton<GlobalStatSystem>.Instance.AllKrillDamageIncrease));
        allEmeraldDamageIncreaseText.SetText(string.Format(percentageText, MonoSingleton<GlobalStatSystem>.Instance.AllCrabDamageIncrease));
        allGarnetDamageIncreaseText.SetText(string.Format(percentageText, MonoSingleton<GlobalStatSystem>.Instance.AllLobsterDamageIncrease));

        // Before the first prestige a dash is shown. Otherwise the gap between server UTC time and
        // LastPrestigeDate is taken in seconds, narrowed to float and formatted; a prestige 5400
        // seconds ago passes 5400.
        if (PlayerSystem.Instance.PrestigeCount < 1) {
            timeSinceLastEcdysisText.SetText("-");
        } else {
            timeSinceLastEcdysisText.SetText(DateTimeEx.SecondsToHourMinutesString(Convert.ToSingle((MonoSingleton<TimeManager>.Instance.ServerUtcTime - PlayerSystem.Instance.LastPrestigeDate).TotalSeconds)));    
        }
        
        goldDropMultiplierText.SetText(string.Format(percentageText, MonoSingleton<GlobalStatSystem>.Instance.GoldDropped));
        
        totalGoldText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGold)).ToGameDisplayString());
        totalClicksText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedClicks)).ToGameDisplayString());
        totalMonsterKillsText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedMonsterKills)).ToGameDisplayString());
        totalBossKillsText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedBossKills)).ToGameDisplayString());
        totalCriticalsText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedCriticals)).ToGameDisplayString());
        // N0 groups thousands by the current culture with no decimals, so 12345 becomes "12,345m"
        // under an English culture. This line and the prestige count use N0, while the other
        // totals use ToGameDisplayString.
        furthestDistanceText.SetText(string.Format("{0}m", (MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestDistanceReached)).ToString("N0")));
        totalEcdysisText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedPrestiges)).ToString("N0"));
        
        // Slots 0, 1 and 2 feed the amethyst, emerald and garnet lines in that order, each as
        // collected/total, e.g. "3/12".
        amethystEvolutionsCollectedText.SetText(string.Format("{0}/{1}", MonoSingleton<EvolutionManager>.Instance.GetSlotEvolutionCount(0), MonoSingleton<EvolutionManager>.Instance.GetSlotTotalEvolutionCount(0)));
        emeraldEvolutionsCollectedText.SetText(string.Format("{0}/{1}", MonoSingleton<EvolutionManager>.Instance.GetSlotEvolutionCount(1), MonoSingleton<EvolutionManager>.Instance.GetSlotTotalEvolutionCount(1)));
        garnetEvolutionsCollectedText.SetText(string.Format("{0}/{1}", MonoSingleton<EvolutionManager>.Instance.GetSlotEvolutionCount(2), MonoSingleton<EvolutionManager>.Instance.GetSlotTotalEvolutionCount(2)));
        
        goldenMonstersKilledText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGoldenMonstersKilled)).ToGameDisplayString());
        
        // Play time is the stored total plus the session seconds since the last save or load.
        // Time.time and LastSaveLoadTime must use the same clock. Example: stored 3600, loaded at
        // Time.time 10, now 70 gives 3660 seconds.
        playTimeText.SetText(DateTimeEx.SecondsToHourMinutesString(Time.time - SaveGameSystem.Instance.LastSaveLoadTime + Convert.ToSingle(MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedPlayTime))));

        dnaText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedRelicsCollected)).ToGameDisplayString());
        firefliesText.SetText((MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedFairiesActivated)).ToGameDisplayString());
    }

    /// <summary>
    /// Hands the click to GameManager.ShareFacebookStats; none of the displayed values are passed
    /// along.
    /// </summary>
    private void FacebookShareClickHandler() {
        MonoSingleton<GameManager>.Instance.ShareFacebookStats();
    }
}
