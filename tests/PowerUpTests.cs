/*
 * Tests the power-ups through the game's UI and through PowerUpManager: unlocking from the upgrade
 * menu list, timed skills with a duration and cooldown, special power-ups activated directly, the
 * video-paid monster gold boost and offline gold. StartWithCrab saves the player's gold and
 * progress and the creature's level as a JSON string. UnlockInList taps through the menu to buy an
 * item's first level. Restart is used to check that levels, cooldowns and the boost are kept in
 * the saved game.
 */
using System;
using System.Linq;
using Xunit;

public class PowerUpTests
{
    private const string List = "GameManager/uiManager/upgradeMenu/uiPowerUpList/scrollableArea/";
    private const string Boost = "GameManager/uiManager/monsterGoldBoostPopUp/";
    private const string Offline = "GameManager/uiManager/offlineGoldPopUp/";

    private static void StartWithCrab(int crabLevel, double gold, int progress = 1)
    {
        // Gold is cast to BigNumber for the save, and the creature is saved as an array of JSON
        // strings.
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)gold, Progress = progress }), ("PlayerCreature", new[] { "{\"Lvl\":" + crabLevel + "}" })));
    }

    /// <summary>
    /// Opens the menu and the power-up tab, taps the item's upgrade button, then taps the menu
    /// button again.
    /// </summary>
    private static void UnlockInList(int item)
    {
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/openPowerUpTabButton");
        GameSession.Tap(List + "item" + item + "/upgradeButton");
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
    }

    [Fact]
    public void AnUnlockedPowerUpRunsItsDurationThenCoolsDownAndRefusesMeanwhile()
    {
        StartWithCrab(15, 1000);
        UnlockInList(1);
        // With crab level 15 and 1000 gold, item 1 stays at level 0.
        Assert.Equal(0, PowerUpManager.Instance.powerUps[1].level);
        UnlockInList(0);
        // Item 0 costs 100 of the 1000 gold.
        Assert.Contains("goldText \"900\"", GameSession.Screen);

        GameSession.Tap("PowerUpManager/skillButtons[0]");
        GameSession.Wait(1f);
        // One second in, the skill shows 8 seconds left and creatures are active.
        Assert.Contains("skillButtons[0]/timeText \"0:08\"", GameSession.Screen);
        Assert.NotEmpty(MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures);

        GameSession.Wait(10f);
        // 11 seconds after activation the skill is in cooldown, and a tap then does not make it
        // active.
        Assert.Contains("skillButtons[0]/timeText \"0:58\"", GameSession.Screen);
        GameSession.Tap("PowerUpManager/skillButtons[0]");
        Assert.False(PowerUpManager.Instance.powerUps[0].IsActive);
    }

    [Fact]
    public void TheGoldPowerUpGivesGoldForEachTap()
    {
        StartWithCrab(50, 2000000, 20);
        UnlockInList(4);
        GameSession.Tap("PowerUpManager/skillButtons[4]");
        BigNumber before = PlayerSystem.Instance.Gold;
        for (int i = 0; i < 5; i++)
        {
            GameSession.Touch(540, 300);
        }

        // Five taps add 80 gold, 16 per tap.
        Assert.Equal(80, (int)Math.Round((double)(PlayerSystem.Instance.Gold - before)));
    }

    [Fact]
    public void TheSpecialPowerUpsGiveGoldKillRefreshAndTap()
    {
        StartWithCrab(15, 1000, 20);
        PowerUpManager powerUps = PowerUpManager.Instance;
        powerUps.massiveGoldSpecialPowerUp.Activate();
        // At progress 20 with crab level 15, this adds 16000 to the 1000 saved.
        Assert.Equal(1000d + 16000d, (double)(BigNumber)PlayerSystem.Instance.Gold);

        powerUps.instantKillSpecialPowerUp.Activate();
        GameSession.Wait(0.6f);
        // Within 0.6 s the kill advances progress from 20 to 21.
        Assert.Equal(21, (int)PlayerSystem.Instance.Progress);

        UnlockInList(0);
        GameSession.Tap("PowerUpManager/skillButtons[0]");
        GameSession.Wait(12f);
        // 12 seconds after activation the skill is in cooldown, and the refresh power-up sets it
        // to zero.
        Assert.True(powerUps.powerUps[0].CooldownRemaining > 0f);
        powerUps.refreshSkillSpecialPowerUp.Activate();
        Assert.Equal(0f, powerUps.powerUps[0].CooldownRemaining);
        Assert.Contains("skillButtons[0]/refreshSkillEffect sprite=skill_refresh", GameSession.Screen);

        double clicks = MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedClicks);
        powerUps.autoTapSpecialPowerUp.Activate();
        GameSession.Wait(1f);
        // The auto-tap adds 10 clicks to the all-time statistic within one second.
        Assert.Equal(clicks + 10, MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedClicks));
    }

    [Fact]
    public void EachBoostVideoRaisesMonsterGoldUpToItsCapAndANotReadyVideoSaysSo()
    {
        GameSession.Start();
        BigNumber gold = PlayerSystem.Instance.GetCurrentLevelMonsterGold();
        GameSession.Tap("GameManager/uiManager/monsterGoldBoostButton");
        // The boost starts at +0%.
        Assert.Contains(Boost + "boostText \"+0%\"", GameSession.Screen);

        GameSession.Tap(Boost + "watchAdButton");
        Assert.Contains(Boost + "boostText \"+25%\"", GameSession.Screen);
        Assert.Contains(Boost + "timeText \"30:00\"", GameSession.Screen);
        // The first video gives +25% for 30 minutes and raises the monster gold above the value
        // read before.
        Assert.True(PlayerSystem.Instance.GetCurrentLevelMonsterGold() > gold);

        GameSession.Tap(Boost + "watchAdButton");
        // This tap shows the no-video message instead of a boost.
        Assert.Contains("generalMessagePopUp/titleText \"No video\"", GameSession.Screen);
        GameSession.Tap(Boost + "watchAdButton");
        Assert.Contains(Boost + "boostText \"+75%\"", GameSession.Screen);
        GameSession.Tap(Boost + "watchAdButton");
        // After the further taps the boost level is 3.
        Assert.Equal(3, PowerUpManager.Instance.monsterGoldBoostSpecialPowerUp.level);
    }

    [Fact]
    public void GoldEarnedWhileAwayIsOfferedAndItsVideoDoublesIt()
    {
        // Saved one hour ago with an auto creature at level 10.
        string savedGame = GameSession.SavedGame(("Player", new { SaveTime = DateTime.UtcNow.AddHours(-1) }), ("AutoCreature", new[] { "{\"Lvl\":10}" }));
        GameSession.Start(savedGame);
        // 36K is offered, and collecting adds it to the HUD gold.
        Assert.Contains(Offline + "goldText/text \"36K\"", GameSession.Screen);
        GameSession.Tap(Offline + "collectButton");
        GameSession.Wait(3f);
        Assert.Contains("goldText \"36K\"", GameSession.Screen);

        // The same save loads again, so the same 36K is offered and the video doubles it to 72K.
        GameSession.Start(savedGame);
        GameSession.Tap(Offline + "watchAdButton");
        GameSession.Wait(1.1f);
        GameSession.Tap(Offline + "collectAdRewardButton");
        Assert.Equal(72, (int)Math.Round((double)(BigNumber)PlayerSystem.Instance.Gold / 1000d));
    }

    [Fact]
    public void PowerUpLevelsCooldownsAndTheBoostSurviveQuitAndStart()
    {
        StartWithCrab(15, 1000);
        UnlockInList(0);
        GameSession.Tap("PowerUpManager/skillButtons[0]");
        // 11 seconds in, the skill is in its cooldown of about 59 seconds.
        GameSession.Wait(11f);
        PowerUpManager.Instance.monsterGoldBoostSpecialPowerUp.Activate();
        GameSession.Restart();

        PowerUpManager powerUps = PowerUpManager.Instance;
        Assert.Equal(1, powerUps.powerUps[0].level);
        // The cooldown and the boost's 1800 seconds continue across the restart, allowing a few
        // seconds of loss.
        Assert.InRange(powerUps.powerUps[0].CooldownRemaining, 58f, 60f);
        Assert.Equal(1, powerUps.monsterGoldBoostSpecialPowerUp.level);
        Assert.InRange(powerUps.monsterGoldBoostSpecialPowerUp.DurationRemaining, 1795f, 1800f);
        Assert.Equal(25, MonoSingleton<GlobalStatSystem>.Instance.MonsterGoldBoost);
    }
}
