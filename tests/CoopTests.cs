/*
 * End-to-end tests cover co-op from its unlock through the main pop-up's rank and exp, the
 * war-reward claim, and reptile battles with free and paid entry. They also cover time-outs,
 * helper thanks, the special boss, the tier rank-up and the collection tab. UseServer points
 * COOP_SERVER at a fresh state file, and Unlocked builds a save with co-op open and the starter
 * creature; CoopPopUpTests uses both. EnterWithFreeEntry calls OpenReptilePopUp, TouchBug acts in
 * the battle it starts, and ReturnFromBattle leaves that battle's result panel. Dispose clears
 * COOP_SERVER after each test so no server state carries over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class CoopTests : IDisposable
{
    private const string Hud = "GameManager/uiManager/";
    private const string Main = "PopUpManager/COOP_MAIN/";
    private const string Reptile = "PopUpManager/COOP_REPTILE/";
    private const string Battle = "CoopGameManager/coopScene/";
    private const string Result = Battle + "resultPanel/";
    /// <summary>
    /// Body, legs and two claws, both claw_starter; the thanks in the first test send the same
    /// array as Bob's creature.
    /// </summary>
    private static readonly string[] StarterParts = { "body_starter", "legs_starter", "claw_starter", "claw_starter" };

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("COOP_SERVER", null);
    }

    /// <summary>Points the co-op server at a new state file, holding this state if one is given.</summary>
    internal static void UseServer(object state = null)
    {
        // Each call gets its own GUID-named file under the temp folder, so tests share server
        // state only when one test starts several games after a single call.
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // With no state nothing is written and the server only gets a path, so both games in the
        // shared-server test start with no file there.
        if (state != null)
        {
            File.WriteAllText(file, JsonConvert.SerializeObject(state));
        }
        Environment.SetEnvironmentVariable("COOP_SERVER", file);
    }

    /// <summary>A game past co-op's progress, its creature unlocked, with this co-op data.</summary>
    internal static string Unlocked(object coop, object player = null)
    {
        // Progress 61 is the lowest value the lock test shows opening co-op, so callers that pass
        // their own player object set Progress 61 themselves.
        return GameSession.SavedGame(("Tutorial", new { StartedGame = true, CoopUnlock = true }), ("Player", player ?? new { Progress = 61 }),
            ("CustomCreature", new { IsUnlocked = true, Parts = StarterParts }), ("Coop", coop));
    }

    /// <summary>From the HUD to the reptile pop-up, whose first level unlocks meanwhile.</summary>
    private static void OpenReptilePopUp()
    {
        GameSession.Tap(Hud + "coopButton");
        GameSession.Tap(Main + "fightButton");
        GameSession.Wait(3f);
    }

    private static void EnterWithFreeEntry()
    {
        OpenReptilePopUp();
        // Only the cooldown-ready panel has this free fight button; a save whose NextFreeEntryTime
        // is still ahead shows cooldownNotReadyPanel instead, as the paid-entry test shows.
        GameSession.Tap(Reptile + "cooldownReadyPanel/fightButton");
        // One second lets the battle load before callers read monsterHealthText.
        GameSession.Wait(1f);
    }

    private static void TouchBug(int times)
    {
        for (int i = 0; i < times; i++)
        {
            // Every touch hits the same screen point, and tests count touches: 50 win a battle at
            // the default rank, while 3 are enough at rank 20.
            GameSession.Touch(240, 660);
        }
    }

    private static void ReturnFromBattle()
    {
        GameSession.Tap(Result + "returnButton");
        // The 1.5-second wait brings the reptile pop-up back before its cooldown and counters are
        // read.
        GameSession.Wait(1.5f);
    }

    [Fact]
    public void TheSideButtonOpensTheCoopPopUpWhereThanksAddExpAndAnEndedWarIsClaimedOnceAsRanksAndChests()
    {
        // Yesterday's contribution of 250 leaves an unclaimed ended war, and Bob's thanks carry 20
        // exp for alice.
        UseServer(new
        {
            contributions = new[] { new { playerId = "alice", date = DateTime.UtcNow.Date.AddDays(-1), amount = 250, reptiles = 3 } },
            thanks = new[] { new { toPlayerId = "alice", fromName = "Bob", fromRank = 4, fromCreatureParts = StarterParts, exp = 20 } }
        });
        GameSession.Start(Unlocked(new { PlayerId = "alice" }));
        GameSession.Tap(Hud + "coopButton");
        GameSession.Wait(5f);
        string screen = GameSession.Screen;
        // Before the claim the player is rank 1 with the thanks' 20 of 100 exp and a contribution
        // of 250, and no time-left panel shows while the ended war waits.
        Assert.Contains(Main + "playerRankText \"Rank 1\"", screen);
        Assert.Contains(Main + "playerExpText \"20/100 exp\"", screen);
        Assert.Contains(Main + "playerCustomCreatureUI/bodySprite sprite=custom_body_starter", screen);
        Assert.Contains(Main + "playerCustomCreatureDamageText \"10 damage\"", screen);
        Assert.Contains(Main + "playerContributionText \"250\"", screen);
        Assert.DoesNotContain(Main + "timeLeftPanel", screen);

        GameSession.Tap(Main + "claimWarRewardButton");
        GameSession.Wait(12f);
        screen = GameSession.Screen;
        // The claim lifts rank 1 to 3, leaves 50 of that rank's 144 exp, grants two chests, and
        // shows the time-left panel of a running war.
        Assert.Contains(Main + "playerRankText \"Rank 3\"", screen);
        Assert.Contains(Main + "playerExpText \"50/144 exp\"", screen);
        Assert.Contains(Main + "chestButton/chestAlertObject/chestAlertText \"2\"", screen);
        Assert.Contains(Main + "timeLeftPanel/timeLeftText", screen);
        Assert.DoesNotContain("claimWarRewardButton", screen);

        // Restart reloads the save, so the claim must be stored and must not be offered again.
        GameSession.Restart();
        GameSession.Tap(Hud + "coopButton");
        GameSession.Wait(5f);
        Assert.DoesNotContain("claimWarRewardButton", GameSession.Screen);
        JToken saved = GameSession.Saved("Coop");
        Assert.Equal(3, (int)saved["Rank"]);
        Assert.Equal(2, (int)saved["Chests"]);
    }

    [Fact]
    public void CoopStaysLockedUpToItsProgressAndOpensPastItOrAfterAnEcdysis()
    {
        // Progress 60 stays locked and 61 opens; progress 1 still opens once PrestigeCount is 1.
        foreach ((int progress, int prestiges, bool isOpen) in new[] { (60, 0, false), (61, 0, true), (1, 1, true) })
        {
            GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true, CoopUnlock = true }), ("Player", new { Progress = progress, PrestigeCount = prestiges })));
            GameSession.Wait(1.1f);
            // Splitting the screen into lines makes Assert.Contains need a whole equal line, so
            // coop_button cannot match the coop_button_locked line by prefix.
            Assert.Contains(Hud + "coopButton/toggleSprite/sprite sprite=" + (isOpen ? "coop_button" : "coop_button_locked"), GameSession.Screen.Split(Environment.NewLine));
            GameSession.Tap(Hud + "coopButton");
            // The lock text shows exactly when co-op is closed.
            Assert.Equal(!isOpen, GameSession.Screen.Contains(Main + "lockedObject/lockedText \"Unlocks after 60m\""));
        }
    }

    [Fact]
    public void TheFreeEntryStartsABattleTheBugsWinThenItReturnsWithTheCooldownAndTheKillCounted()
    {
        GameSession.Start(Unlocked(new { PlayerId = "alice" }));
        EnterWithFreeEntry();
        string screen = GameSession.Screen;
        // The battle opens with the reptile at its full 500 health and no co-op pop-up left on
        // screen.
        Assert.Contains(Battle + "monsterHealthText \"500/500\"", screen);
        Assert.Contains(Battle + "lightningBugs[0]/glowObject sprite=lightning_bug_glow", screen);
        Assert.DoesNotContain("PopUpManager/COOP_", screen);

        TouchBug(50);
        Assert.Contains(Result + "resultText \"Victory! +20 war points\"", GameSession.Screen);
        ReturnFromBattle();
        screen = GameSession.Screen;
        Assert.DoesNotContain(Battle, screen);
        // Only the prefix is matched, so any remaining time from 3:59:50 to 3:59:59 passes, just
        // under four hours.
        Assert.Contains(Reptile + "cooldownNotReadyPanel/cooldownTimeText \"3:59:5", screen);
        Assert.Contains(Reptile + "reptileCountIndicator[0]/sprite sprite=reptile_count_on", screen);
        // One kill of five lights the first indicator slot, and four remain before the special
        // boss.
        Assert.Contains(Reptile + "specialReptileDescription \"Defeat 4 more reptiles to face the special boss\"", screen);
        // The battle's 20 war points become the player's whole contribution.
        Assert.Contains(Main + "playerContributionText \"20\"", screen);
        Assert.Equal(1, (int)GameSession.Saved("Coop")["NormalReptileKillCount"]);
    }

    [Fact]
    public void ABattleWhoseTimeRunsOutCountsNoKillAndAddsNothingToTheWar()
    {
        GameSession.Start(Unlocked(new { PlayerId = "alice" }));
        EnterWithFreeEntry();
        // 30 seconds without touches run the battle out of time.
        GameSession.Wait(30f);
        Assert.Contains(Result + "resultText \"Time is up! The reptile got away.\"", GameSession.Screen);
        TouchBug(5);
        // Touches after the time-out leave health at 500, so no late kill can count.
        Assert.Contains(Battle + "monsterHealthText \"500/500\"", GameSession.Screen);
        ReturnFromBattle();
        Assert.Contains(Main + "playerContributionText \"0\"", GameSession.Screen);
        Assert.Equal(0, (int)GameSession.Saved("Coop")["NormalReptileKillCount"]);
    }

    [Fact]
    public void APaidEntryTakesItsGemsOnlyOnceTheBattleIsEnteredAndRefusesTooFewGemsAndALockedLevel()
    {
        // NextFreeEntryTime an hour ahead keeps the free entry on cooldown, so only the paid
        // fight-now path is open.
        object onCooldown = new { PlayerId = "alice", NextFreeEntryTime = DateTime.UtcNow.AddHours(1) };
        GameSession.Start(Unlocked(onCooldown, new { Progress = 61, Gems = 50 }));
        OpenReptilePopUp();
        GameSession.Tap(Reptile + "cooldownNotReadyPanel/fightNowButton");
        GameSession.Tap(Reptile + "cooldownNotReadyPanel/confirmFightNowButton");
        // With 50 gems the confirm opens the not-enough-gems pop-up and no battle starts.
        Assert.Contains("PopUpManager/NOT_ENOUGH_GEM/items[0]/quantityText", GameSession.Screen);
        Assert.DoesNotContain(Battle, GameSession.Screen);

        GameSession.Start(Unlocked(onCooldown, new { Progress = 61, Gems = 150 }));
        OpenReptilePopUp();
        // Level selector 2 is a level still locked for this save; confirming it shows an error and
        // the gems stay at 150.
        GameSession.Tap(Reptile + "coopLevelSelector[2]");
        GameSession.Tap(Reptile + "cooldownNotReadyPanel/fightNowButton");
        GameSession.Tap(Reptile + "cooldownNotReadyPanel/confirmFightNowButton");
        string screen = GameSession.Screen;
        Assert.Contains("PopUpManager/ERROR/messageText", screen);
        Assert.Contains(Hud + "gemText \"150\"", screen);

        // Back on level 0 the fight-now panel is still open, so only the confirm is tapped; 150
        // gems fall to 50, an entry price of 100 taken once the battle starts.
        GameSession.Tap(Reptile + "coopLevelSelector[0]");
        GameSession.Tap(Reptile + "cooldownNotReadyPanel/confirmFightNowButton");
        GameSession.Wait(1f);
        screen = GameSession.Screen;
        Assert.Contains(Battle + "monsterHealthText \"500/500\"", screen);
        Assert.Contains(Hud + "gemText \"50\"", screen);
    }

    [Fact]
    public void AGameSharingTheServerHelpsTheNextOnesBattleAndItsThanksReachItOnce()
    {
        // Both games share this one server file, and alice's save string is kept so she can start
        // again later from her original save.
        UseServer();
        string alice = Unlocked(new { PlayerId = "alice", Rank = 3 }, new { Progress = 61, Name = "Alice" });
        GameSession.Start(alice);
        // Alice enters a battle first; bob's battle later lists her as its helper.
        EnterWithFreeEntry();

        GameSession.Start(Unlocked(new { PlayerId = "bob" }, new { Progress = 61, Name = "Bob" }));
        EnterWithFreeEntry();
        // Alice's creature wins it alone, striking each second.
        GameSession.Wait(30f);
        string item = Result + "helperListItems[0]/";
        string screen = GameSession.Screen;
        Assert.Contains(Result + "resultText \"Victory! +20 war points\"", screen);
        Assert.Contains(item + "nameText \"Alice\"", screen);
        Assert.Contains(item + "rankText \"Rank 3\"", screen);
        // The second tap must not send a second thanks, and the button reads Thanked after the
        // first.
        GameSession.Tap(item + "thankButton");
        GameSession.Tap(item + "thankButton");
        Assert.Contains(item + "thankButton/thankButtonText \"Thanked\"", GameSession.Screen);

        GameSession.Start(alice);
        GameSession.Tap(Hud + "coopButton");
        GameSession.Wait(5f);
        // The single thanks adds 20 exp at alice's rank 3, whose cap is 144 as in the claim test;
        // a doubled thanks would show 40.
        Assert.Contains(Main + "playerExpText \"20/144 exp\"", GameSession.Screen);
        // After Restart the exp is still 20, so the thanks is applied once and not again on load.
        GameSession.Restart();
        GameSession.Tap(Hud + "coopButton");
        GameSession.Wait(5f);
        Assert.Contains(Main + "playerExpText \"20/144 exp\"", GameSession.Screen);
    }

    [Fact]
    public void TheFifthReptileKillBringsTheSpecialBoss()
    {
        // Four kills are already stored, so this battle's kill is the fifth; three touches win at
        // rank 20.
        GameSession.Start(Unlocked(new { PlayerId = "alice", Rank = 20, NormalReptileKillCount = 4 }));
        EnterWithFreeEntry();
        TouchBug(3);
        ReturnFromBattle();
        string screen = GameSession.Screen;
        Assert.Contains(Reptile + "specialReptileDescription \"The special boss is here!\"", screen);
        // Level 0 now shows the special boss's 2K health in place of a normal reptile.
        Assert.Contains(Reptile + "coopLevelSelector[0]/monsterHealthText \"2K HP\"", screen);
        Assert.Contains(Reptile + "bossMonsterButtonToggleSprite/sprite sprite=boss_button_on", screen);
    }

    [Fact]
    public void TheThirdKillOfTheSpecialBossRanksTheTierUpWithItsEffect()
    {
        // Two special-boss kills are stored, so this victory is the third.
        GameSession.Start(Unlocked(new { PlayerId = "alice", Rank = 20, NormalReptileKillCount = 5, SpecialBossKillCount = 2 }));
        EnterWithFreeEntry();
        Assert.Contains(Battle + "monsterHealthText \"2K/2K\"", GameSession.Screen);
        TouchBug(12);
        Assert.Contains(Result + "resultText \"Victory! +100 war points\"", GameSession.Screen);
        ReturnFromBattle();
        string screen = GameSession.Screen;
        Assert.Contains("EffectsManager/TierRankUp sprite=tier_rankup", screen);
        // Right after returning, the effect plays and the tier still reads 1.
        Assert.Contains(Reptile + "tierText \"Tier 1\"", screen);

        // After 4 seconds tier 2 applies: the skip time reads 30m, level 0's health drops to 1.5K,
        // and both kill counters reset to 0 in the save.
        GameSession.Wait(4f);
        screen = GameSession.Screen;
        Assert.Contains(Reptile + "tierText \"Tier 2\"", screen);
        Assert.Contains(Reptile + "skipText \"30m\"", screen);
        Assert.Contains(Reptile + "coopLevelSelector[0]/monsterHealthText \"1.5K HP\"", screen);
        JToken saved = GameSession.Saved("Coop");
        Assert.Equal(2, (int)saved["Tier"]);
        Assert.Equal(0, (int)saved["NormalReptileKillCount"]);
        Assert.Equal(0, (int)saved["SpecialBossKillCount"]);
    }

    [Fact]
    public void TheCollectionTabShowsEachSetsPartsWholeSetsRarityAndBonusAndItsAlertGoesOnceSeen()
    {
        // Starter holds 3 bodies, 2 legs and 2 claws; reef has a body and a left claw, abyss only
        // a body; set_reef is flagged new.
        Dictionary<string, int> parts = new Dictionary<string, int> { ["body_starter"] = 3, ["legs_starter"] = 2, ["claw_starter"] = 2, ["body_reef"] = 1, ["lclaw_reef"] = 1, ["body_abyss"] = 1 };
        GameSession.Start(GameSession.SavedGame(("CustomCreature", new { PartLevels = parts, Sets = new { set_reef = new { shortKey = "set_reef", isNew = true } } })));
        // A new set raises the alert on the co-op button before any tap.
        Assert.Contains(Hud + "coopButton/newCreaturePartAlertIcon sprite=alert_icon", GameSession.Screen);
        GameSession.Tap(Hud + "collectionTabButton");
        string tab = Hud + "collectionTab/";
        string cell = tab + "customCreaturePartsUiContainer/CollectionItem(Clone)";
        string screen = GameSession.Screen;
        Assert.Contains(cell + "/titleText \"Starter\"", screen);
        Assert.Contains(cell + "/coreAmountText \"3\"", screen);
        // The starter set count reads x2 from these counts, while reef's two single parts give x0.
        Assert.Contains(cell + "/setAmountText \"x2\"", screen);
        Assert.Contains(cell + "#1/titleText \"Reef Guard\"", screen);
        Assert.Contains(cell + "#1/rarityIconSprite sprite=rarity_rare", screen);
        Assert.Contains(cell + "#1/leftAmountText \"1\"", screen);
        Assert.Contains(cell + "#1/setAmountText \"x0\"", screen);
        Assert.Contains(cell + "#1/itemAlertIcon sprite=alert_icon", screen);
        Assert.Contains(cell + "#2/rarityIconSprite sprite=rarity_legendary", screen);
        // Legendary titles carry the color (1, 0.7, 0.1, 1), read from the text mesh component.
        Assert.Equal(new UnityEngine.Color(1f, 0.7f, 0.1f, 1f), UnityEngine.PlayerScreen.Find(cell + "#2/titleText").GetComponent<tk2dTextMesh>().color);
        Assert.Contains(tab + "titleText \"Swarm damage +10%\"", screen);
        Assert.Contains(tab + "rareBonusDescText \"Each rare set: swarm damage +10%\"", screen);

        // Tapping the tab button again closes the tab; having seen the new set clears both alerts
        // and saves isNew as false.
        GameSession.Tap(Hud + "collectionTabButton");
        screen = GameSession.Screen;
        Assert.DoesNotContain("newCreaturePartAlertIcon", screen);
        Assert.DoesNotContain(Hud + "collectionTabButton/alertIcon", screen);
        Assert.False((bool)GameSession.Saved("CustomCreature")["Sets"]["set_reef"]["isNew"]);
    }

    [Fact]
    public void TheCreatureUnlockedByTheTutorialBringsTheStarterSetNewAndItsBonusToTheCrabs()
    {
        // The tutorial has started but co-op is not unlocked in it, there is no CustomCreature
        // data, and the crab is at level 20.
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true }), ("Player", new { Progress = 61 }), ("PlayerCreature", new[] { "{\"Lvl\":20}" })));
        Assert.DoesNotContain(Hud + "collectionTabButton/alertIcon", GameSession.Screen);
        GameSession.Tap(Hud + "coopButton");
        // Tapping co-op and waiting 1.5 seconds unlocks the creature, after which the collection
        // tab gains its alert.
        GameSession.Wait(1.5f);
        Assert.Contains(Hud + "collectionTabButton/alertIcon sprite=alert_icon", GameSession.Screen);
        GameSession.Tap(Hud + "openUpgradeMenuButton");
        // The level-20 crab shows 21 damage once the starter set arrives.
        Assert.Contains(Hud + "upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/damageText \"21 damage\"", GameSession.Screen);
        JToken saved = GameSession.Saved("CustomCreature");
        // The two starter claws save as claw_starter level 2, and set_starter starts out new.
        Assert.Equal(2, (int)saved["PartLevels"]["claw_starter"]);
        Assert.True((bool)saved["Sets"]["set_starter"]["isNew"]);
    }
}
