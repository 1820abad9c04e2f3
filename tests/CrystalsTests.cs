/*
 * Loads a saved game of crystal counts and checks what the crystals pop-up shows: counts, set
 * icons, set texts and new-crystal alerts. It also checks that closing the pop-up clears every
 * alert and writes the New flags as false. A crystal gained while the menu is open raises the
 * menu's alert. Rerolls trade one crystal for another, keeping the total across a restart.
 */
using Xunit;

public class CrystalsTests
{
    // A full amethyst set with 101 new, emerald 201 new, and an index the game doesn't know, which the load skips.
    private const string SavedGame = "{\"Version\":52,\"Data\":{\"Crystal\":\"{\\\"Crystals\\\":{" +
        "\\\"101\\\":{\\\"Count\\\":2,\\\"New\\\":true},\\\"102\\\":{\\\"Count\\\":1},\\\"103\\\":{\\\"Count\\\":1},\\\"104\\\":{\\\"Count\\\":1}," +
        "\\\"105\\\":{\\\"Count\\\":1},\\\"106\\\":{\\\"Count\\\":1},\\\"107\\\":{\\\"Count\\\":1},\\\"108\\\":{\\\"Count\\\":1}," +
        "\\\"109\\\":{\\\"Count\\\":1},\\\"110\\\":{\\\"Count\\\":1},\\\"201\\\":{\\\"Count\\\":3,\\\"New\\\":true},\\\"999\\\":{\\\"Count\\\":5}}}\"}}";

    private const string PopUp = "PopUpManager/MENU/crystalsPopUp/";

    [Fact]
    public void TheCrystalsPopUpShowsTheSetsAndClosingClearsTheNewAlerts()
    {
        // Index 999 in this save is skipped on load, so it adds nothing to any count below.
        GameSession.Start(SavedGame);
        GameSession.Tap("GameManager/uiManager/menuButton");
        GameSession.Tap("PopUpManager/MENU/crystalsButton");

        string screen = GameSession.Screen;
        // The first amethyst item is crystal 101, held twice and flagged New, so it shows both its
        // count and an alert.
        Assert.Contains(PopUp + "set1Items[0]/amountText \"2\"", screen);
        Assert.Contains(PopUp + "set1Items[0]/alertIcon sprite=alert_icon", screen);
        Assert.Contains(PopUp + "set2Items[0]/iconToggleSprite/sprite sprite=crystal_emerald_01", screen);
        // No 2xx index but 201 is in the save, so the second emerald slot shows the locked sprite.
        Assert.Contains(PopUp + "set2Items[1]/iconToggleSprite/sprite sprite=crystal_locked", screen);
        // 101 through 110 are each held at least once, which makes one full amethyst set.
        Assert.Contains(PopUp + "set1SetProgressText \"Krill sets: 1\"", screen);
        Assert.Contains(PopUp + "set1SetEffectText \"Set damage x5, next set x10\"", screen);
        Assert.Contains(PopUp + "set2CrystalEffectText \"Each crystal: +30% Crab damage\"", screen);
        Assert.Contains(PopUp + "fullSetEffectText \"Full set damage x1, next full set x5\"", screen);
        Assert.Contains("PopUpManager/MENU/crystalButtonAlertIcon sprite=alert_icon", screen);

        GameSession.Tap(PopUp + "closeButton");

        // The pattern covers every pop-up alert, including the menu's crystal button.
        Assert.DoesNotMatch("PopUpManager/.*alert_icon", GameSession.Screen);
        // Saved quits the game first, so this reads what closing the pop-up wrote.
        Assert.False((bool)GameSession.Saved("Crystal")["Crystals"]["101"]["New"]);
    }

    [Fact]
    public void ACrystalAcquiredWhileTheMenuIsOpenRaisesItsCrystalAlert()
    {
        GameSession.Start();
        GameSession.Tap("GameManager/uiManager/menuButton");
        Assert.DoesNotMatch("PopUpManager/.*alert_icon", GameSession.Screen);

        // The crystal is added straight through the manager; the open menu must raise its alert
        // without being reopened.
        CrystalManager.Instance.AcquireCrystal(new CrystalData { crystalIndex = 305 });

        Assert.Contains("PopUpManager/MENU/crystalButtonAlertIcon sprite=alert_icon", GameSession.Screen);
    }

    [Fact]
    public void ARerollTradesAMostHeldCrystalForAnotherAndKeepsTheTotal()
    {
        GameSession.Start(SavedGame);
        CrystalManager crystals = CrystalManager.Instance;
        // 201 is the most held, with 3 against 101's 2, so the reroll spends one of it and leaves
        // 2.
        crystals.RerollMaxCrystalToRandom(crystals.GetMaxCrystals(), out CrystalData used, out CrystalData acquired);
        Assert.Equal(201, used.crystalIndex);
        Assert.Equal(2, crystals.GetCrystalDataByIndex(201).crystalCount);
        crystals.RerollMaxCrystalToMinCrystal(crystals.GetMaxCrystals(), crystals.GetMinCrystals(), out used, out acquired);

        // The save totals 2 + 9×1 + 3 = 14 (999 skipped), and each reroll trades one crystal for
        // one, so 14 remains.
        Assert.Equal(14, crystals.TotalCrystalCount);
        // The restart reloads from the save, so the total must also have been written.
        GameSession.Restart();
        Assert.Equal(14, CrystalManager.Instance.TotalCrystalCount);
    }
}
