/*
 * Plays the game on the simulated clock and watches the screen for fairies by their sprites. The
 * tests cover unlock distances, spawn timing and cooldowns, bonuses from taps and videos, and the
 * event and offer fairies. They also cover purchases that fail or succeed, and the mission counts
 * that result. Saved parts set distance, tutorial flags and cooldowns, and ScheduleButterflyEvent
 * sets the event schedule; Dispose clears the schedule after each test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xunit;

public class FairyTests : IDisposable
{
    private const string Ui = "GameManager/uiManager/";
    private const string EventPopUp = "PopUpManager/SNOWFLAKE_AD/";
    private const string OfferPopUp = "PopUpManager/FAIRY_OFFER/";
    /// <summary>
    /// Only these four sprites are treated as fairies when waiting for any of them.
    /// </summary>
    private static readonly string[] AnyFairy = { "fairy", "fairy_premium", "fairy_offer", "fairy_event" };
    /// <summary>
    /// The tutorial flags are set so that no tutorial step stands in the way of the fairies.
    /// </summary>
    private static readonly (string, object) TutorialDone = ("Tutorial", new { StartedGame = true, FirstCrab = true, FirstFairy = true });
    // The offer and event fairies' cooldowns count on the server's clock: saved dates long past let them come now.
    private static readonly (string, object) CooldownsOver = ("Fairy", new { OfferFairy = new DateTime(2020, 1, 1), EventFairy = new DateTime(2020, 1, 1) });

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", null);
    }

    /// <summary>Plays up to that many seconds until a fairy wearing one of the sprites flies on screen: its path, else null.</summary>
    private static string WaitForFairy(float seconds, params string[] sprites)
    {
        // The screen is checked before each one-second wait, at waited = 0, 1, ..., seconds. With
        // 61 that is 62 checks, and up to 62 seconds played before giving up.
        for (float waited = 0f; waited <= seconds; waited++)
        {
            // Only lines ending in " [tap]" match, so a fairy that can't be tapped is not found.
            string line = GameSession.Screen.Split('\n').FirstOrDefault(l => sprites.Any(sprite => l.EndsWith(" sprite=" + sprite + " [tap]")));
            if (line != null)
            {
                // The path is everything before " sprite=", which is the form Tap takes.
                return line.Substring(0, line.IndexOf(" sprite="));
            }
            GameSession.Wait(1f);
        }
        return null;
    }

    private static string FirstFairySprite()
    {
        // Expects some fairy within the wait; Regex.Escape rejects a null path.
        string fairy = WaitForFairy(61f, AnyFairy);
        // Reads the sprite name that follows the fairy's path on the screen.
        return Regex.Match(GameSession.Screen, Regex.Escape(fairy) + " sprite=(\\S+)").Groups[1].Value;
    }

    /// <summary>The events server's schedule: the butterfly event runs now, open from that distance.</summary>
    private static void ScheduleButterflyEvent(int unlockProgress)
    {
        // The event starts long in the past and ends far ahead, so it is running whenever the test
        // runs; only the unlock distance varies.
        string file = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + "-schedule.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonConvert.SerializeObject(new[] { new { id = "bfly1", eventCode = "CARNIVAL2019_BFLY",
            startDate = new DateTime(2020, 1, 1), endDate = new DateTime(2099, 1, 1), unlockProgressRequirement = unlockProgress } }));
        // Takes effect on the next Start.
        Environment.SetEnvironmentVariable("EVENTS_SCHEDULE", file);
    }

    private static (string, object) EventMissions(int progress, int endlessProgress)
    {
        // Both event missions carry the running event's id, so the load keeps their progress.
        return ("Mission", new { FairyEvent = new { Id = "bfly1", Progress = progress }, FairyEvent2 = new { Id = "bfly1", Progress = endlessProgress } });
    }

    [Fact]
    public void AFairyOnItsTimerGivesItsBonusWhenTappedAPremiumOneForAVideoAndTheMissionsCountThem()
    {
        // The golden ray idol quest is active, so its mission counts the tapped fairies.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 25 }), TutorialDone,
            ("Mission", new { IdolQuestActivated = IdolQuestManager.IdolQuests.GoldenRayIdol })));
        // Six normal fairies tapped in a row make the next one premium.
        string fairy = WaitForFairy(61f, AnyFairy);
        // Each normal fairy is tapped until the one on screen wears the premium sprite; every tap
        // must show a non-blank bonus text.
        int taps = 0;
        while (!GameSession.Screen.Contains(fairy + " sprite=fairy_premium"))
        {
            GameSession.Tap(fairy);
            taps++;
            Assert.Matches(Ui + "bonusDisplayText/text \"\\S", GameSession.Screen);
            fairy = WaitForFairy(61f, AnyFairy);
        }
        // The premium fairy comes after at most six normal taps.
        Assert.InRange(taps, 0, 6);

        GameSession.Tap(fairy);
        // The icon the video pop-up offers is kept, to check that the same bonus shows on the HUD.
        string icon = Regex.Match(GameSession.Screen, "FAIRY_AD/iconSprite sprite=(\\S+)").Groups[1].Value;
        Assert.Matches("FAIRY_AD/descriptionText \"Watch a video", GameSession.Screen);
        GameSession.Tap("PopUpManager/FAIRY_AD/watchAdButton");
        GameSession.Tap("PopUpManager/FAIRY_AD/collectButton");
        Assert.DoesNotContain("FAIRY_AD", GameSession.Screen);
        Assert.Contains(Ui + "bonusDisplayText/iconSprite sprite=" + icon, GameSession.Screen);

        var missions = GameSession.Saved("Mission");
        Assert.Equal(1, (int)missions["WatchAd"]["Progress"]);
        // The submission counts the normal taps plus the premium one, capped at 5; for example, 6
        // taps give min(7, 5) = 5 and 2 taps give 3.
        Assert.Equal(Math.Min(taps + 1, 5), (int)missions["GoldenRayIdolMission"]["SubMissions"][1]["Progress"]);
    }

    [Fact]
    public void DuringTheButterflyEventItsFairyGivesFragmentsThatAVideoDoubles()
    {
        ScheduleButterflyEvent(5);
        // Distance 10 is past the unlock distance of 5, and both event missions start at 8.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 10 }), TutorialDone, CooldownsOver, EventMissions(8, 8)));
        GameSession.Tap(WaitForFairy(61f, "fairy_event"));
        // One fragment is offered; watching the video doubles it to 2.
        Assert.Contains(EventPopUp + "amountText \"x 1\"", GameSession.Screen);

        GameSession.Tap(EventPopUp + "watchAdButton");
        Assert.Contains(EventPopUp + "amountText \"x 2\"", GameSession.Screen);
        GameSession.Tap(EventPopUp + "collectAdRewardButton");
        GameSession.Wait(3f);
        // 8 + 2 fragments reach the event mission's first reward.
        Assert.Contains(Ui + "butterflyEventButton/alertIcon/alertText \"1\"", GameSession.Screen);
        // 8 saved plus 2 doubled fragments gives 10.
        Assert.Equal(10, (int)GameSession.Saved("Mission")["FairyEvent"]["Progress"]);
    }

    [Fact]
    public void NoFairyBeforeItsUnlockDistanceAndOneLeftUntappedFliesOffWithItsBonus()
    {
        // At distance 5 no fairy of any kind comes within 130 seconds.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 5 }), TutorialDone));
        Assert.Null(WaitForFairy(130f, AnyFairy));

        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 6 }), TutorialDone));
        string fairy = WaitForFairy(61f, AnyFairy);
        // At distance 6 the first fairy comes only after 30 seconds of play.
        Assert.True(UnityEngine.Time.time >= 30f);
        // Left untapped for 26 more seconds, it is gone, and the gold and pearl counters are
        // unchanged at 0.
        GameSession.Wait(26f);
        Assert.DoesNotContain(fairy, GameSession.Screen);
        Assert.Contains(Ui + "goldText \"0\"", GameSession.Screen);
        Assert.Contains(Ui + "gemText \"0\"", GameSession.Screen);

        // Before the advanced distance a fairy gives gold or pearls.
        GameSession.Tap(WaitForFairy(61f, "fairy"));
        // Reads the amount shown after the plus sign in the bonus text.
        string amount = Regex.Match(GameSession.Screen, "bonusDisplayText/text \"\\+(\\S+)\"").Groups[1].Value;
        GameSession.Wait(3f);
        // After 3 seconds that amount is added to either the gold or the pearl counter, both of
        // which started at 0.
        Assert.Matches("(goldText|gemText) \"" + Regex.Escape(amount) + "\"", GameSession.Screen);
    }

    [Fact]
    public void AnOfferFairyComesPastItsDistanceAfterTheFirstMinutesOfPlayAndNotAgainWithinItsCooldown()
    {
        // At distance 30 no offer fairy comes within 300 seconds; at 31 one comes, after 210
        // seconds of play.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 30 }), TutorialDone, CooldownsOver));
        Assert.Null(WaitForFairy(300f, "fairy_offer"));

        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 31 }), TutorialDone, CooldownsOver));
        string fairy = WaitForFairy(300f, "fairy_offer");
        Assert.True(UnityEngine.Time.time > 210f);
        GameSession.Tap(fairy);
        Assert.Contains(OfferPopUp + "buyButton [tap]", GameSession.Screen);

        // The offer's cooldown now runs from this tap, so none comes again after the restart.
        GameSession.Restart();
        Assert.Null(WaitForFairy(300f, "fairy_offer"));
    }

    [Fact]
    public void AnUnpaidStoreOfferGivesNothingAndAGoldenRayWithTooFewPearlsOffersPacks()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 35, Gems = 20 }), TutorialDone));
        // The pop-up is opened directly; with 20 pearls the golden ray can't be bought, so the
        // pearl packs open instead.
        UIManager.Instance.ShowFairyOfferPopUp(Fairy.Offer.Gem_GoldenRay, PopUpManager.PopUpType.FAIRY_OFFER);
        GameSession.Tap(OfferPopUp + "buyButton");
        Assert.Contains("PopUpManager/NOT_ENOUGH_GEM/items[0]/buyButton [tap]", GameSession.Screen);
        GameSession.Tap("PopUpManager/NOT_ENOUGH_GEM/closeButton");

        UIManager.Instance.ShowFairyOfferPopUp(Fairy.Offer.IAP_GemBundle1, PopUpManager.PopUpType.FAIRY_OFFER);
        Assert.Contains(OfferPopUp + "priceText \"$1.99\"", GameSession.Screen);
        GameSession.Tap(OfferPopUp + "buyButton");
        // The purchase is not answered as paid, so an error shows and the pearls stay at 20.
        GameSession.Wait(3f);
        Assert.Contains(Ui + "generalMessagePopUp/titleText \"Something went wrong\"", GameSession.Screen);
        Assert.Contains(Ui + "gemText \"20\"", GameSession.Screen);

        // The next purchase is answered as paid; 20 + 1000 = 1020 pearls are saved.
        IAPAgent.Instance.AnswerNextPaid();
        GameSession.Tap(OfferPopUp + "buyButton");
        GameSession.Wait(3f);
        Assert.DoesNotContain("FAIRY_OFFER", GameSession.Screen);
        Assert.Equal(1020, (int)GameSession.Saved("Player")["Gems"]);
    }

    [Fact]
    public void NoEventFairyWithoutTheEventBelowItsDistanceOnceItsMissionsAreDoneOrWithinItsCooldown()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 10 }), TutorialDone, CooldownsOver));
        // Without an event schedule, only the normal fairy comes.
        Assert.Equal("fairy", FirstFairySprite());

        // The event asks for distance 20, past the player's 10.
        ScheduleButterflyEvent(20);
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 10 }), TutorialDone, CooldownsOver));
        Assert.Equal("fairy", FirstFairySprite());

        ScheduleButterflyEvent(5);
        // The event missions are saved at 60 and 100, where they are taken as done.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 10 }), TutorialDone, CooldownsOver, EventMissions(60, 100)));
        Assert.Equal("fairy", FirstFairySprite());

        // The schedule still holds the event at distance 5, and with fresh missions the event
        // fairy comes.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 10 }), TutorialDone, CooldownsOver));
        Assert.Equal("fairy_event", FirstFairySprite());
        // It is already on screen, so one second of waiting is enough to find it.
        GameSession.Tap(WaitForFairy(1f, "fairy_event"));
        // After the tap its cooldown runs, so the restart brings a normal fairy, and the tap
        // counted one fragment.
        GameSession.Restart();
        Assert.Equal("fairy", FirstFairySprite());
        Assert.Equal(1, (int)GameSession.Saved("Mission")["FairyEvent"]["Progress"]);
    }

    [Fact]
    public void AnEventFairyVideoNotReadyYetLeavesThePlainCollect()
    {
        ScheduleButterflyEvent(5);
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 10 }), TutorialDone, CooldownsOver));
        string fairy = WaitForFairy(61f, "fairy_event");
        // The video watched for the monster gold boost leaves none ready for the fairy.
        GameSession.Tap(Ui + "monsterGoldBoostButton");
        GameSession.Tap(Ui + "monsterGoldBoostPopUp/watchAdButton");
        GameSession.Tap(Ui + "monsterGoldBoostPopUp/closeButton");
        GameSession.Tap(fairy);
        GameSession.Tap(EventPopUp + "watchAdButton");
        string screen = GameSession.Screen;
        // With no video ready, an error shows, the amount stays at x 1, and the video button can
        // still be tapped.
        Assert.Contains(Ui + "generalMessagePopUp/titleText \"Something went wrong\"", screen);
        Assert.Contains(EventPopUp + "amountText \"x 1\"", screen);
        Assert.Contains(EventPopUp + "watchAdButton [tap]", screen);

        GameSession.Tap(EventPopUp + "collectButton");
        GameSession.Wait(3f);
        // The plain collect gives the single fragment.
        Assert.Equal(1, (int)GameSession.Saved("Mission")["FairyEvent"]["Progress"]);
    }
}
