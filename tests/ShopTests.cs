/*
 * Exercises the upgrade menu's shop and the gem offers: gem items bought with Buy, the choice of
 * packs when gems run short, real-money purchases answered through IAPAgent, restoring purchases
 * after GameSession.Reinstall, and the VIP subscription's daily gems. IAPAgent.AnswerNextPaid
 * makes the next store request succeed; in the purchase and restore tests, a request made without
 * it gives nothing. Checks read both the live systems and the saved Player section.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class ShopTests
{
    private const string Shop = "GameManager/uiManager/upgradeMenu/uiShop/";

    private static void OpenShop()
    {
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/openShopTabButton");
    }

    /// <summary>Taps the buy button of the shop item of that name twice: once to ask, once to confirm.</summary>
    private static void Buy(string name)
    {
        // Finds the item by its name text under the scrollable area and takes its path as the line
        // up to /nameText; First throws if no item has that name.
        string line = GameSession.Screen.Split('\n').First(l => l.StartsWith(Shop + "scrollableArea/") && l.EndsWith("/nameText \"" + name + "\""));
        string item = line.Substring(0, line.IndexOf("/nameText"));
        // The first tap asks; the second confirms.
        GameSession.Tap(item + "/buyButton");
        GameSession.Tap(item + "/buyButton");
    }

    [Fact]
    public void AGemItemTakesItsPriceAndGivesWhatItSaysAndWithoutTheGemsOffersPacks()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gems = 60, Progress = 41 })));
        OpenShop();
        Buy("Killer Crab");
        GameSession.Wait(0.6f);
        // After the wait lets the gem text catch up, Killer Crab has taken 50 of the 60 gems,
        // leaving 10, and progress has gone from 41 to 42.
        Assert.Contains("gemText \"10\"", GameSession.Screen);
        Assert.Equal(42, (int)PlayerSystem.Instance.Progress);

        Buy("Tapper Crab");
        // The remaining 10 gems don't cover Tapper Crab, so the not-enough-gems pop-up offers
        // Handful of Pearls first, and the save keeps its 10 gems.
        Assert.Contains("NOT_ENOUGH_GEM/items[0]/descriptionText \"Handful of Pearls\"", GameSession.Screen);
        Assert.Equal(10, (int)GameSession.Saved("Player")["Gems"]);
    }

    [Fact]
    public void TemporalFluxEndsTheCooldownsAndAbilityBurstActivatesEverySkill()
    {
        // All five power-ups are at level 1 with 50 cooldown left.
        PowerUpSaveData coolingDown = new PowerUpSaveData { Level = 1, Cooldown = 50 };
        GameSession.Start(GameSession.SavedGame(("Player", new { Gems = 100, PrestigeCount = 1 }),
            ("PowerUp", new { SaveTime = DateTime.UtcNow, PowerUps = Enumerable.Repeat(coolingDown, 5) })));
        OpenShop();
        // The description is matched at any item index, since the test does not fix where that
        // item sits.
        Assert.Matches("scrollableArea/item\\d+/descriptionText \"Gold worth 100 monsters at once\"", GameSession.Screen);
        Buy("Temporal Flux");
        GameSession.Wait(1f);
        // No time text on the first skill button means its cooldown has ended, and a tap then
        // activates the skill.
        Assert.DoesNotContain("skillButtons[0]/timeText", GameSession.Screen);
        GameSession.Tap("PowerUpManager/skillButtons[0]");
        Assert.True(PowerUpManager.Instance.powerUps[0].IsActive);

        Buy("Ability Burst");
        GameSession.Wait(1f);
        Assert.All(PowerUpManager.Instance.powerUps, powerUp => Assert.True(powerUp.IsActive));
    }

    [Fact]
    public void ThePackThatCoversTheShortfallExactlyIsJustEnoughBesideTheMostPopularOrTheBestValue()
    {
        GameSession.Start();
        // A 180-gem shortfall is covered exactly by the 180-pearl pack, which is shown first, with
        // the most popular Bag of Pearls beside it.
        UIManager.Instance.ShowNotEnoughGemPopUp(180);
        Assert.Contains("NOT_ENOUGH_GEM/items[0]/quantityText \"180 pearls\"", GameSession.Screen);
        Assert.Contains("NOT_ENOUGH_GEM/items[1]/nameText \"Most popular\"", GameSession.Screen);
        Assert.Contains("NOT_ENOUGH_GEM/items[1]/descriptionText \"Bag of Pearls\"", GameSession.Screen);

        // For 1200, the Bag of Pearls is the just-enough pack, so the second slot shows Best value
        // rather than the same bag again.
        UIManager.Instance.ShowNotEnoughGemPopUp(1200);
        Assert.Contains("NOT_ENOUGH_GEM/items[0]/descriptionText \"Bag of Pearls\"", GameSession.Screen);
        Assert.Contains("NOT_ENOUGH_GEM/items[1]/nameText \"Best value\"", GameSession.Screen);
        Assert.DoesNotContain("NOT_ENOUGH_GEM/items[1]/descriptionText \"Bag of Pearls\"", GameSession.Screen);
    }

    [Fact]
    public void ARealMoneyPurchaseGivesNothingUnpaidAndItsItemsOncePaid()
    {
        GameSession.Start();
        OpenShop();
        Buy("Handful of Pearls");
        // Without a paid answer, the store fails with error 2, the processing overlay is taken
        // down and no gems are given.
        Assert.Contains("generalMessagePopUp/descriptionText \"Please try again in a moment. (error 2)\"", GameSession.Screen);
        Assert.DoesNotContain("processingOverlay", GameSession.Screen);
        Assert.Equal(0, (int)PlayerSystem.Instance.Gems);

        IAPAgent.Instance.AnswerNextPaid();
        Buy("Handful of Pearls");
        // Two seconds for the payment to complete and the 180 pearls to be added.
        GameSession.Wait(2f);
        Assert.Contains("gemText \"180\"", GameSession.Screen);
        // The paid pearls leave no entry in the store's owned list.
        Assert.Equal("[]", File.ReadAllText(Path.Combine(GameSession.Folder, "Store", "Owned.json")));
        Assert.Equal(180, (int)GameSession.Saved("Player")["Gems"]);
    }

    [Fact]
    public void RestorePurchasesGivesBackWhatTheStoreAccountOwnsOncePaid()
    {
        GameSession.Start();
        IAPAgent.Instance.AnswerNextPaid();
        // Buys the crab bundle by its store id directly through ShopManager.
        ShopManager.Instance.RequestItemPurchase(ShopManager.Instance.FindItem("com.evmevan.crabwar.bundle.evmevancrab"), null, null);
        Assert.True(SpecialCreatureSystem.Instance.CheckHasEvmevanCrabs());
        GameSession.Reinstall();
        OpenShop();

        GameSession.Tap(Shop + "restorePurchasesButton");
        // A restore without a paid answer brings nothing back.
        Assert.False(SpecialCreatureSystem.Instance.CheckHasEvmevanCrabs());
        IAPAgent.Instance.AnswerNextPaid();
        GameSession.Tap(Shop + "restorePurchasesButton");
        GameSession.Wait(0.1f);
        // Once the store answers, the bundle's crab returns along with 180 gems.
        Assert.True(SpecialCreatureSystem.Instance.CheckHasEvmevanCrabs());
        Assert.Equal(180, (int)PlayerSystem.Instance.Gems);
    }

    [Fact]
    public void AnActiveVipCollectsEachNewDaysGemsAndItsRowShowsTheDay()
    {
        GameSession.Start();
        IAPAgent.Instance.AnswerNextPaid();
        GameSession.Tap("GameManager/uiManager/vipSubscriptionOfferButton");
        GameSession.Tap("GameManager/uiManager/vipSubscriptionOfferPopUp/buyButton");
        GameSession.Restart();
        // After buying VIP, a Restart collects the first day's 250 gems.
        Assert.Equal(250, (int)PlayerSystem.Instance.Gems);

        // A VIP subscription that began three days ago, with one day collected.
        GameSession.Start(GameSession.SavedGame(("Shop", new { VipData = new { StartDate = DateTime.UtcNow.AddDays(-3), Days = 1 } })));
        OpenShop();
        // Opening the shop collects the three days not yet taken, 3 × 250 = 750, and the row shows
        // Day 4.
        Assert.Equal(750, (int)PlayerSystem.Instance.Gems);
        Assert.Contains(Shop + "vipPackListItem/dayText \"Day 4\"", GameSession.Screen);
    }

    [Fact]
    public void TheOfferPopUpsShowTheirCountdownAndPriceAndTheBundleGivesItsGems()
    {
        GameSession.Start();
        GameSession.Tap("GameManager/uiManager/pearlValuePackOfferButton");
        // A fresh offer shows its full 48-hour countdown.
        Assert.Contains("pearlValuePackOfferPopUp/timeText \"48:00:00\"", GameSession.Screen);
        Assert.Contains("pearlValuePackOfferPopUp/buyButton/priceText \"$4.99\"", GameSession.Screen);
        GameSession.Tap("GameManager/uiManager/pearlValuePackOfferPopUp/closeButton");

        GameSession.Tap("GameManager/uiManager/superBundleOfferButton");
        // SecondsToHourMinutesString turns the seconds left until the bundle's fixed end into text
        // with the hours before the first colon.
        string remaining = DateTimeEx.SecondsToHourMinutesString((new DateTime(2027, 12, 31, 0, 0, 0, DateTimeKind.Utc) - DateTime.UtcNow).TotalSeconds);
        // The hours left, which the seconds the test takes do not change but at an hour's turn.
        Assert.Contains("superBundleOfferPopUp/timeText \"" + remaining.Substring(0, remaining.IndexOf(':') + 1), GameSession.Screen);
        Assert.Contains("superBundleOfferPopUp/buyButton/priceText \"$19.99\"", GameSession.Screen);

        IAPAgent.Instance.AnswerNextPaid();
        GameSession.Tap("GameManager/uiManager/superBundleOfferPopUp/buyButton");
        GameSession.Wait(6f);
        // The bundle's 6,000 gems are shown with a thousands separator, its offer button is
        // removed and auto-play effects are turned on.
        Assert.Contains("gemText \"6,000\"", GameSession.Screen);
        Assert.DoesNotContain("superBundleOfferButton", GameSession.Screen);
        Assert.True(GameManager.Instance.AutoPlayEffects);
    }

    [Fact]
    public void TheVipRowCollectsADayReachedDuringPlayOnceAndThenSaysItIsCollected()
    {
        GameSession.Start();
        IAPAgent.Instance.AnswerNextPaid();
        GameSession.Tap("GameManager/uiManager/vipSubscriptionOfferButton");
        GameSession.Tap("GameManager/uiManager/vipSubscriptionOfferPopUp/buyButton");
        OpenShop();
        // action2Button on the VIP row collects today's VIP pearls.
        GameSession.Tap(Shop + "vipPackListItem/action2Button");
        GameSession.Wait(2f);
        Assert.Contains("VIP_PACK_CLAIM/messageText \"You collected 250 VIP pearls!\"", GameSession.Screen);
        Assert.Contains("gemText \"250\"", GameSession.Screen);

        GameSession.Tap("PopUpManager/VIP_PACK_CLAIM/closeButton");
        GameSession.Tap(Shop + "vipPackListItem/action2Button");
        // A second tap on the same day collects nothing and says so, and the save keeps its 250
        // gems.
        Assert.Contains("VIP_PACK_CLAIM/messageText \"Today's VIP pearls are already collected. Come back tomorrow!\"", GameSession.Screen);
        Assert.Equal(250, (int)GameSession.Saved("Player")["Gems"]);
    }
}
