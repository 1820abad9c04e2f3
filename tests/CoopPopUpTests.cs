/*
 * End-to-end tests drive the co-op pop-ups reached from the main co-op screen: opening the chests
 * of a war claim into the collection, opening an event chest while the event runs and after it
 * ends, listing allies who sent thanks, and choosing a part in the creature details. Each test
 * seeds state first, through CoopTests.UseServer and CoopTests.Unlocked or through
 * ScheduleCoopEvent. It then starts a GameSession, taps object paths, and checks the screen dump
 * and the saved JSON. Dispose clears both environment variables those helpers set, so one test's
 * server or schedule never reaches the next.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class CoopPopUpTests : IDisposable
{
    /// <summary>
    /// Screen lines begin with a full object path followed by a quoted text or a sprite= value, so
    /// assertions join these prefixes with a child path.
    /// </summary>
    private const string Hud = "GameManager/uiManager/";
    private const string Main = "PopUpManager/COOP_MAIN/";
    private const string Details = "PopUpManager/CUSTOM_CREATURE_DETAILS/";

    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so this runs after
    /// every test whether or not the test set either variable.
    /// </summary>
    public void Dispose()
    {
        Environment.SetEnvironmentVariable("COOP_SERVER", null);
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", null);
    }

    /// <summary>The co-op event runs until that many hours from now.</summary>
    private static void ScheduleCoopEvent(double hoursLeft)
    {
        // A fresh GUID name in the N format gives each call its own file, so tests never overwrite
        // one another's schedule.
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + "-schedule.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The event began three days ago and ends hoursLeft from now; a negative value such as -1
        // puts the end an hour in the past, which is how the second half of the event-chest test
        // sees the event as over.
        File.WriteAllText(file, JsonConvert.SerializeObject(new[] { new { id = "easter1", eventCode = "EASTER2018_COOP",
            startDate = DateTime.UtcNow.AddDays(-3), endDate = DateTime.UtcNow.AddHours(hoursLeft), unlockProgressRequirement = 0 } }));
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", file);
    }

    /// <summary>Taps the chest open, waits for its parts, and taps them away.</summary>
    private static void OpenChest(string chest)
    {
        GameSession.Tap(chest + "uiItem");
        // The 7-second wait lets the opened chest show its parts before the second tap dismisses
        // them.
        GameSession.Wait(7f);
        GameSession.Tap(chest + "uiItem");
    }

    [Fact]
    public void TheChestButtonOpensTheTwoChestsOfAWarClaimInTurnIntoTheCollection()
    {
        // One contribution dated yesterday leaves an ended war to claim; CoopTests shows that
        // claim granting two chests.
        CoopTests.UseServer(new { contributions = new[] { new { playerId = "alice", date = DateTime.UtcNow.Date.AddDays(-1), amount = 250, reptiles = 3 } } });
        GameSession.Start(CoopTests.Unlocked(new { PlayerId = "alice" }));
        GameSession.Tap(Hud + "coopButton");
        GameSession.Wait(5f);
        GameSession.Tap(Main + "claimWarRewardButton");
        GameSession.Wait(12f);
        GameSession.Tap(Main + "chestButton");
        OpenChest("PopUpManager/COOP_CHEST/");
        // After the first of the two chests, the alert counts one left.
        Assert.Contains(Main + "chestButton/chestAlertObject/chestAlertText \"1\"", GameSession.Screen);
        OpenChest("PopUpManager/COOP_CHEST/");
        string screen = GameSession.Screen;
        // Opening the second chest closes the chest pop-up and removes the alert object entirely,
        // rather than showing zero.
        Assert.DoesNotContain("COOP_CHEST", screen);
        Assert.DoesNotContain("chestAlertObject", screen);

        GameSession.Tap(Main + "closeButton");
        GameSession.Tap(Hud + "collectionTabButton");
        string cell = Hud + "collectionTab/customCreaturePartsUiContainer/CollectionItem(Clone)/";
        // int.Parse reads each amount text in the first collection cell; the three add up to 6,
        // the same total the saved PartLevels hold below.
        int shown = new[] { "coreAmountText", "legsAmountText", "leftAmountText" }.Sum(text => int.Parse(UnityEngine.PlayerScreen.Find(cell + text).GetComponent<tk2dTextMesh>().text));
        Assert.Equal(6, shown);
        Assert.Equal(0, (int)GameSession.Saved("Coop")["Chests"]);
        Assert.Equal(6, ((JObject)GameSession.Saved("CustomCreature")["PartLevels"]).Properties().Sum(part => (int)part.Value));
    }

    [Fact]
    public void TheEventChestButtonOpensLegendaryChestsWhileTheEventRunsAndThenSaysItIsOver()
    {
        ScheduleCoopEvent(48);
        GameSession.Start(CoopTests.Unlocked(new { PlayerId = "alice", EventChests = 1 }));
        GameSession.Tap(Hud + "coopButton");
        GameSession.Tap(Main + "eventChestButton");
        GameSession.Tap("PopUpManager/COOP_EVENTCHEST/uiItem");
        GameSession.Wait(7f);
        // The match stops after the opening quote, so any third part name that starts with Abyss
        // passes.
        Assert.Contains("PopUpManager/COOP_EVENTCHEST/chestCustomCreatureParts[2]/nameText \"Abyss", GameSession.Screen);
        Assert.DoesNotContain("eventChestAlertObject", GameSession.Screen);
        Assert.Equal(0, (int)GameSession.Saved("Coop")["EventChests"]);
        // Only part keys ending in _abyss are summed, and the single event chest gave them 3
        // levels in all.
        Assert.Equal(3, ((JObject)GameSession.Saved("CustomCreature")["PartLevels"]).Properties().Where(part => part.Name.EndsWith("_abyss")).Sum(part => (int)part.Value));

        ScheduleCoopEvent(-1);
        // Start loads the same save again, with one unopened event chest, now under a schedule
        // that ended an hour ago.
        GameSession.Start(CoopTests.Unlocked(new { PlayerId = "alice", EventChests = 1 }));
        GameSession.Tap(Hud + "coopButton");
        GameSession.Tap(Main + "eventChestButton");
        Assert.Contains("PopUpManager/COOP_EVENTCHEST_ENDED/messageText \"The co-op event has ended.\"", GameSession.Screen);
        Assert.DoesNotContain("PopUpManager/COOP_EVENTCHEST/", GameSession.Screen);
    }

    [Fact]
    public void TheAlliesButtonListsTheAllyWhoThankedWithTheirRankAndCreature()
    {
        string[] bobsCreature = { "body_reef", "legs_starter", "claw_starter", "claw_starter" };
        CoopTests.UseServer(new { thanks = new[] { new { toPlayerId = "alice", fromName = "Bob", fromRank = 4, fromCreatureParts = bobsCreature, exp = 20 } } });
        GameSession.Start(CoopTests.Unlocked(new { PlayerId = "alice" }));
        GameSession.Tap(Hud + "coopButton");
        GameSession.Tap(Main + "alliesButton");
        string row = "PopUpManager/COOP_ALLIES/contentParent/CoopThanksListItem(Clone)/";
        string screen = GameSession.Screen;
        Assert.Contains(row + "nameText \"Bob\"", screen);
        Assert.Contains(row + "rankText \"Rank 4\"", screen);
        // The sprite follows the body_reef part sent in the thanks, not the viewing player's
        // starter body.
        Assert.Contains(row + "customCreatureUI/bodySprite sprite=custom_body_reef", screen);
    }

    [Fact]
    public void AnOwnedReefClawTappedInTheDetailsGoesOnTheCreatureAndStaysButALockedPartCantBeChosen()
    {
        // The creature owns claw_starter at level 2 and lclaw_reef at level 1, and nothing else in
        // PartLevels.
        object creature = new { IsUnlocked = true, Parts = new[] { "body_starter", "legs_starter", "claw_starter", "claw_starter" }, PartLevels = new { claw_starter = 2, lclaw_reef = 1 } };
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true, CoopUnlock = true }), ("Player", new { Progress = 61 }), ("CustomCreature", creature)));
        GameSession.Tap(Hud + "coopButton");
        GameSession.Tap(Main + "customCreatureUiItem");
        // Row 2, entry #1 shows the reef left claw's icon, listed because the creature owns that
        // part.
        Assert.Contains(Details + "partRows[2]/CustomCreaturePartUI(Clone)#1/partSprite sprite=icon_lclaw_reef", GameSession.Screen);
        // PlayerScreen.Tap returns whether the tap was taken; row 0, entry #1 refuses it as a
        // locked part.
        Assert.False(UnityEngine.PlayerScreen.Tap(Details + "partRows[0]/CustomCreaturePartUI(Clone)#1"));
        GameSession.Tap(Details + "partRows[2]/CustomCreaturePartUI(Clone)#1");
        Assert.Contains(Main + "playerCustomCreatureUI/leftClawSprite sprite=custom_lclaw_reef", GameSession.Screen);

        // Restart reloads from the save, so the chosen claw must have been written there while the
        // starter body stays.
        GameSession.Restart();
        GameSession.Tap(Hud + "coopButton");
        string screen = GameSession.Screen;
        Assert.Contains(Main + "playerCustomCreatureUI/leftClawSprite sprite=custom_lclaw_reef", screen);
        Assert.Contains(Main + "playerCustomCreatureUI/bodySprite sprite=custom_body_starter", screen);
    }
}
