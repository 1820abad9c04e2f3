/*
 * Checks how a schedule of timed events drives the game. Schedule writes the events as JSON, with
 * dates relative to the current UTC time, to a new temp file and points EVENTS_SCHEDULE at it. The
 * next Start or Restart picks it up. xUnit disposes each test's instance, and Dispose clears the
 * variable so the next test starts without a schedule. The tests cover event buttons, the sale
 * timing of event skins, event mission resets keyed by event id, and the monthly event's phases.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

public class EventsTests : IDisposable
{
    private const string Hud = "GameManager/uiManager/";
    private const string Scarab = "PopUpManager/ANCIENT_SCARAB_POPUP/";
    private const string EventSkin = Hud + "specialCreatureDetailsPopUp/scrollableArea/SkinSelectionButton(Clone)#5";

    /// <summary>Points the events server at a schedule of these events, their start and end in days from now.</summary>
    private static void Schedule(params (string id, string eventCode, int startDay, int endDay)[] events)
    {
        // A fresh GUID name per call gives each schedule its own file, so a later Schedule never
        // overwrites one in use.
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        // The anonymous members become the JSON keys id, eventCode, startDate and endDate; the day
        // offsets are added to the current UTC time.
        File.WriteAllText(file, JsonConvert.SerializeObject(events.Select(e => new
        {
            e.id, e.eventCode, startDate = DateTime.UtcNow.AddDays(e.startDay), endDate = DateTime.UtcNow.AddDays(e.endDay)
        })));
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", file);
    }

    public void Dispose()
    {
        // The no-schedule test relies on this variable being cleared after every other test.
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", null);
    }

    /// <summary>A saved game whose butterfly event mission holds progress, a round and a claim from event bfly-1.</summary>
    private static string SavedFairyEventMission()
    {
        // Progress 25, one completed round and one claim (index 0) are the values the keep-cases
        // expect unchanged.
        return GameSession.SavedGame(("Mission", new { FairyEvent = new { Id = "bfly-1", Progress = 25, Completed = 1, ClaimedRewards = new[] { 0 } } }));
    }

    [Fact]
    public void TheButterflyEventButtonShowsWhileTheScheduledEventRunsAndNotOnceItIsOver()
    {
        // From a day ago to a day ahead, so the event is running now.
        Schedule(("bfly-1", "CARNIVAL2019_BFLY", -1, 1));
        GameSession.Start();
        Assert.Contains(Hud + "butterflyEventButton sprite=butterfly_event_button [tap]", GameSession.Screen);

        // Ended yesterday; the restart reads the new file, and the button must disappear.
        Schedule(("bfly-1", "CARNIVAL2019_BFLY", -2, -1));
        GameSession.Restart();
        Assert.DoesNotContain(Hud + "butterflyEventButton", GameSession.Screen);
    }

    [Fact]
    public void AnEventSkinGoesOnSaleOnlyOnceItsEventIsOverNotBeforeItStartsNorWhileItRuns()
    {
        // Three windows: not yet started, running and ended. Only the ended one puts the skin on
        // sale.
        foreach ((int start, int end, bool onSale) in new[] { (1, 2, false), (-1, 1, false), (-2, -1, true) })
        {
            Schedule(("carnival-1", "CARNIVAL2019", start, end));
            // The special crab is unlocked with only its default skin, so the event skin shows as
            // locked.
            GameSession.Start(GameSession.SavedGame(("SpecialCreature", new { EvmevanCrab = new { Unlocked = true, Skins = new[] { "DEFAULT" }, Selected = "DEFAULT" } })));
            GameSession.Tap(Hud + "openUpgradeMenuButton");
            GameSession.Tap(Hud + "upgradeMenu/uiPlayerCreatureList/specialCreatureItem/detailsButton");
            Assert.Contains(EventSkin + "/skinThumbnailSprite sprite=evmevan_carnival1_locked", GameSession.Screen);
            // A price text appears only when the skin can be bought.
            Assert.Equal(onSale, GameSession.Screen.Contains(EventSkin + "/priceText"));
        }
    }

    [Fact]
    public void ANewEventIdResetsTheEventMissionWhileTheSameIdOrAnEndedEventKeepsIt()
    {
        // The running event's id differs from the saved bfly-1, so the mission must restart under
        // bfly-2 with zero progress, rounds and claims.
        Schedule(("bfly-2", "CARNIVAL2019_BFLY", -1, 1));
        GameSession.Start(SavedFairyEventMission());
        var mission = GameSession.Saved("Mission")["FairyEvent"];
        Assert.Equal(("bfly-2", 0, 0, 0), ((string)mission["Id"], (int)mission["Progress"], (int)mission["Completed"], mission["ClaimedRewards"].Count()));

        // A running event with the saved id keeps the mission, and so does an ended event, even
        // under another id.
        foreach ((int start, int end, string id) in new[] { (-1, 1, "bfly-1"), (-2, -1, "bfly-2") })
        {
            Schedule((id, "CARNIVAL2019_BFLY", start, end));
            GameSession.Start(SavedFairyEventMission());
            mission = GameSession.Saved("Mission")["FairyEvent"];
            Assert.Equal(("bfly-1", 25, 1, 1), ((string)mission["Id"], (int)mission["Progress"], (int)mission["Completed"], mission["ClaimedRewards"].Count()));
        }
    }

    [Fact]
    public void WithoutAScheduleFileNoEventRunsAndSavedEventProgressIsKept()
    {
        GameSession.Start(SavedFairyEventMission());
        Assert.DoesNotContain(Hud + "butterflyEventButton", GameSession.Screen);
        Assert.DoesNotContain(Hud + "ancientScarabButton", GameSession.Screen);
        var mission = GameSession.Saved("Mission")["FairyEvent"];
        Assert.Equal(("bfly-1", 25), ((string)mission["Id"], (int)mission["Progress"]));
    }

    [Fact]
    public void TheMonthlyEventCollectsWhileItsGenePhaseRunsThenGoesToWarAndANewMonthStartsANewCard()
    {
        // The month runs from 5 days ago to 20 days ahead, and its gene phase from 5 days ago to 5
        // ahead, so the collection phase is on.
        Schedule(("month-1", "MONTHLY", -5, 20), ("gene-1", "MONTHLY_GENE", -5, 5));
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true })));
        // These 3 points must survive the later phase change.
        MonthlySkillManager.Instance.AddSkillPoints(3);
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        Assert.Contains(Scarab + "containerForAnim/phaseText \"Collection\"", GameSession.Screen);
        Assert.Contains(Scarab + "containerForAnim/buyScarabButton", GameSession.Screen);

        // The gene phase has now ended while the month still runs, so the pop-up must offer the
        // awakening instead of a purchase.
        Schedule(("month-1", "MONTHLY", -5, 20), ("gene-1", "MONTHLY_GENE", -10, -5));
        GameSession.Restart();
        GameSession.Tap(Hud + "ancientScarabButton");
        GameSession.Wait(3f);
        Assert.Contains(Scarab + "containerForAnim/instructionText \"Tap to awaken the Ancient Scarab\"", GameSession.Screen);
        Assert.DoesNotContain(Scarab + "containerForAnim/buyScarabButton", GameSession.Screen);
        Assert.Equal(3, (int)GameSession.Saved("MonthlySkill")["SkillPoints"]);

        // The old month has ended and a new one runs, so the saved month code switches to month-2
        // and its points start at 0.
        Schedule(("month-1", "MONTHLY", -35, -5), ("month-2", "MONTHLY", -5, 20), ("gene-2", "MONTHLY_GENE", -5, 5));
        GameSession.Restart();
        var month = GameSession.Saved("MonthlySkill");
        Assert.Equal(("month-2", 0), ((string)month["EventCode"], (int)month["SkillPoints"]));
    }
}
