/*
 * Checks that taps, kills, distance, upgrades, abilities, ecdysis, fairies and videos raise the
 * missions counting them, and that the progress survives a quit and start. It also checks the
 * rules for loading missions: unknown or inactive missions, a daily reset, conversion of
 * old-format saves, and event missions kept or reset by event id. The last test checks that a
 * reward's pearls reach the HUD. InButterflyEvent writes a schedule that runs the butterfly event,
 * and it always clears the variable and deletes the file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// A joined tournament room, so the tournament mission counts.
    /// </summary>
    private static readonly (string, object) Joined = ("Tournament", new { RoomId = "room1", Status = TournamentManager.PlayerStatus.Joined });
    private static readonly (string, object) FirstRelicStepDone = ("Tutorial", new { FirstRelic = true });

    /// <summary>Runs the test while the events server's schedule runs the butterfly event from yesterday.</summary>
    private static void InButterflyEvent(Action test)
    {
        // GetTempFileName creates the file; the finally block clears the variable and deletes the
        // file even when the test throws.
        string schedule = Path.GetTempFileName();
        File.WriteAllText(schedule, JsonConvert.SerializeObject(new[]
        {
            new { id = "bfly1", eventCode = "CARNIVAL2019_BFLY", startDate = DateTime.UtcNow.AddDays(-1), endDate = DateTime.UtcNow.AddDays(5) }
        }));
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", schedule);
        try
        {
            test();
        }
        finally
        {
            Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", null);
            File.Delete(schedule);
        }
    }

    [Fact]
    public void TapsKillsProgressAndVideosRaiseTheirMissionsAndTheProgressSurvivesQuitAndStart()
    {
        GameSession.Start(GameSession.SavedGame(Joined, FirstRelicStepDone,
            ("Mission", new { Tournament = new { Id = "tournament_taps" }, IdolQuestActivated = IdolQuestManager.IdolQuests.BurrowerCrabIdol })));
        // Forty touches, 0.2 seconds apart, each count once for the taps tournament, which gives
        // 40.
        for (int i = 0; i < 40; i++)
        {
            GameSession.Touch(540, 300);
            GameSession.Wait(0.2f);
        }
        GameSession.Wait(3f);
        GameSession.Tap("GameManager/uiManager/monsterGoldBoostButton");
        GameSession.Tap("GameManager/uiManager/monsterGoldBoostPopUp/watchAdButton");
        // No video is ready again so soon: nothing is watched.
        GameSession.Tap("GameManager/uiManager/monsterGoldBoostPopUp/watchAdButton");
        GameSession.Restart();

        JToken missions = GameSession.Saved("Mission");
        // Saved quits the game on each call; at least one monster must have been killed.
        int kills = (int)GameSession.Saved("Statistics")["AccumulatedMonsterKills"];
        Assert.True(kills >= 1);
        Assert.Equal(40, (int)missions["Tournament"]["Progress"]);
        // The first submission counts kills, and the second counts one less than the saved
        // distance: a saved distance of 3 would count 2.
        Assert.Equal(kills, (int)missions["BurrowerCrabIdolMission"]["SubMissions"][0]["Progress"]);
        Assert.Equal((int)GameSession.Saved("Player")["Progress"] - 1, (int)missions["BurrowerCrabIdolMission"]["SubMissions"][1]["Progress"]);
        Assert.Equal(1, (int)missions["WatchAd"]["Progress"]);
    }

    [Fact]
    public void UpgradesAbilitiesAndEcdysisCountWhileTheirMissionRunsAndStopAtItsTarget()
    {
        const string menu = "GameManager/uiManager/upgradeMenu/";
        // Enough gold for the purchases below, with the crab at level 49.
        GameSession.Start(GameSession.SavedGame(Joined, FirstRelicStepDone, ("Player", new { Gold = (BigNumber)50000, Progress = 30 }), ("PlayerCreature", new[] { "{\"Lvl\":49}" }),
            ("Mission", new { Tournament = new { Id = "tournament_ecdysis" }, IdolQuestActivated = IdolQuestManager.IdolQuests.MiniCrabIdol })));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        // Upgrades the crab, upgrades the first power-up, uses its skill and then molts once
        // through the button, so each counted action happens once.
        GameSession.Tap(menu + "uiPlayerCreatureList/scrollableArea/item0/upgradeButton");
        GameSession.Tap(menu + "openPowerUpTabButton");
        GameSession.Tap(menu + "uiPowerUpList/scrollableArea/item0/upgradeButton");
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("PowerUpManager/skillButtons[0]");
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap(menu + "openCrabTabButton");
        GameSession.Tap(menu + "uiPlayerCreatureList/prestigeButton");
        // The ecdysis mission's one target is reached: a second ecdysis adds nothing.
        GameManager.Instance.Prestige(true, false);

        JToken missions = GameSession.Saved("Mission");
        // The ecdysis tournament and both idol submissions stand at 1, even after the second molt.
        Assert.Equal(1, (int)missions["Tournament"]["Progress"]);
        Assert.Equal(1, (int)missions["EvmevanMiniCrabIdolMission"]["SubMissions"][0]["Progress"]);
        Assert.Equal(1, (int)missions["EvmevanMiniCrabIdolMission"]["SubMissions"][1]["Progress"]);

        // Out of the tournament its mission counts nothing; a mission the game does not know is dropped.
        GameSession.Start(GameSession.SavedGame(("Mission", new { Tournament = new { Id = "tournament_taps", Progress = 7 } })));
        GameSession.Touch(540, 300);
        Assert.Equal(7, (int)GameSession.Saved("Mission")["Tournament"]["Progress"]);
        GameSession.Start(GameSession.SavedGame(Joined, ("Mission", new { Tournament = new { Id = "tournament_swims", Progress = 7 } })));
        // tournament_swims is not a mission the game knows, so it is saved as null.
        Assert.Equal(JTokenType.Null, GameSession.Saved("Mission")["Tournament"].Type);
    }

    [Fact]
    public void AnEventFairysFragmentsAndItsVideoRaiseTheButterflyMissionWhoseButtonCountsTheRewardsLeft()
    {
        InButterflyEvent(() =>
        {
            // The event fairy's cooldown ended an hour ago, while the offer fairy's runs another
            // day; the event mission starts at 9.
            GameSession.Start(GameSession.SavedGame(FirstRelicStepDone, ("Player", new { Progress = 10 }), ("Mission", new { FairyEvent = new { Id = "bfly1", Progress = 9 } }),
                ("Fairy", new { EventFairy = DateTime.UtcNow.AddHours(-1), OfferFairy = DateTime.UtcNow.AddDays(1) })));
            string fairy = null;
            // Polls once per second, for up to 90 seconds, for a tappable event fairy.
            for (int second = 0; fairy == null && second < 90; second++)
            {
                GameSession.Wait(1f);
                fairy = GameSession.Screen.Split('\n').FirstOrDefault(line => line.EndsWith("sprite=fairy_event [tap]"));
            }
            GameSession.Tap(fairy.Substring(0, fairy.IndexOf(" sprite=")));
            GameSession.Tap("PopUpManager/SNOWFLAKE_AD/watchAdButton");
            GameSession.Tap("PopUpManager/SNOWFLAKE_AD/collectAdRewardButton");
            GameSession.Wait(3f);

            // Past its first target, the mission counts on toward the next.
            Assert.Contains("butterflyEventButton/alertIcon/alertText \"1\"", GameSession.Screen);
            // 9 plus the 2 fragments the video doubled gives 11.
            Assert.Equal(11, (int)GameSession.Saved("Mission")["FairyEvent"]["Progress"]);
        });
    }

    [Fact]
    public void ThePearlHuntStartsAgainOnANewDayAndKeepsItsRoundsOnTheSameDay()
    {
        // Loads a pearl hunt with progress 2 and one round from the given start day, then reads it
        // back.
        JToken Restored(DateTime startDate)
        {
            GameSession.Start(GameSession.SavedGame(("Mission", new { PearlHunt = new { Id = "pearl_hunt", Progress = 2, Completed = 1, StartDate = startDate } })));
            return GameSession.Saved("Mission")["PearlHunt"];
        }

        // Started yesterday, the hunt starts over with today's date.
        JToken yesterday = Restored(DateTime.UtcNow.Date.AddDays(-1));
        Assert.Equal(0, (int)yesterday["Progress"]);
        Assert.Equal(0, (int)yesterday["Completed"]);
        Assert.Equal(DateTime.UtcNow.Date, (DateTime)yesterday["StartDate"]);

        // Started today, it keeps its progress and rounds.
        JToken today = Restored(DateTime.UtcNow.Date);
        Assert.Equal(2, (int)today["Progress"]);
        Assert.Equal(1, (int)today["Completed"]);
    }

    [Fact]
    public void AnOldFormatSaveIsConvertedAndAnEventMissionKeepsItsRoundsOnlyForTheRunningEvent()
    {
        InButterflyEvent(() =>
        {
            // Game data version 20 kept a claimed flag for each reward.
            GameSession.Start(new JObject
            {
                ["Version"] = 20,
                ["Data"] = new JObject
                {
                    ["Mission"] = JsonConvert.SerializeObject(new
                    {
                        WatchAd = new { Id = "watch_ad", Progress = 2, Completed = 1, RewardsClaimed = new[] { true } },
                        FairyEvent = new { Id = "bfly1", Progress = 15, Completed = 1, RewardsClaimed = new[] { true, false, false } },
                        CoopEvent = new { Id = "coop1", Progress = 5, Completed = 1, RewardsClaimed = new[] { true, false } }
                    })
                }
            }.ToString());

            JToken missions = GameSession.Saved("Mission");
            // The plain mission keeps its progress and rounds through the conversion.
            Assert.Equal(2, (int)missions["WatchAd"]["Progress"]);
            Assert.Equal(1, (int)missions["WatchAd"]["Completed"]);
            // Before version 25 the fairy event loses its progress but not its claims; before 42 the co-op event
            // starts over.
            Assert.Equal(0, (int)missions["FairyEvent"]["Progress"]);
            Assert.Equal(1, (int)missions["FairyEvent"]["Completed"]);
            // The old flags true, false, false become the claimed index list [0].
            Assert.Equal(new[] { 0 }, missions["FairyEvent"]["ClaimedRewards"].ToObject<int[]>());
            // The co-op event restarts with no rounds.
            Assert.Equal(0, (int)missions["CoopEvent"]["Completed"]);

            // An endless mission saved in an earlier butterfly event starts over in this one.
            GameSession.Start(GameSession.SavedGame(("Mission", new { FairyEvent2 = new { Id = "bfly0", Progress = 40, Completed = 2, ClaimedRewards = new[] { 0 } } })));
            missions = GameSession.Saved("Mission");
            Assert.Equal("bfly1", (string)missions["FairyEvent2"]["Id"]);
            Assert.Equal(0, (int)missions["FairyEvent2"]["Progress"]);
            Assert.Equal(0, (int)missions["FairyEvent2"]["Completed"]);
        });
    }

    [Fact]
    public void AClaimedRewardsGemsLandOnTheHudAndInTheSavedGame()
    {
        // The game starts with 5 pearls.
        GameSession.Start(GameSession.SavedGame(("Player", new { Gems = 5 })));
        MissionManager.Mission mission = MissionManager.Instance.FairyEventMission;
        bool landed = false;
        // The reward is granted here, yet the HUD still shows 5 until the effect lands.
        RewardData reward = MonoSingleton<RewardManager>.Instance.GiveReward(mission.Rewards[0]);
        // The callback sets landed, which the test checks after four seconds.
        UIManager.Instance.ShowReceiveRewardGravityEffect(reward.amount, 50, null, 0, 0, 0, () => landed = true);
        Assert.Contains("gemText \"5\"", GameSession.Screen);

        GameSession.Wait(4f);
        Assert.True(landed);
        // 5 + 20 = 25, so the first reward gave 20 pearls.
        Assert.Contains("gemText \"25\"", GameSession.Screen);

        // A skill point reward bursts no gems.
        reward = MonoSingleton<RewardManager>.Instance.GiveReward(mission.Rewards[1]);
        // The reward amount goes in as the fourth argument and no pearl amount is given, so the
        // HUD stays at 25.
        UIManager.Instance.ShowReceiveRewardGravityEffect(0, 0, null, reward.amount, 0, 0, null);
        GameSession.Wait(4f);
        Assert.Contains("gemText \"25\"", GameSession.Screen);
        Assert.Equal(25, (int)GameSession.Saved("Player")["Gems"]);
        // The saved pearls match the HUD, and no frame threw.
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }
}
