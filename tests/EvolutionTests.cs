using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

public class EvolutionTests
{
    private const string Queens = "GameManager/uiManager/upgradeMenu/uiAutoCreatureList/scrollableArea/";
    private const string PopUp = "PopUpManager/MENU/evolutionPopUp/";

    /// <summary>Gold for evolving, the hermit queen ready to evolve, and the evolution data saved before.</summary>
    private static void StartReadyToEvolve(object evolution)
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)1000000 }),
            ("AutoCreature", new[] { "{\"Lvl\":50,\"Skills\":2}" }), ("Evolution", evolution)));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/openQueenTabButton");
        GameSession.Tap(Queens + "item0/evolveButton");
        GameSession.Tap("GameManager/uiManager/menuButton");
        GameSession.Tap("PopUpManager/MENU/evolutionButton");
    }

    [Fact]
    public void TheTabsShowEachFamilysEvolutionsAndClosingClearsTheNewFlags()
    {
        StartReadyToEvolve(new JObject());

        string screen = GameSession.Screen;
        Assert.Contains(PopUp + "tabs[0]/familyCountText[0] \"Krill evolutions: 1/1\"", screen);
        Assert.Contains(PopUp + "tabs[0]/familyBonusDamageText[0] \"Damage bonus +50% (all evolved)\"", screen);
        Assert.Contains(PopUp + "tabs[0]/scrollableAreas[0]/amethystItems[0]/thumbnailSprite sprite=queen_hermit_evolved_thumb", screen);
        Assert.Contains("PopUpManager/MENU/evolutionButtonAlertIcon sprite=alert_icon", screen);
        GameSession.Tap(PopUp + "tabButtons[2]");
        Assert.Contains(PopUp + "tabs[2]/familyBonusDamageText[2] \"Damage bonus +0% (at 1 evolutions +50%)\"", GameSession.Screen);
        Assert.Contains(PopUp + "tabs[2]/scrollableAreas[2]/garnetItems[0]/thumbnailSprite sprite=evolution_locked", GameSession.Screen);

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        GameSession.Tap(PopUp + "facebookShareButton");
        Console.SetOut(console);
        Assert.Contains("Facebook share: I have swum", output.ToString());

        GameSession.Tap(PopUp + "closeButton");
        Assert.DoesNotMatch("PopUpManager/.*alert_icon", GameSession.Screen);
        Assert.False((bool)GameSession.Saved("Evolution")["Creatures"]["hermit"]["isNew"]);
    }

    [Fact]
    public void EvolvingAgainGildsTheEvolutionWhichItsDetailShowsAndTheBonusRaisesItsFamilysDamage()
    {
        StartReadyToEvolve(JObject.Parse("{\"Counts\":{\"0\":1},\"Creatures\":{\"hermit\":{\"gildLevel\":0}}}"));
        GameSession.Tap(PopUp + "tabs[0]/scrollableAreas[0]/amethystItems[0]");

        string screen = GameSession.Screen;
        Assert.Contains(PopUp + "tabs[0]/familyCountText[0] \"Krill evolutions: 1/1\"", screen);
        Assert.Contains(PopUp + "evolutionDataInfoObject/evolutionDataInfoNameText \"Hermit Queen\"", screen);
        Assert.Contains(PopUp + "evolutionDataInfoObject/evolutionDataInfoStatsText[1] \"+5% Krill critical chance\"", screen);
        Assert.Contains(PopUp + "evolutionDataInfoObject/evolutionDataInfoGildLevelText \"1\"", screen);
        // The crab, a Krill, has its hermit queen's 10% and the Krill evolution bonus's 50% more damage.
        Assert.Equal(1.6, (double)PlayerCreatureSystem.Instance.CreatureSlots[0].FinalDamage, 3);

        GameSession.Tap(PopUp + "tabButtons[1]");
        Assert.DoesNotContain("evolutionDataInfoObject", GameSession.Screen);
    }
}
