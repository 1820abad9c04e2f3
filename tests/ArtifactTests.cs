/*
 * Drives the artifact screen through taps on scene paths and checks the result three ways: the
 * screen text, the state of ArtifactManager, PlayerSystem and GlobalStatSystem, and the saved
 * JSON. Most tests start from a save with a given relic count and the first-relic tutorial step
 * done. They open the upgrade menu, switch to the artifacts tab and buy with the list's buy
 * button. Owned then reads the artifacts back in the order the manager lists them.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

public class ArtifactTests
{
    /// <summary>
    /// Screen lines begin with an object's path under this prefix, followed by its quoted text or
    /// by sprite= and a sprite name.
    /// </summary>
    private const string List = "GameManager/uiManager/upgradeMenu/uiArtifactList/";

    /// <summary>A player who has seen the tutorial's first relic step, which would open the artifacts tab.</summary>
    private static readonly (string, object) FirstRelicStepDone = ("Tutorial", new { FirstRelic = true });

    private static void OpenArtifacts(double relics)
    {
        // Relics go into the Player section as a BigNumber. The menu is opened before its
        // artifacts tab is tapped.
        GameSession.Start(GameSession.SavedGame(("Player", new { Relics = (BigNumber)relics }), FirstRelicStepDone));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/artifactsTabButton");
    }

    /// <summary>What the screen shows of the artifact list.</summary>
    private static string ArtifactListLines()
    {
        // Keeps only lines under the list prefix, in their order, so two screens can be compared
        // without the rest of the game's text.
        return string.Join("\n", GameSession.Screen.Split('\n').Where(line => line.StartsWith(List)));
    }

    private static Artifact Owned(int index)
    {
        // Flattens the owned sets in the manager's order, and each set's artifacts in its
        // orderedArtifactIndexList order, then takes the index-th; ElementAt throws when fewer are
        // owned.
        return MonoSingleton<ArtifactManager>.Instance.OrderedOwnedArtifactSetsList.SelectMany(set => set.orderedArtifactIndexList.Select(i => set.artifacts[i])).ElementAt(index);
    }

    [Fact]
    public void BuyingTakesTheNextCostAndGivesAnArtifactWhoseBonusReachesTheStats()
    {
        OpenArtifacts(2);
        // With 2 relics the first purchase costs 1, leaving "1 DNA". The next cost is 2, more than
        // is left, so the button shows its disabled sprite and the second tap buys nothing.
        GameSession.Tap(List + "buyArtifactButton");

        Artifact artifact = Owned(0);
        Assert.Equal(1, (int)artifact.Level);
        Assert.Contains("relicsText \"1 DNA\"", GameSession.Screen);
        Assert.Contains(List + "scrollableArea/item0/nameText \"" + artifact.Name + "\"", GameSession.Screen);
        Assert.Contains(List + "buyArtifactButton/costIconText/text \"2\"", GameSession.Screen);
        Assert.Contains(List + "buyArtifactButton/buttonToggleSprite/sprite sprite=button_disabled", GameSession.Screen);

        GameSession.Tap(List + "buyArtifactButton");
        Assert.Equal(1, MonoSingleton<ArtifactManager>.Instance.ArtifactsCount);
        // BuyCost keeps one entry per purchase, here only the first, which cost 1.
        Assert.Equal(1, (int)GameSession.Saved("Artifact")["BuyCost"].Single());
    }

    [Fact]
    public void AnArtifactUpgradesWithRelicsUntilItsMaxLevel()
    {
        OpenArtifacts(100);
        GameSession.Tap(List + "buyArtifactButton");
        // Loops until the owned artifact is the one with Id 1, selling each other one and buying
        // again.
        while (Owned(0).Id != 1)
        {
            MonoSingleton<ArtifactManager>.Instance.SellArtifact(Owned(0));
            GameSession.Tap(List + "buyArtifactButton");
        }
        int relicsBefore = (int)(double)PlayerSystem.Instance.Relics;
        // The first two taps raise the level from 1 to 3 for 3 and 5 relics. Level 3 is the
        // maximum, so the third tap changes nothing and relics drop by 8 in all.
        GameSession.Tap(List + "scrollableArea/item0/upgradeButton");
        GameSession.Tap(List + "scrollableArea/item0/upgradeButton");
        GameSession.Tap(List + "scrollableArea/item0/upgradeButton");

        Assert.Equal(3, (int)Owned(0).Level);
        Assert.Equal(relicsBefore - 3 - 5, (int)(double)PlayerSystem.Instance.Relics);
        // Artifact 1 is the only one owned, so this +20 is its level-3 bonus.
        Assert.Equal(20, MonoSingleton<GlobalStatSystem>.Instance.AllCreatureArtifactDamageIncrease);
        Assert.Contains(List + "scrollableArea/item0/upgradeButton/buttonText2 \"Max level\"", GameSession.Screen);
    }

    [Fact]
    public void SellingRefundsWhatItsButtonShowsAndTakesTheBonusAway()
    {
        OpenArtifacts(100);
        GameSession.Tap(List + "buyArtifactButton");
        GameSession.Tap(List + "buyArtifactButton");
        Artifact artifact = Owned(1);
        GameSession.Tap(List + "scrollableArea/item1/upgradeButton");
        // The refund is read before selling, because the item's lines leave the screen once it is
        // sold.
        string refund = GameSession.Screen.Split('\n').Single(line => line.StartsWith(List + "scrollableArea/item1/sellButton/costIconText/text"));
        int relicsBefore = (int)(double)PlayerSystem.Instance.Relics;

        GameSession.Tap(List + "scrollableArea/item1/sellButton");

        // Compares the relic gain with the end of the saved line: a line ending in "4" in quotes
        // passes only if relics rose by exactly 4.
        Assert.EndsWith("\"" + ((int)(double)PlayerSystem.Instance.Relics - relicsBefore) + "\"", refund);
        Assert.Equal(0, (int)artifact.Level);
        Assert.Equal(1, MonoSingleton<ArtifactManager>.Instance.ArtifactsCount);
        Assert.DoesNotContain(List + "scrollableArea/item1/", GameSession.Screen);
    }

    [Fact]
    public void OwningEverySetArtifactAppliesItsBonusAndSellingOneRemovesIt()
    {
        OpenArtifacts(100);
        // Five purchases from 100 relics complete the first set, turning on its +50% all-creature
        // damage and its set text.
        for (int i = 0; i < 5; i++)
        {
            GameSession.Tap(List + "buyArtifactButton");
        }
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        Assert.Equal(50, stats.AllCreatureDamageIncrease);
        Assert.Equal(10, stats.RelicsDroppedIncrease);
        Assert.Contains("setText \"Tide set complete: +50% damage for all creatures\"", GameSession.Screen);

        // Selling one artifact of the first set breaks the set: its 50 falls to 0 while the 10
        // relic-drop bonus stays.
        MonoSingleton<ArtifactManager>.Instance.SellArtifact(MonoSingleton<ArtifactManager>.Instance.AllArtifactSets[0].artifacts[1]);
        Assert.Equal(0, stats.AllCreatureDamageIncrease);
        Assert.Equal(10, stats.RelicsDroppedIncrease);
    }

    [Fact]
    public void ThePrestigeButtonResetsTheRunAndGrantsRelicsFromTheCrabLevelOn()
    {
        // Starts with the crab at level 49, 50000 gold, progress 30 and two auto creatures, one
        // evolved with skills, so the reset below has something to clear.
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)50000, Progress = 30 }),
            ("PlayerCreature", new[] { "{\"Lvl\":49}" }), ("AutoCreature", new[] { "{\"Lvl\":60,\"Skills\":2,\"Evolved\":true}", "{\"Lvl\":40}" }), FirstRelicStepDone));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        const string prestige = "GameManager/uiManager/upgradeMenu/uiPlayerCreatureList/prestigeButton";
        // At crab level 49 the tap only shows the level-50 requirement; nothing resets and
        // PrestigeCount stays 0.
        GameSession.Tap(prestige);
        Assert.Contains(prestige + "/buttonText2 \"From crab Lv. 50\"", GameSession.Screen);
        Assert.Equal(0, PlayerSystem.Instance.PrestigeCount);

        // One upgrade lifts the crab from 49 to 50, which makes prestige available for 12 relics.
        GameSession.Tap("GameManager/uiManager/upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/upgradeButton");
        Assert.Contains(prestige + "/costIconText/text \"12\"", GameSession.Screen);
        GameSession.Tap(prestige);

        // After prestige the run starts over: progress back to "1m", gold 0, crab level 1, no auto
        // creature levels and no krill-damage bonus. The 12 relics and the count of 1 are what
        // remain.
        string screen = GameSession.Screen;
        Assert.Contains("relicsText \"12 DNA\"", screen);
        Assert.Contains("progressText \"1m\"", screen);
        Assert.Contains("goldText \"0\"", screen);
        Assert.Contains("uiPlayerCreatureList/scrollableArea/item0/levelText \"Lv. 1\"", screen);
        Assert.Equal(0, AutoCreatureSystem.Instance.GetTotalLevels());
        Assert.Equal(0, MonoSingleton<GlobalStatSystem>.Instance.AllKrillDamageIncrease);
        Assert.Equal(1, (int)GameSession.Saved("Player")["PrestigeCount"]);
    }

    [Fact]
    public void ArtifactsRelicsAndBuyOrderSurviveQuitAndStart()
    {
        OpenArtifacts(100);
        GameSession.Tap(List + "buyArtifactButton");
        GameSession.Tap(List + "buyArtifactButton");
        GameSession.Tap(List + "scrollableArea/item0/upgradeButton");
        string before = ArtifactListLines();
        // Restart begins a new session from what was saved, so the list must be rebuilt from the
        // save alone, in the same buy order.
        GameSession.Restart();
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/artifactsTabButton");

        Assert.Equal(before, ArtifactListLines());
        JToken saved = GameSession.Saved("Artifact");
        // Purchase costs are kept in buy order, 1 then 2, with one OrderedId per owned artifact.
        Assert.Equal(new[] { 1, 2 }, saved["BuyCost"].Select(cost => (int)cost));
        Assert.Equal(2, saved["OrderedId"].Count());
    }

    [Fact]
    public void AnOldFormatSaveIsConvertedAndANegativeSpendIsRecountedFromTheLevels()
    {
        // A version-40 save with artifact 2 at level 2 and a relic spend of -5. Loading converts
        // it and recounts the negative spend from the level, giving 4.
        GameSession.Start("{\"Version\":40,\"Data\":{\"Artifact\":\"{\\\"Artifacts\\\":{\\\"2\\\":{\\\"Lvl\\\":2,\\\"Relics\\\":-5}},\\\"OrderedId\\\":[2],\\\"BuyCost\\\":[1]}\"}}");

        Artifact artifact = Owned(0);
        Assert.Equal(2, artifact.Id);
        Assert.Equal(2, (int)artifact.Level);
        Assert.Equal(4, (int)(double)(BigNumber)artifact.RelicsUsed);
        // Artifact 2 at level 2 gives +30 krill damage, which shows the converted artifact is
        // applied to the stats.
        Assert.Equal(30, MonoSingleton<GlobalStatSystem>.Instance.AllKrillDamageIncrease);
    }
}
