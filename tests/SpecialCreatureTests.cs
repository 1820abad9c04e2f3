/*
 * Checks the Evmevan crab through its details pop-up. StartWithDetails seeds gems and an unlocked
 * crab that owns only the DEFAULT skin, then opens the upgrade menu and the crab's details. The
 * tests cover the spawn interval, buying and selecting a gem skin, and the refusals for too few
 * gems or an unpaid store purchase.
 */
using Xunit;

public class SpecialCreatureTests
{
    private const string Details = "GameManager/uiManager/specialCreatureDetailsPopUp/";
    private const string Skin = Details + "scrollableArea/SkinSelectionButton(Clone)";

    /// <summary>A game with the Evmevan crab and these gems, its details open.</summary>
    private static void StartWithDetails(int gems)
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gems = gems }),
            ("SpecialCreature", new { EvmevanCrab = new { Unlocked = true, Skins = new[] { "DEFAULT" }, Selected = "DEFAULT" } })));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/uiPlayerCreatureList/specialCreatureItem/detailsButton");
    }

    [Fact]
    public void TheSavedEvmevanCrabComesOncePerInterval()
    {
        StartWithDetails(0);
        // The details say one every 5s, so waiting just past 5 seconds must leave exactly one
        // special creature on the field.
        GameSession.Wait(5.1f);
        Assert.Single(MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures, creature => creature.OriginCreatureSlot is SpecialCreatureSlot);
    }

    [Fact]
    public void ASkinBoughtWithGemsIsWornOnTheFieldOnceSelectedAndTheChoiceIsSaved()
    {
        StartWithDetails(500);
        string screen = GameSession.Screen;
        Assert.Contains(Details + "damageText \"50 damage\"", screen);
        Assert.Contains(Details + "spawnRateText \"one every 5s\"", screen);
        Assert.Contains(Details + "skinText \"Classic\"", screen);
        Assert.Contains(Skin + "/selectedHighlightObject sprite=skin_selected", screen);
        // The clone without a suffix is the default skin, shown selected; #1 is the next skin,
        // priced at 300 gems.
        Assert.Contains(Skin + "#1/priceText/text \"300\"", screen);

        // The first tap opens BUY_SKIN and buying unlocks the skin, then a second tap selects it;
        // the wait lets a crab spawn wearing it.
        GameSession.Tap(Skin + "#1");
        Assert.Contains("PopUpManager/BUY_SKIN/nameText \"Pearl\"", GameSession.Screen);
        GameSession.Tap("PopUpManager/BUY_SKIN/buyButton");
        GameSession.Tap(Skin + "#1");
        GameSession.Wait(5.1f);

        screen = GameSession.Screen;
        // 500 gems less the 300 price leaves 200.
        Assert.Contains("gemText \"200\"", screen);
        Assert.Contains(Details + "skinText \"Pearl\"", screen);
        Assert.Contains("CreatureSpawnManager/EvmevanCrab(Clone)/sprite sprite=evmevan_pearl", screen);
        Assert.Equal("PEARL", (string)GameSession.Saved("SpecialCreature")["EvmevanCrab"]["Selected"]);
    }

    [Fact]
    public void ALockedSkinStaysLockedWithoutTheGemsOrAnUnpaidStorePurchase()
    {
        StartWithDetails(100);
        GameSession.Tap(Skin + "#1");
        GameSession.Tap("PopUpManager/BUY_SKIN/buyButton");
        // 100 gems is below the 300 price, so the not-enough-gems pop-up opens.
        Assert.Contains("PopUpManager/NOT_ENOUGH_GEM/items[0]", GameSession.Screen);

        GameSession.Tap(Skin + "#2");
        // Skin #2 is priced in money; tapping buy without a completed payment leaves DEFAULT as
        // the only saved skin.
        Assert.Contains("PopUpManager/BUY_SKIN/priceText/text \"$2.99\"", GameSession.Screen);
        GameSession.Tap("PopUpManager/BUY_SKIN/buyButton");
        Assert.Equal(new[] { "DEFAULT" }, GameSession.Saved("SpecialCreature")["EvmevanCrab"]["Skins"].ToObject<string[]>());
    }
}
