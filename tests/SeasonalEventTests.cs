/*
 * Drives the butterfly milestone event end to end through GameSession. Each test writes a
 * one-event schedule to a temp file named by EVENTS_SCHEDULE, starts a game from a composed save,
 * taps UI paths, and reads the text dump in GameSession.Screen and the saved sections. Screen
 * lines hold a path followed by quoted text or a sprite name, with [tap] on lines that take taps.
 * StartWithLadder and PickUpBug bundle the setup for an open ladder or an open bug pop-up. xUnit
 * runs Dispose after each test, which clears the schedule variable so no later test reads a stale
 * file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class SeasonalEventTests : IDisposable
{
    private const string Ui = "GameManager/uiManager/";
    private const string Ladder = "PopUpManager/BUTTERFLY_MILESTONE_EVENT/";
    /// <summary>
    /// Ladder items repeat one prefab name: the first item has no suffix, and the later ones are
    /// addressed as #1, #2 and so on.
    /// </summary>
    private const string Item = Ladder + "scrollableContentParent/EventMissionItem(Clone)";
    private const string Endless = Ladder + "scrollableContentParent/EventMissionEndlessItem(Clone)/";
    private const string Panel = Ladder + "eventButterflyPanel/";
    private const string Chest = "PopUpManager/EVENT_INSTANT_CHEST/";
    private const string BugPopUp = "PopUpManager/EVENTBUG_REWARD/";
    private const string Notice = "PopUpManager/EVENT_NOTICE/";
    /// <summary>
    /// A save section, given to SavedGame as a name and content pair, that marks the tutorial's
    /// starting steps done.
    /// </summary>
    private static readonly (string, object) TutorialDone = ("Tutorial", new { StartedGame = true, FirstCrab = true, FirstFairy = true });

    public void Dispose()
    {
        // Clears the path set by ScheduleButterflyEvent, so the next test, including one that
        // schedules nothing, sees no event file.
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", null);
    }

    /// <summary>The butterfly event (id bfly1, open from 5m) runs from a day ago until that many hours from now, or
    /// starts on that date.</summary>
    private static void ScheduleButterflyEvent(double hoursLeft = 51, DateTime? startDate = null)
    {
        // A fresh GUID name keeps each call's file apart from the files of earlier calls.
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + "-schedule.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        DateTime start = startDate ?? DateTime.UtcNow.AddDays(-1);
        // With no start date, the event began a day ago and ends hoursLeft from now; the default
        // of 51 is why the tests expect 50 to 51 hours left. With a start date, the event lasts
        // ten days. The unlock requirement of 5 is the distance shown as "Unlocks after 5m".
        File.WriteAllText(file, JsonConvert.SerializeObject(new[] { new { id = "bfly1", eventCode = "CARNIVAL2019_BFLY",
            startDate = start, endDate = startDate == null ? DateTime.UtcNow.AddHours(hoursLeft) : start.AddDays(10), unlockProgressRequirement = 5 } }));
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", file);
    }

    /// <summary>A game at 10m with these gems and butterfly missions, its ladder open.</summary>
    private static void StartWithLadder(int gems, object fairyEvent, object fairyEvent2 = null, int progress = 10)
    {
        // Progress defaults to 10, past the unlock at 5, so the ladder opens unlocked.
        ScheduleButterflyEvent();
        GameSession.Start(GameSession.SavedGame(TutorialDone, ("Player", new { Progress = progress, Gems = gems }),
            ("Mission", new { FairyEvent = fairyEvent, FairyEvent2 = fairyEvent2 })));
        GameSession.Tap(Ui + "butterflyEventButton");
        // Lets the pop-up finish opening before callers read the screen.
        GameSession.Wait(1f);
    }

    private static int SecondsLeft()
    {
        // Finds the H:MM:SS timer. If the timer is missing, the groups are empty, int.Parse throws
        // and the test fails.
        Match time = Regex.Match(GameSession.Screen, Regex.Escape(Ladder) + "timeLeftText \"Time left (\\d+):(\\d+):(\\d+)\"");
        // For example, 50:59:58 gives 50 × 3600 + 59 × 60 + 58 = 183598 seconds.
        return int.Parse(time.Groups[1].Value) * 3600 + int.Parse(time.Groups[2].Value) * 60 + int.Parse(time.Groups[3].Value);
    }

    [Fact]
    public void TheButterflyButtonOpensTheLadderThatFairyFragmentsRaiseWithItsTimeCountingDownAndLockedBelowItsDistance()
    {
        ScheduleButterflyEvent();
        // Both fairy timestamps lie in the past, and mission progress starts at 8; the loop below
        // waits for the event fairy to come on the field.
        GameSession.Start(GameSession.SavedGame(TutorialDone, ("Player", new { Progress = 10 }),
            ("Fairy", new { OfferFairy = new DateTime(2020, 1, 1), EventFairy = new DateTime(2020, 1, 1) }),
            ("Mission", new { FairyEvent = new { Id = "bfly1", Progress = 8 } })));
        string fairy = null;
        // Polls once a second for up to 90 seconds; if no event fairy shows, fairy stays null and
        // the Substring below throws.
        for (int second = 0; fairy == null && second < 90; second++)
        {
            GameSession.Wait(1f);
            fairy = GameSession.Screen.Split('\n').FirstOrDefault(line => line.EndsWith("sprite=fairy_event [tap]"));
        }
        // The tap path is the line's text up to " sprite=".
        GameSession.Tap(fairy.Substring(0, fairy.IndexOf(" sprite=")));
        GameSession.Tap("PopUpManager/SNOWFLAKE_AD/watchAdButton");
        // Watching the ad and collecting its reward take the event progress from 8 to the 10
        // checked below.
        GameSession.Tap("PopUpManager/SNOWFLAKE_AD/collectAdRewardButton");
        GameSession.Wait(3f);
        GameSession.Tap(Ui + "butterflyEventButton");
        GameSession.Wait(1f);

        string screen = GameSession.Screen;
        Assert.Contains(Ladder + "scrollableContentParent/currentProgressIndicatorTransform/currentProgressAmountText \"10\"", screen);
        // At 10, the first milestone can be claimed but the second (#1) cannot; #4 holds the
        // season skin.
        Assert.Contains(Item + "/claimButton sprite=button_claim [tap]", screen);
        Assert.DoesNotContain(Item + "#1/claimButton", screen);
        Assert.Contains(Item + "#4/rewardButton/rewardIconSprite sprite=reward_season_skin", screen);
        Assert.DoesNotContain(Ladder + "lockedObject", screen);
        int secondsLeft = SecondsLeft();
        // The default 51 hours, less the time spent since scheduling, gives a timer in this range.
        Assert.InRange(secondsLeft, 50 * 3600, 51 * 3600);
        GameSession.Wait(10f);
        // Ten seconds of play must cut the timer by ten, with a second of slack each way for the
        // whole seconds shown.
        Assert.InRange(secondsLeft - SecondsLeft(), 9, 11);

        // A new game at 2m, below the scheduled 5m, shows the ladder locked even with 20
        // fragments.
        StartWithLadder(0, new { Id = "bfly1", Progress = 20 }, progress: 2);
        Assert.Contains(Ladder + "lockedObject/lockedText \"Unlocks after 5m\"", GameSession.Screen);
    }

    [Fact]
    public void WithTheEventMissingFromTheServersScheduleTheLadderStillOpensUnlocked()
    {
        // Nothing is scheduled here, so EVENTS_SCHEDULE is unset, and progress 2 would sit below
        // the unlock distance of the scheduled event.
        GameSession.Start(GameSession.SavedGame(TutorialDone, ("Player", new { Progress = 2 })));
        // Opens the pop-up through PopUpManager rather than the HUD button.
        MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.BUTTERFLY_MILESTONE_EVENT).ShowPopUpWithEffect();
        GameSession.Wait(1f);
        Assert.Contains(Ladder + "scrollableContentParent", GameSession.Screen);
        Assert.DoesNotContain(Ladder + "lockedObject", GameSession.Screen);
        // Any exception counted by the engine loop while the pop-up opened fails the test.
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void EachReachedMilestoneIsClaimedOnceWithItsEffectAndTheLastLeadsToTheEndlessLadder()
    {
        // The first mission is at 60, with one milestone completed and milestone 2 already
        // claimed. The second mission, which takes the endless ladder's claims, is also at 60. The
        // player has 100 gems.
        StartWithLadder(100, new { Id = "bfly1", Progress = 60, Completed = 1, ClaimedRewards = new[] { 2 } }, new { Id = "bfly1", Progress = 60 });

        GameSession.Tap(Item + "/claimButton");
        // The claim button is gone right after the tap, before the 4-second reward effect ends.
        Assert.DoesNotContain(Item + "/claimButton", GameSession.Screen);
        GameSession.Wait(4f);
        // 100 + 20 from the first milestone.
        Assert.Contains(Ui + "gemText \"120\"", GameSession.Screen);

        // Milestone #2 was claimed in the save, so after #1 the next claim is #3.
        GameSession.Tap(Item + "#1/claimButton");
        GameSession.Wait(4f);

        // The fortune gem's crystals burst from the gem box; a tap on its overlay once they have landed closes it.
        GameSession.Tap(Item + "#3/claimButton");
        GameSession.Wait(5f);
        // Three crystals, counted by their sprite lines, must be on screen before the overlay is
        // tapped.
        Assert.Equal(3, Regex.Matches(GameSession.Screen, "/crystalSprite sprite=crystal_").Count);
        GameSession.Tap("EffectsManager/GemBox/overlay");

        // The season skin shows through the reward effect; once it is dismissed, the endless ladder follows.
        GameSession.Tap(Item + "#4/claimButton");
        GameSession.Wait(1f);
        Assert.Contains("EffectsManager/EasterEventReward/crabSkinNameText \"Butterfly\"", GameSession.Screen);
        Assert.DoesNotContain(Endless, GameSession.Screen);
        GameSession.Tap("EffectsManager/EasterEventReward/overlay");
        GameSession.Wait(3f);
        string screen = GameSession.Screen;
        Assert.DoesNotContain(Item, screen);
        // With every milestone claimed, the endless ladder shows target 60, already reached at
        // progress 60, and the next target at 80.
        Assert.Contains(Endless + "targetText \"60\"", screen);
        Assert.Contains(Endless + "endlessTargetText \"Next: 80\"", screen);

        GameSession.Tap(Endless + "claimButton");
        GameSession.Wait(4f);
        screen = GameSession.Screen;
        // 120 + 50 from the endless claim; the target moves to 80, which progress 60 has not
        // reached, so no claim button shows.
        Assert.Contains(Ui + "gemText \"170\"", screen);
        Assert.Contains(Endless + "targetText \"80\"", screen);
        Assert.DoesNotContain(Endless + "claimButton", screen);

        JToken missions = GameSession.Saved("Mission");
        // Claims were made in the order 0, 1, 3, 4 after the saved 2, so only the sorted set is
        // compared.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, missions["FairyEvent"]["ClaimedRewards"].ToObject<int[]>().OrderBy(i => i));
        // The endless claim is recorded on the second mission as its reward 0.
        Assert.Equal(new[] { 0 }, missions["FairyEvent2"]["ClaimedRewards"].ToObject<int[]>());
        Assert.Equal(170, (int)GameSession.Saved("Player")["Gems"]);
        Assert.Equal(2, (int)GameSession.Saved("Skill")["SkillPoints"]);
        Assert.Contains("CARNIVAL2019", GameSession.Saved("SpecialCreature")["EvmevanCrab"]["Skins"].ToObject<string[]>());
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void TheInstantChestOpensEachChestInTurnWithThreeCommonPartsAndKeepsThemAllAfterTheLast()
    {
        // Milestones 0 and 1 are claimed at progress 30, so #2 is the next claim; it opens the
        // instant chest pop-up.
        StartWithLadder(0, new { Id = "bfly1", Progress = 30, Completed = 2, ClaimedRewards = new[] { 0, 1 } });
        GameSession.Tap(Item + "#2/claimButton");
        GameSession.Wait(1f);
        GameSession.Tap(Chest + "uiItem");
        // While a chest opens it can't be tapped.
        Assert.False(PlayerScreen.Tap(Chest + "uiItem"));
        // Seven seconds lets the opening finish and its three parts show.
        GameSession.Wait(7f);
        string screen = GameSession.Screen;
        // Parts join the collection only after the last chest, so the first completes no set.
        Assert.DoesNotContain(Chest + "setCompleteText", screen);
        for (int i = 0; i < 3; i++)
        {
            // Each of the three slots shows a starter body, legs or claw part; the test does not
            // fix which, so the sprite is matched by pattern.
            Assert.Matches(Regex.Escape(Chest + "chestCustomCreatureParts[" + i + "]/partSprite sprite=custom_") + "(body|legs|claw)_starter", screen);
        }
        // This tap brings up the second chest, closed, with the first chest's parts cleared.
        GameSession.Tap(Chest + "uiItem");
        GameSession.Wait(1f);
        Assert.Contains(Chest + "chest sprite=event_chest", GameSession.Screen);
        Assert.DoesNotContain(Chest + "chestCustomCreatureParts", GameSession.Screen);
        GameSession.Tap(Chest + "uiItem");
        GameSession.Wait(7f);
        // Groups[1].Value is empty when no set-complete text shows, which the check below expects
        // when no full set was made.
        string sets = Regex.Match(GameSession.Screen, Regex.Escape(Chest) + "setCompleteText \"(\\d+) new").Groups[1].Value;
        // After the last chest, a tap closes the pop-up and the milestone shows as claimed.
        GameSession.Tap(Chest + "uiItem");
        GameSession.Wait(1f);
        Assert.DoesNotContain(Chest, GameSession.Screen);
        Assert.Contains(Item + "#2/claimedObject", GameSession.Screen);

        var parts = GameSession.Saved("CustomCreature")["PartLevels"].ToObject<System.Collections.Generic.Dictionary<string, int>>();
        // Two chests of three parts each give six part levels in all.
        Assert.Equal(6, parts.Values.Sum());
        Assert.All(parts.Keys, key => Assert.EndsWith("_starter", key));
        int Level(string key) => parts.TryGetValue(key, out int level) ? level : 0;
        // A set needs one each of body, legs and claw, so the count of sets is their lowest level.
        // For example, body 3, legs 2, claw 1 gives 1 set; any missing part gives 0 and an empty
        // text.
        int newSets = new[] { Level("body_starter"), Level("legs_starter"), Level("claw_starter") }.Min();
        Assert.Equal(newSets > 0 ? newSets.ToString() : "", sets);
        Assert.Equal(new[] { 0, 1, 2 }, GameSession.Saved("Mission")["FairyEvent"]["ClaimedRewards"].ToObject<int[]>());
    }

    /// <summary>A bug on the field, picked up; its reward pop-up open.</summary>
    private static void PickUpBug()
    {
        // Spawns the bug directly; First throws if no bug line appears on the screen.
        EventBugManager.Instance.SpawnBug(EventBug.Types.NORMAL);
        string bug = GameSession.Screen.Split('\n').First(line => line.EndsWith("sprite=event_bug [tap]"));
        GameSession.Tap(bug.Substring(0, bug.IndexOf(" sprite=")));
        GameSession.Wait(1f);
    }

    [Fact]
    public void AnEventBugsRewardIsItsExpCollectedBesideTheCollectButtonOrFiveTimesAsMuchThroughAVideo()
    {
        GameSession.Start(GameSession.SavedGame(TutorialDone));
        PickUpBug();
        // Without a video, the reward is Exp x1.
        Assert.Contains(BugPopUp + "descLocalized \"You caught an event bug! Exp x1\"", GameSession.Screen);
        GameSession.Tap(BugPopUp + "collectButton");
        Assert.DoesNotContain(BugPopUp, GameSession.Screen);
        EventBugRewardPopup popUp = (EventBugRewardPopup)PopUpManager.Instance.GetPopUp(PopUpManager.PopUpType.EVENTBUG_REWARD);
        Vector3 effectStart = ObjectPoolManager.Instance.GetPool("JadeExplosionEffect").transform.Find("prefab(Clone)").position;
        // The jade explosion starts 225 units right of and 47 units below the collect button's
        // position.
        Assert.Equal(popUp.collectButton.transform.position + new Vector3(225, -47, 0), effectStart);
        // One bug collected without a video gives 10 exp.
        Assert.Equal(10, (int)GameSession.Saved("MonthlyLevel")["CurrentExp"]);

        // Restart keeps the save, so the 10 exp carries over.
        GameSession.Restart();
        PickUpBug();
        GameSession.Tap(BugPopUp + "watchAdButton");
        Assert.Contains(BugPopUp + "descLocalized \"You caught an event bug! Exp x5\"", GameSession.Screen);
        GameSession.Tap(BugPopUp + "collectAdRewardButton");
        Assert.Equal(5, Regex.Matches(GameSession.Screen, "sprite=jade_particle").Count);
        // 10 + 5 × 10 = 60 exp after the video reward.
        Assert.Equal(60, (int)GameSession.Saved("MonthlyLevel")["CurrentExp"]);
    }

    [Fact]
    public void ASecondVideoBeforeOneIsReadyLeavesTheBugsChoiceAndItsExpAsTheyWere()
    {
        GameSession.Start(GameSession.SavedGame(TutorialDone));
        PickUpBug();
        GameSession.Tap(BugPopUp + "watchAdButton");
        // The first video pays out 5 × 10 = 50 exp.
        GameSession.Tap(BugPopUp + "collectAdRewardButton");

        PickUpBug();
        // No second video is ready, so the ad fails with a message, and the pop-up keeps its Exp
        // x1 choice and its ad button.
        GameSession.Tap(BugPopUp + "watchAdButton");
        string screen = GameSession.Screen;
        Assert.Contains(Ui + "generalMessagePopUp/titleText \"Something went wrong\"", screen);
        Assert.Contains(BugPopUp + "watchAdButton sprite=button_watch_ad [tap]", screen);
        Assert.Contains(BugPopUp + "descLocalized \"You caught an event bug! Exp x1\"", screen);
        // The pop-up shown again has its collect button back.
        GameSession.Tap(BugPopUp + "collectButton");
        Assert.DoesNotContain(BugPopUp, GameSession.Screen);
        // 50 from the first bug plus 10 for this one, collected without a video.
        Assert.Equal(60, (int)GameSession.Saved("MonthlyLevel")["CurrentExp"]);
    }

    [Fact]
    public void TheEventSkinsNoticeSaysTheEventIsOnOrTheDateItStartsWhileASkinForSaleStillOpensItsOffer()
    {
        const string Skins = Ui + "specialCreatureDetailsPopUp/scrollableArea/SkinSelectionButton(Clone)";
        // First an event that is already running, then one whose start date lies far ahead.
        foreach (DateTime? start in new DateTime?[] { null, new DateTime(2099, 3, 4) })
        {
            ScheduleButterflyEvent(startDate: start);
            // Each pass starts a new game with the crab unlocked and only its default skin.
            GameSession.Start(GameSession.SavedGame(("SpecialCreature", new { EvmevanCrab = new { Unlocked = true, Skins = new[] { "DEFAULT" }, Selected = "DEFAULT" } })));
            GameSession.Tap(Ui + "openUpgradeMenuButton");
            GameSession.Tap(Ui + "upgradeMenu/uiPlayerCreatureList/specialCreatureItem/detailsButton");
            // The seventh skin button (#6) shows the event notice, not a buy offer.
            GameSession.Tap(Skins + "#6");
            string screen = GameSession.Screen;
            Assert.Equal(start == null, screen.Contains(Notice + "currentText \"The butterfly event is on now!"));
            // The start date is shown as month, day and year, separated by " . ".
            Assert.Equal(start != null, screen.Contains(Notice + "futureText/dateText \"3 . 4 . 2099\""));
            Assert.DoesNotContain("BUY_SKIN", screen);
        }

        // Closes the second pass's notice before trying a skin that is for sale.
        GameSession.Tap(Notice + "closeButton");
        GameSession.Tap(Skins + "#1");
        // Skin #1, Pearl, is for sale, so it opens BUY_SKIN.
        Assert.Contains("PopUpManager/BUY_SKIN/nameText \"Pearl\"", GameSession.Screen);
    }

    [Fact]
    public void TheButterflyUpgradeAsksThenPaysItsGemsForMoreFragmentsAndWithoutThemSaysSo()
    {
        // 60 gems is enough for one 50-gem upgrade but not two.
        StartWithLadder(60, new { Id = "bfly1", Progress = 0 });
        GameSession.Tap(Panel + "upgradeButton");
        Assert.Contains(Panel + "askObject/askText \"Upgrade your butterfly to Lv. 2 for 50 gems? Each butterfly will then give 2 fragments.\"", GameSession.Screen);
        GameSession.Tap(Panel + "askObject/yesButton");
        string screen = GameSession.Screen;
        Assert.Contains(Panel + "levelText \"Butterfly Lv. 2\"", screen);
        Assert.Contains(Panel + "upgradedObject/upgradedText \"Your butterfly is now Lv. 2: each one gives 2 fragments.\"", screen);
        // 60 − 50 = 10 gems left.
        Assert.Contains(Ui + "gemText \"10\"", screen);
        // FragmentDrop is the number of fragments each butterfly gives after the upgrade.
        Assert.Equal(2, FairyManager.Instance.FragmentDrop);

        GameSession.Tap(Panel + "upgradedObject/confirmButton");
        GameSession.Tap(Panel + "upgradeButton");
        GameSession.Tap(Panel + "askObject/yesButton");
        // Ten gems can't pay for the next upgrade, so the not-enough-gems pop-up opens and the
        // level stays at 2.
        Assert.Contains("PopUpManager/NOT_ENOUGH_GEM", GameSession.Screen);
        Assert.Contains(Panel + "levelText \"Butterfly Lv. 2\"", GameSession.Screen);
        // The saved UpFairyEvent progress counts only the one paid upgrade.
        Assert.Equal(1, (int)GameSession.Saved("Mission")["UpFairyEvent"]["Progress"]);
    }
}
