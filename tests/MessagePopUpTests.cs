/*
 * Reaches three message pop-ups through the screen as the player would and checks the text each
 * one shows. It covers a skin bought without the crab it belongs to, the unlocked custom creature
 * in the co-op tutorial, and a save the game refuses as cheating.
 */
using Xunit;

public class MessagePopUpTests
{
    [Fact]
    public void ASkinTappedWithoutTheEvmevanCrabSaysTheCrabIsNeededFirst()
    {
        GameSession.Start();
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/openShopTabButton");
        // The fresh game has no special crab, so buying its skin opens the requirement message
        // instead.
        GameSession.Tap("GameManager/uiManager/upgradeMenu/uiShop/skinIAPItems[0]/buyButton");
        Assert.Contains("EVMEVAN_CRAB_REQUIRED/messageText \"You need the Evmevan crab first: its skins are for it to wear.\"", GameSession.Screen);
    }

    [Fact]
    public void TheCoopTutorialTellsOfTheUnlockedCustomCreature()
    {
        // At distance 61, with the game started but no co-op unlock flag saved, the co-op button
        // opens its tutorial.
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true }), ("Player", new { Progress = 61 })));
        // One second of play passes before the tap.
        GameSession.Wait(1f);
        GameSession.Tap("GameManager/uiManager/coopButton");
        GameSession.Wait(3f);
        Assert.Contains("CUSTOM_CREATURE_UNLOCKED/messageText \"You unlocked your custom creature! It fights beside you in co-op, built from the parts you win.\"", GameSession.Screen);
    }

    [Fact]
    public void ACheaterIsRefusedTheCoopFightWithItsReason()
    {
        // This save adds 900000 pearls and a custom creature with starter parts to a
        // co-op-unlocked player, and the game must flag it.
        GameSession.Start(GameSession.SavedGame(("Tutorial", new { StartedGame = true, CoopUnlock = true }), ("Player", new { Progress = 61, Gems = 900000 }),
            ("CustomCreature", new { IsUnlocked = true, Parts = new[] { "body_starter", "legs_starter", "claw_starter", "claw_starter" } })));
        GameSession.Tap("GameManager/uiManager/coopButton");
        GameSession.Tap("PopUpManager/COOP_MAIN/fightButton");
        Assert.Contains("CHEATER/messageText \"Your game was flagged for cheating, so the co-op fights are closed to you.\"", GameSession.Screen);
        // The refusal comes before the fight opens, so its pop-up never appears.
        Assert.DoesNotContain("COOP_REPTILE", GameSession.Screen);
    }
}
