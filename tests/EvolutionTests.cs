/*
 * Starts the crab at level 25 with given evolution data, evolves it into one of its choices, and
 * opens the evolution pop-up from the menu. The tests check family counts, bonus texts, item
 * sprites and alerts. They also check that closing clears the New flag, that the share button
 * writes to the console, and that a second evolution gilds the chosen form. The resulting damage
 * must match before and after a restart.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class EvolutionTests
{
    private const string Crab = "GameManager/uiManager/upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/";
    private const string PopUp = "PopUpManager/MENU/evolutionPopUp/";

    /// <summary>The crab at its first evolution tier's level, the evolution data saved before; the crab evolves into
    /// the choice and the evolution pop-up opens.</summary>
    private static void EvolveTheCrab(object evolution, int choice)
    {
        // The creature part of the save is an array of JSON strings, one per creature slot; slot 0
        // is the crab.
        GameSession.Start(GameSession.SavedGame(("PlayerCreature", new[] { "{\"Lvl\":25}" }), ("Evolution", evolution)));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap(Crab + "evolveButton");
        // The choice index picks which evolution the crab becomes; the later tests read it by that
        // index.
        GameSession.Tap(Crab + "evolutionChoices[" + choice + "]");
        GameSession.Tap("GameManager/uiManager/menuButton");
        GameSession.Tap("PopUpManager/MENU/evolutionButton");
    }

    [Fact]
    public void TheTabsShowEachFamilysEvolutionsAndClosingClearsTheNewFlags()
    {
        // Empty evolution data, so this is the family's first evolution.
        EvolveTheCrab(new JObject(), 0);

        string screen = GameSession.Screen;
        // One of the two forms in the family is now evolved.
        Assert.Contains(PopUp + "tabs[0]/familyCountText[0] \"Krill evolutions: 1/2\"", screen);
        Assert.Contains(PopUp + "tabs[0]/familyBonusDamageText[0] \"Damage bonus +25% (at 2 evolutions +50%)\"", screen);
        Assert.Contains(PopUp + "tabs[0]/scrollableAreas[0]/amethystItems[0]/thumbnailSprite sprite=crab_spiny_thumb", screen);
        // The second form has not been evolved yet, so it shows the locked thumbnail.
        Assert.Contains(PopUp + "tabs[0]/scrollableAreas[0]/amethystItems[1]/thumbnailSprite sprite=evolution_locked", screen);
        Assert.Contains("PopUpManager/MENU/evolutionButtonAlertIcon sprite=alert_icon", screen);
        GameSession.Tap(PopUp + "tabButtons[2]");
        Assert.Contains(PopUp + "tabs[2]/familyCountText[2] \"Lobster evolutions: 0/2\"", GameSession.Screen);

        // The share button's output goes to the console, so standard output is captured into a
        // string and then restored.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        GameSession.Tap(PopUp + "facebookShareButton");
        Console.SetOut(console);
        Assert.Contains("Facebook share: I have swum", output.ToString());

        GameSession.Tap(PopUp + "closeButton");
        Assert.DoesNotMatch("PopUpManager/.*alert_icon", GameSession.Screen);
        // Closing the pop-up writes the evolved form's New flag as false.
        Assert.False((bool)GameSession.Saved("Evolution")["Creatures"]["crab_spiny"]["isNew"]);
    }

    [Fact]
    public void EvolvingAgainGildsTheEvolutionWhichItsDetailShowsAndTheBonusRaisesItsFamilysDamage()
    {
        // The save already counts 2 evolutions in family 0, with both forms at gild level 0;
        // evolving into choice 1 again raises its gild level to 1.
        EvolveTheCrab(JObject.Parse("{\"Counts\":{\"0\":2},\"Creatures\":{\"crab_spiny\":{\"gildLevel\":0},\"crab_swift\":{\"gildLevel\":0}}}"), 1);
        // Tapping the second item opens its detail panel.
        GameSession.Tap(PopUp + "tabs[0]/scrollableAreas[0]/amethystItems[1]");

        string screen = GameSession.Screen;
        Assert.Contains(PopUp + "tabs[0]/familyCountText[0] \"Krill evolutions: 2/2\"", screen);
        Assert.Contains(PopUp + "tabs[0]/familyBonusDamageText[0] \"Damage bonus +50% (all evolved)\"", screen);
        Assert.Contains(PopUp + "evolutionDataInfoObject/evolutionDataInfoNameText \"Swift Crab\"", screen);
        Assert.Contains(PopUp + "evolutionDataInfoObject/evolutionDataInfoStatsText[0] \"+15% Krill damage\"", screen);
        Assert.Contains(PopUp + "evolutionDataInfoObject/evolutionDataInfoGildLevelText \"1\"", screen);
        // The crab, a Krill at level 25, has the Krill evolution bonus's 50% more damage and its Swift Crab's 15%.
        Assert.Equal(41.25, (double)PlayerCreatureSystem.Instance.CreatureSlots[0].FinalDamage, 3);

        GameSession.Tap(PopUp + "tabButtons[1]");
        // Switching tabs closes the detail panel.
        Assert.DoesNotContain("evolutionDataInfoObject", GameSession.Screen);
        // The damage is rebuilt from the save after the restart and must come out the same.
        GameSession.Restart();
        Assert.Equal(41.25, (double)PlayerCreatureSystem.Instance.CreatureSlots[0].FinalDamage, 3);
    }
}
