/*
 * Drives the game end to end through GameSession to check the tutorial. Each test starts a
 * session, either fresh or from a save built with SavedGame, then acts through taps, touches and
 * waits. It then reads GameSession.Screen, a text dump with one line per shown element, for arrow,
 * message and overlay lines, and reads the saved Tutorial record for its step flags. The constants
 * build those lines: a HUD path prefix, the arrow child that follows the pointed-at element, and
 * the message element whose quoted text follows a space.
 */
using Newtonsoft.Json.Linq;
using Xunit;

public class TutorialTests
{
    private const string Hud = "GameManager/uiManager/";
    /// <summary>
    /// Starts with a slash so that appending it to an element path gives the arrow's own line under
    /// that element, with its sprite after a space.
    /// </summary>
    private const string Arrow = "/tutorialArrowTransform/arrowSprite sprite=tutorial_arrow";
    /// <summary>
    /// Ends with a space because the dump prints the message's text in quotes after the element
    /// path, so appending the quoted sentence gives the whole line.
    /// </summary>
    private const string Message = Hud + "slidingMessage/messageText ";

    [Fact]
    public void ANewGameWelcomesThenPointsAtTheCrabsUpgradeOnceTheGoldCoversItAndKeepsItDone()
    {
        GameSession.Start();
        GameSession.Tap("PopUpManager/WELCOME_MESSAGE/closeButton");
        // The crabs step waits for enough gold, so closing the welcome alone shows no arrow.
        Assert.DoesNotContain("tutorialArrowTransform", GameSession.Screen);
        // Forty touches 0.2 s apart, eight seconds of tapping, gather the gold the step needs; the
        // 3 s wait lets the tutorial react before the screen is read.
        for (int i = 0; i < 40; i++)
        {
            GameSession.Touch(540, 300);
            GameSession.Wait(0.2f);
        }
        GameSession.Wait(3f);

        string screen = GameSession.Screen;
        Assert.Contains(Hud + "openUpgradeMenuButton" + Arrow, screen);
        Assert.Contains(Message + "\"You have enough gold! Open the upgrade menu and level up your crab.\"", screen);
        Assert.Contains("GameManager/tutorialManager/tutorialOverlay sprite=tutorial_overlay", screen);
        GameSession.Tap(Hud + "openUpgradeMenuButton");
        string upgrade = Hud + "upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/upgradeButton";
        Assert.Contains(upgrade + Arrow, GameSession.Screen);
        GameSession.Tap(upgrade);
        GameSession.Wait(1f);
        // No line contains "tutorial" any more, so the arrow, message and overlay all went away
        // once the upgrade was bought.
        Assert.DoesNotContain("tutorial", GameSession.Screen);

        // The restart loads from the save: no welcome and the two stored flags show that the done
        // steps persist, while FirstQueen is still false.
        GameSession.Restart();
        Assert.DoesNotContain("WELCOME_MESSAGE", GameSession.Screen);
        JToken saved = GameSession.Saved("Tutorial");
        Assert.True((bool)saved["StartedGame"] && (bool)saved["FirstCrab"]);
        Assert.False((bool)saved["FirstQueen"]);
    }

