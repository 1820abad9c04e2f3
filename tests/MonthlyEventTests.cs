/*
 * Drives the monthly event through GameSession and checks its results on the rendered screen and
 * in the saved game. In the collection phase, jade is spent to reveal runes on a 100-square bingo
 * card, and a completed line gives a chest. In the war phase, the ancient scarab summons a king
 * mount. Schedule writes a temporary events file and points EVENTS_SCHEDULE at it, and Dispose
 * clears that variable after each test. Month builds the saved bingo card that most tests load
 * with GameSession.SavedGame, and OpenBingo, RevealRune and Bugs wrap the taps and screen parsing
 * that the tests repeat. GameSession.Screen is read as text lines of path, text or sprite, with a
 * [tap] mark on tappable objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class MonthlyEventTests : IDisposable
{
    /// <summary>
    /// Each nested prefix extends its parent, so a constant plus a child name gives the full object
    /// path as it appears in GameSession.Screen.
    /// </summary>
    private const string Hud = "GameManager/uiManager/";
    private const string Scarab = "PopUpManager/ANCIENT_SCARAB_POPUP/";
    private const string Jade = Scarab + "containerForAnim/";
    private const string Bingo = Scarab + "bingoContent/";
    private const string Cells = Bingo + "bingoBgContainer/";
    private const string MiniPopups = Bingo + "miniPopupController/popupContainer/";
    private const string Crab = "KingMountManager/kingMount/body/kingCrab/";
    /// <summary>
    /// Both tutorial flags are true; the bug test below shows that with FirstJade false no event
    /// bugs appear on their own.
    /// </summary>
    private static readonly (string, object) JadeTutorialDone = ("Tutorial", new { StartedGame = true, FirstJade = true });

    public void Dispose()
    {
        // Environment variables are process-wide, so without this the next test would still read
        // this test's schedule file.
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", null);
    }

    /// <summary>The events server runs that MONTHLY event from 5 days ago for 25 days, open from that distance, in its
    /// collection phase (MONTHLY_GENE, for 10 days) or else already at war.</summary>
    private static void Schedule(string month, bool collecting, int unlockProgress = 0)
    {
        // A GUID in "N" format is 32 hex digits with no hyphens, so each call writes its own file
        // under the temp folder.
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + "-schedule.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // Both entries are offset from one instant, so a remaining time a few seconds after start
        // rounds down, for example 5 days to "4 days 23 hours".
        DateTime now = DateTime.UtcNow;
        // With collecting false, MONTHLY_GENE ended a day ago while MONTHLY still runs for 20
        // days, which the tests treat as the war phase.
        File.WriteAllText(file, JsonConvert.SerializeObject(new object[]
        {
            new { id = month, eventCode = "MONTHLY", startDate = now.AddDays(-5), endDate = now.AddDays(20), unlockProgressRequirement = unlockProgress },
            new { id = month + "-gene", eventCode = "MONTHLY_GENE", startDate = now.AddDays(-5), endDate = now.AddDays(collecting ? 5 : -1) }
        }));
        // Set only after the file is written, so the game never sees a path to a missing file.
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", file);
    }

    /// <summary>A saved month-1 card: the memory rune, then the runes given, then Amethyst; revealed in square order (or the
    /// order given), the first ones already.</summary>
    private static (string, object) Month(int points, int revealed, int chests = 0, int[] dropOrder = null, params string[] runes)
    {
        // The list always holds 100 keys: "memory", then the given runes, then 99 minus their
        // count Amethyst runes. For example, ("row") gives memory at square 0, row at square 1 and
        // 98 Amethyst runes at squares 2 to 99.
        List<string> keys = runes.Prepend("memory").Concat(Enumerable.Repeat("amethyst", 99 - runes.Length)).ToList();
        // IndexDropSet is the reveal order, and ActivatedCount says how many of its first entries
        // are already revealed. With the default order, Month(1, 9) has squares 0 to 8 revealed
        // and one jade to reveal square 9.
        return ("MonthlySkill", new
        {
            EventCode = "month-1", SkillPoints = points, CollectedSkillPoints = points + revealed, ChestsAvailable = chests,
            CardSkillKeys = keys, IndexDropSet = dropOrder ?? Enumerable.Range(0, 100).ToArray(), ActivatedCount = revealed
        });
    }

    private static void OpenBingo()
    {
        // The waits let the pop-up and the bingo view finish opening before the next tap or screen
        // read.
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        GameSession.Tap(Jade + "enterBingoButton");
        GameSession.Wait(1f);
    }

    /// <summary>Taps the bingo button and, once the new rune shows, taps it away.</summary>
    private static void RevealRune()
    {
        GameSession.Tap(Bingo + "bingoButton");
        GameSession.Wait(4f);
        GameSession.Tap("EffectsManager/NewBingoItem/overlay");
        GameSession.Wait(5f);
    }

    /// <summary>The event bugs on the field, by path.</summary>
    private static string[] Bugs()
    {
        // Keeps only tappable lines showing the event bug sprite and returns the first
        // space-separated token, the object path, so each result can be passed straight to
        // GameSession.Tap.
        return GameSession.Screen.Split('\n').Where(line => line.EndsWith(" sprite=event_bug [tap]")).Select(line => line.Split(' ')[0]).ToArray();
    }

    [Fact]
    public void ThePopUpShowsItsPhaseWithTheJadeProgressAndTimeLeftAndBeforeItsUnlockSaysWhenItUnlocks()
    {
        // The unlock requirement of 300 is above a fresh game's progress, so the HUD button shows
        // the unlock message instead of opening the scarab pop-up.
        Schedule("month-1", true, 300);
        GameSession.Start();
        GameSession.Tap(Hud + "ancientScarabButton");
        Assert.Contains("PopUpManager/UNLOCKAT/messageText \"Unlocks after 300m\"", GameSession.Screen);
        Assert.DoesNotContain(Scarab, GameSession.Screen);

        // Progress 400 passes the 300 requirement; level 2 with 30 experience shows 30 of the 150
        // that this level needs.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 400 }), ("MonthlyLevel", new { EventCode = "month-1", Level = 2, CurrentExp = 30 })));
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        Assert.Contains(Jade + "phaseText \"Collection\"", GameSession.Screen);
        Assert.Contains(Jade + "jadeProgressBarUi/progressText \"30/150\"", GameSession.Screen);
        // At 45 of 150 the bar fills that share of its width between its left and right margins.
        MonoSingleton<MonthlyLevelManager>.Instance.AddExp(15);
        AncientJadeProgressBarUi bar = PlayerScreen.Find(Jade + "jadeProgressBarUi").GetComponent<AncientJadeProgressBarUi>();
        // Adding 15 to 30 gives 45/150 = 0.3, compared to 4 decimal places.
        Assert.Equal(bar.leftMarginClip + (1 - bar.leftMarginClip - bar.rightMarginClip) * 0.3f, bar.clippedSpriteBar.clipTopRight.x, 4);
        Assert.Contains(Jade + "timeleftText \"Collection ends in 4 days 23 hours\"", GameSession.Screen);
    }

    [Fact]
    public void AtWarAPlayerWhoGatheredNoJadeSeesTheEventSealed()
    {
        // With the gene event over and no saved jade level, the pop-up shows only the time until
        // MONTHLY ends, 20 days ahead.
        Schedule("month-1", false);
        GameSession.Start();
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        Assert.Contains(Jade + "timeleftText \"Sealed for 19 days 23 hours\"", GameSession.Screen);
        Assert.DoesNotContain(Jade + "phaseText", GameSession.Screen);
        Assert.DoesNotContain(Jade + "scarabTriggerButton", GameSession.Screen);
    }

    [Fact]
    public void SpendingAJadeRevealsTheNextRuneWhoseCompletedLineGivesAChestAndIsBoostedByItsRowRune()
    {
        Schedule("month-1", true);
        // One jade, nine squares revealed, and the row rune at square 1 of the first row.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(1, 9, 0, null, "row")));
        OpenBingo();
        Assert.DoesNotContain(Jade + "pointsText", GameSession.Screen);
        RevealRune();
        string screen = GameSession.Screen;
        // Square 9 is the tenth square of the first row, so revealing it completes squares 0 to 9.
        Assert.Contains(Cells + "BingoItem(Clone)#9/iconSprite sprite=rune_amethyst", screen);
        Assert.Contains(Bingo + "bingoCountText \"10/100\"", screen);
        Assert.Contains(Bingo + "lootbox/alertIcon/alertText \"1\"", screen);
        Assert.Contains(Cells + "BingoItem(Clone)#9/boostedGlow sprite=rune_boosted_glow", screen);
        Assert.Contains(Bingo + "vfxContainer/boostedGlowPrefab(Clone)/glowSprite sprite=rune_line_glow", screen);
        // The eight Amethyst runes of the row give 5% each, doubled by the row rune.
        GameSession.Tap(Bingo + "infoButton");
        Assert.Contains("+80% Krill damage", GameSession.Screen);

        // Without jade the button reveals nothing: its glow is gone and it only tells how to get more.
        Assert.DoesNotContain(Bingo + "bingoButton/bingoButtonGlowLoop", GameSession.Screen);
        GameSession.Tap(Bingo + "bingoButton");
        GameSession.Wait(3f);
        Assert.Contains(MiniPopups + "prefab(Clone)/titleText \"Runes\"", GameSession.Screen);
        Assert.Contains(Bingo + "bingoCountText \"10/100\"", GameSession.Screen);
        Assert.DoesNotContain("EffectsManager/NewBingoItem", GameSession.Screen);
    }

    [Fact]
    public void ASkippedRevealStillBreaksTheSealOverTheNewRune()
    {
        Schedule("month-1", true);
        // Same card as the reveal test, but without the row rune.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(1, 9)));
        OpenBingo();
        GameSession.Tap(Bingo + "bingoButton");
        GameSession.Wait(1f);
        // Skipping mid-animation must already hide the sealed item and leave its burst particles
        // running.
        GameSession.Tap("EffectsManager/NewBingoItem/skipButton");
        Assert.Equal(0f, PlayerScreen.Find("EffectsManager/NewBingoItem/sealedItem").GetComponent<tk2dBaseSprite>().color.a);
        Assert.True(PlayerScreen.Find("EffectsManager/NewBingoItem/burstEffect").GetComponent<ParticleSystem>().IsAlive(true));
        GameSession.Wait(1f);
        GameSession.Tap("EffectsManager/NewBingoItem/overlay");
        GameSession.Wait(5f);
        Assert.Contains(Bingo + "bingoCountText \"10/100\"", GameSession.Screen);
    }

    [Fact]
    public void ARuneThatCompletesTwoLinesGivesTwoChests()
    {
        Schedule("month-1", true);
        // The order reveals squares 1 to 9, then 10, 20 up to 90, then 0, then the 81 squares with
        // both digits non-zero, which is each of the 100 squares once. With 18 revealed, the next
        // reveal is square 0, which closes both the first row and the first column.
        int[] rowThenColumnThenCorner = Enumerable.Range(1, 9).Concat(Enumerable.Range(1, 9).Select(row => row * 10)).Append(0)
            .Concat(Enumerable.Range(1, 99).Where(i => i % 10 != 0 && i > 9)).ToArray();
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(1, 18, 0, rowThenColumnThenCorner)));
        OpenBingo();
        RevealRune();
        Assert.Contains(Bingo + "lootbox/alertIcon/alertText \"2\"", GameSession.Screen);
        Assert.Equal(2, (int)GameSession.Saved("MonthlySkill")["ChestsAvailable"]);
    }

    [Fact]
    public void ACardFullOfRunesLevelsTheFinalRune()
    {
        Schedule("month-1", true);
        // All 100 squares are revealed and two jade remain, so both reveals go to the final rune.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(2, 100)));
        OpenBingo();
        Assert.DoesNotContain(Bingo + "finalBingoItem/iconSprite", GameSession.Screen);
        RevealRune();
        RevealRune();
        Assert.Contains(Bingo + "finalBingoItem/iconSprite sprite=rune_ancient", GameSession.Screen);
        Assert.Contains(Bingo + "finalBingoItem/levelText \"Lv. 2\"", GameSession.Screen);
        Assert.Equal(2, (int)GameSession.Saved("MonthlySkill")["FinalSkillLevel"]);
    }

    [Fact]
    public void AnAvailableChestOpensAndGivesItsRewardAndWithoutOneTheChestOnlyTellsHowToEarnIt()
    {
        Schedule("month-1", true);
        // No jade, one revealed square and one chest waiting.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(0, 1, 1)));
        OpenBingo();
        GameSession.Tap(Bingo + "lootbox/button");
        GameSession.Wait(1.5f);
        // The reward is chosen by the game, so the test reads which sprite was shown and then
        // checks the matching HUD value.
        string reward = Regex.Match(GameSession.Screen, "BingoChestItem/iconSprite sprite=(\\S+)").Groups[1].Value;
        Assert.Matches("BingoChestItem/amountText \"x\\d+\"", GameSession.Screen);
        GameSession.Wait(3f);
        // Gems and DNA have fixed amounts and gold only needs a non-zero leading digit; any other
        // sprite falls back to checking that the HUD is present.
        string expected = reward == "reward_gem" ? "gemText \"20\"" : reward == "reward_dna" ? "relicsText \"10 DNA\"" : reward == "reward_gold" ? "goldText \"[1-9]" : "menuButton";
        Assert.Matches(Hud + expected, GameSession.Screen);
        Assert.DoesNotContain(Bingo + "lootbox/alertIcon", GameSession.Screen);

        // The gem line is captured so the tap without a chest can be shown to leave the HUD
        // unchanged.
        string hud = Regex.Match(GameSession.Screen, "gemText .*").Value;
        GameSession.Tap(Bingo + "lootbox/button");
        GameSession.Wait(3f);
        Assert.Contains(MiniPopups + "prefab(Clone)/descText \"Complete a line of runes to earn a chest.\"", GameSession.Screen);
        Assert.Contains(hud, GameSession.Screen);
        Assert.Equal(0, (int)GameSession.Saved("MonthlySkill")["ChestsAvailable"]);
    }

    [Fact]
    public void TappingARuneShowsItsMiniPopUpBesideItInsideTheScreenAndTappingElsewhereClosesIt()
    {
        Schedule("month-1", true);
        // A card with only square 0 revealed, so square 9 is still unrevealed.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(0, 1)));
        OpenBingo();
        GameSession.Tap(Cells + "BingoItem(Clone)#9");
        Assert.Contains(MiniPopups + "prefab(Clone)/titleText \"Amethyst Rune\"", GameSession.Screen);
        Assert.Contains(MiniPopups + "prefab(Clone)/inactiveLabel \"Not revealed yet\"", GameSession.Screen);
        // The rune sits in the top-right corner: its pop-up stands above it, moved left to stay inside the screen.
        Transform rune = PlayerScreen.Find(Cells + "BingoItem(Clone)#9").transform;
        tk2dSlicedSprite background = PlayerScreen.Find(MiniPopups + "prefab(Clone)/background").GetComponent<tk2dSlicedSprite>();
        Vector3 center = background.transform.position;
        Assert.True(center.y > rune.position.y);
        // The background's right edge, its center plus half its width, must stay at or below x
        // 540, and its left edge must reach left of the rune.
        Assert.True(center.x + background.dimensions.x / 2 <= 540 && center.x - background.dimensions.x / 2 < rune.position.x);

        // Tapping the dark overlay behind the pop-up closes it.
        GameSession.Tap(Bingo + "miniPopupController/blackOverlayUiItem");
        Assert.DoesNotContain(MiniPopups, GameSession.Screen);

        // The memory rune's pop-up tells its jade level.
        GameSession.Tap(Cells + "BingoItem(Clone)");
        Assert.Contains("/levelText \"Lv. 1\"", GameSession.Screen);
        Assert.Contains("/statTexts[0] \"+2% damage for all creatures\"", GameSession.Screen);
    }

    [Fact]
    public void TheBuyScarabButtonBuysABurstOfEventBugsWhoseExpFillsTheJadeLevel()
    {
        Schedule("month-1", true);
        // 80 gems, and 95 of the 100 experience for level 1.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, ("Player", new { Gems = 80 }), Month(0, 1), ("MonthlyLevel", new { EventCode = "month-1", Level = 1, CurrentExp = 95 })));
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        GameSession.Tap(Jade + "buyScarabButton");
        Assert.Contains("PopUpManager/EVENTBUG_BURSTSPAWN/descText \"Awaken a swarm of 20 jade bugs\"", GameSession.Screen);
        GameSession.Tap("PopUpManager/EVENTBUG_BURSTSPAWN/buyButton");
        GameSession.Wait(2f);
        // The burst took 50 of the 80 gems.
        Assert.Contains(Hud + "gemText \"30\"", GameSession.Screen);
        Assert.DoesNotContain(Scarab, GameSession.Screen);
        // Of the 20 bugs bought, only a few are on screen at once.
        Assert.InRange(Bugs().Length, 3, 5);
        // Bugs() reads the screen again, so the second tap hits a bug still present after the
        // first is gone.
        GameSession.Tap(Bugs()[0]);
        GameSession.Tap(Bugs()[0]);
        GameSession.Wait(2f);
        // 95 + 20 experience fill level 1 (100) and bring a jade.
        Assert.Contains(Hud + "ancientScarabButton/alertIcon/alertText \"1\"", GameSession.Screen);
        var level = GameSession.Saved("MonthlyLevel");
        // 95 + 20 = 115 passes level 1's 100 and leaves 15, so two bugs gave 10 each.
        Assert.Equal((2, 15), ((int)level["Level"], (int)level["CurrentExp"]));
    }

    [Fact]
    public void WithoutEnoughGemsTheBurstOpensTheGemPacksAndNoBugComes()
    {
        Schedule("month-1", true);
        // 30 gems is below the 50 the burst costs in the previous test.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, ("Player", new { Gems = 30 }), Month(0, 1)));
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        GameSession.Tap(Jade + "buyScarabButton");
        GameSession.Tap("PopUpManager/EVENTBUG_BURSTSPAWN/buyButton");
        GameSession.Wait(2f);
        Assert.Contains("PopUpManager/NOT_ENOUGH_GEM/items[0]/buyButton [tap]", GameSession.Screen);
        Assert.Contains(Hud + "gemText \"30\"", GameSession.Screen);
        Assert.Empty(Bugs());
    }

    [Fact]
    public void BugsComeOnTheirOwnOnlyInTheCollectionAfterTheJadeTutorialAndFlyOffUntapped()
    {
        // Neither collecting without the jade tutorial nor the war phase with it may bring a bug
        // within a minute.
        foreach ((bool collecting, bool tutorialDone) in new[] { (true, false), (false, true) })
        {
            Schedule("month-1", collecting);
            GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true, FirstJade = tutorialDone })));
            GameSession.Wait(61f);
            Assert.Empty(Bugs());
        }
        Schedule("month-1", true);
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone));
        GameSession.Wait(61f);
        // With both conditions met, exactly one bug comes in 61 seconds.
        Assert.Single(Bugs());
        // Left untapped for 20 more seconds, the bug leaves.
        GameSession.Wait(20f);
        Assert.Empty(Bugs());
    }

    [Fact]
    public void TheSummonedKingMountCarriesTheCustomCrabWorkingItsClawsAndTheNextMonthSealsItAway()
    {
        // War phase, with a custom creature whose claws are the reef parts.
        Schedule("month-1", false);
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(0, 1),
            ("CustomCreature", new { IsUnlocked = true, Parts = new[] { "body_starter", "legs_starter", "lclaw_reef", "rclaw_reef" } })));
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        Assert.Contains(Jade + "instructionText \"Tap to awaken the Ancient Scarab\"", GameSession.Screen);
        GameSession.Tap(Jade + "scarabTriggerButton");
        GameSession.Wait(5f);
        Assert.Contains(Crab + "bodySprite sprite=custom_body_starter", GameSession.Screen);
        Assert.Contains(Jade + "phaseText \"War\"", GameSession.Screen);
        Assert.DoesNotContain(Jade + "instructionText", GameSession.Screen);
        HashSet<string> claw = new HashSet<string>();
        // Samples the left claw sprite every 0.1 s for 2 s, so both the open and the pinch frames
        // must appear in that time.
        for (int i = 0; i < 20; i++)
        {
            claw.Add(Regex.Match(GameSession.Screen, "leftClawAnimator sprite=(\\S+)").Groups[1].Value);
            GameSession.Wait(0.1f);
        }
        Assert.Superset(new HashSet<string> { "custom_lclaw_reef_open", "custom_lclaw_reef_pinch" }, claw);
        Assert.True((bool)GameSession.Saved("KingMount")["HasKingMount"]);

        // The next month's file has a new id in collection; Restart keeps the saved game, so the
        // old month's mount must be sealed away on load.
        Schedule("month-2", true);
        GameSession.Restart();
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(1f);
        Assert.Contains(Jade + "instructionText \"The Ancient Scarab is sealed away\"", GameSession.Screen);
        Assert.Contains("KingMountManager/kingMount/body/bodySprite sprite=king_mount_body", GameSession.Screen);
        // Once the month change plays its sequence, a new-rune overlay appears; after it is
        // dismissed the mount is gone.
        GameSession.Wait(7f);
        GameSession.Tap("EffectsManager/NewBingoItem/overlay");
        GameSession.Wait(3f);
        Assert.DoesNotContain("KingMountManager/kingMount", GameSession.Screen);
        Assert.Contains(Jade + "phaseText \"Collection\"", GameSession.Screen);
        Assert.False((bool)GameSession.Saved("KingMount")["HasKingMount"]);
        var month = GameSession.Saved("MonthlySkill");
        // The saved card now belongs to month-2, with one square revealed.
        Assert.Equal(("month-2", 1), ((string)month["EventCode"], (int)month["ActivatedCount"]));
    }

    [Fact]
    public void TheMonthsJadeRunesChestsLevelAndBugExpSurviveAQuitAndStart()
    {
        Schedule("month-1", true);
        // Two jade, nine squares revealed, and jade level 3 with no experience.
        GameSession.Start(GameSession.SavedGame(JadeTutorialDone, Month(2, 9), ("MonthlyLevel", new { EventCode = "month-1", Level = 3, CurrentExp = 0 })));
        // Waiting 61 seconds brings one bug, and tapping it adds 10 experience.
        GameSession.Wait(61f);
        GameSession.Tap(Bugs()[0]);
        OpenBingo();
        // Revealing square 9 spends one of the two jade and completes the first row, leaving one
        // jade and one chest to survive the restart.
        RevealRune();
        GameSession.Restart();
        OpenBingo();
        string screen = GameSession.Screen;
        Assert.Contains(Cells + "BingoItem(Clone)#9/iconSprite sprite=rune_amethyst", screen);
        Assert.Contains(Bingo + "bingoButton/alertIcon/alertText \"1\"", screen);
        Assert.Contains(Bingo + "lootbox/alertIcon/alertText \"1\"", screen);
        GameSession.Tap(Bingo + "backButton");
        GameSession.Wait(1f);
        // 10 experience of the 200 that level 3 needs, from the single bug.
        Assert.Contains(Jade + "jadeProgressBarUi/progressText \"10/200\"", GameSession.Screen);
        GameSession.Tap(Jade + "enterBingoButton");
        GameSession.Wait(1f);
        GameSession.Tap(Cells + "BingoItem(Clone)");
        Assert.Contains("/levelText \"Lv. 3\"", GameSession.Screen);
    }
}