    [Fact]
    public void ASavedGameSkipsTheStepsItHasDoneAndTheLoadMendsOlderSaves()
    {
        // With StartedGame and FirstCrab already set, the welcome and the crabs step are skipped
        // and the queen step shows at once.
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true, FirstCrab = true }), ("Player", new { Gold = (BigNumber)1000, Progress = 3 })));
        string screen = GameSession.Screen;
        Assert.DoesNotContain("WELCOME_MESSAGE", screen);
        Assert.Contains(Message + "\"Hire your first queen: she sends her own crabs into battle, even while you are away.\"", screen);
        Assert.Contains(Hud + "openUpgradeMenuButton" + Arrow, screen);

        // Version 5: the skill tree step again, the fairy step skipped, the co-op step again (its progress is past), the
        // daily dungeon step done from the progress; a first power-up already bought counts as its step done.
        string old = GameSession.SavedGame(("Tutorial", new { StartedGame = true, FirstCrab = true, FirstQueen = true, SkillTree = true, CoopUnlock = true }),
            ("Player", new { Progress = 81 }), ("PowerUp", new { PowerUps = new[] { new { Level = 1 } } }));
        // String.Replace only changes the save if SavedGame writes the field exactly as "Version":
        // 52 with that spacing; otherwise the text is unchanged and the load treats the save as
        // current.
        GameSession.Start(old.Replace("\"Version\": 52", "\"Version\": 5"));
        Assert.Contains(Hud + "coopButton" + Arrow, GameSession.Screen);
        JToken saved = GameSession.Saved("Tutorial");
        Assert.False((bool)saved["SkillTree"] || (bool)saved["CoopUnlock"]);
        Assert.True((bool)saved["FirstFairy"] && (bool)saved["DgnUnlock"] && (bool)saved["FirstPowerUp"]);
    }

    [Fact]
    public void AStepWaitsForItsTrigger()
    {
        // The crab is at level 9 with 150 gold, so opening the menu shows nothing; the power-up
        // step waits for the upgrade tap itself.
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true, FirstCrab = true, FirstQueen = true }),
            ("Player", new { Gold = (BigNumber)150 }), ("PlayerCreature", new[] { "{\"Lvl\":9}" })));
        GameSession.Tap(Hud + "openUpgradeMenuButton");
        Assert.DoesNotContain("tutorial", GameSession.Screen);

        GameSession.Tap(Hud + "upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/upgradeButton");
        string screen = GameSession.Screen;
        Assert.Contains(Hud + "upgradeMenu/openPowerUpTabButton" + Arrow, screen);
        Assert.Contains(Message + "\"A new ability is ready! Unlock it, then tap its button to use it.\"", screen);
        // The flag is already saved while the step is on screen, not only after the player
        // finishes it.
        Assert.True((bool)GameSession.Saved("Tutorial")["FirstPowerUp"]);
    }

    [Fact]
    public void TheFirstEcdysisPointsAtTheArtifactBuyButtonAndTheSkillTree()
    {
        // Every earlier step is done and the crab is at level 49, so nothing shows until one
        // upgrade brings up the prestige arrow.
        GameSession.Start(GameSession.SavedGame(("Tutorial", new
        {
            StartedGame = true, FirstCrab = true, FirstQueen = true, FirstPowerUp = true, FirstEvolution = true, CoopUnlock = true, DgnUnlock = true
        }),
            ("Player", new { Progress = 12, Gold = (BigNumber)1000 }), ("PlayerCreature", new[] { "{\"Lvl\":49}" })));
        Assert.DoesNotContain("tutorial", GameSession.Screen);
        GameSession.Tap(Hud + "openUpgradeMenuButton");
        GameSession.Tap(Hud + "upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/upgradeButton");
        Assert.Contains(Hud + "upgradeMenu/uiPlayerCreatureList/prestigeButton" + Arrow, GameSession.Screen);
        GameSession.Tap(Hud + "upgradeMenu/uiPlayerCreatureList/prestigeButton");
        // After prestige and a 1 s wait the artifact step shows, the skill tree button gets its
        // alert icon, and FirstRelic is saved.
        GameSession.Wait(1f);

        string screen = GameSession.Screen;
        Assert.Contains(Hud + "upgradeMenu/uiArtifactList/buyArtifactButton" + Arrow, screen);
        Assert.Contains(Message + "\"Buy an artifact with your DNA.\"", screen);
        Assert.Contains(Hud + "openSkillTreeButton/skillTreeAlertIcon", screen);
        Assert.True((bool)GameSession.Saved("Tutorial")["FirstRelic"]);
    }
}
