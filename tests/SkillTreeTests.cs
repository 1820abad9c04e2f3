/*
 * Drives the skill tree through a running game session: each test seeds the Skill save section,
 * taps interface paths, and reads the rendered screen text and the saved JSON. Together they check
 * point spending, lab levels, shop purchases, persistence across restart and prestige, and drift
 * during offline time. StartWithSkillPoints opens the tree on its shop tab, so tests that need the
 * lab must tap labButton afterwards.
 */
using Xunit;

public class SkillTreeTests
{
    private const string Tree = "SkillTreeManager/skillTreeObject/";
    private const string Lab = Tree + "labTab/";

    private static void StartWithSkillPoints(int points)
    {
        // Seeds only the skill point count, so every lab level starts at 0.
        GameSession.Start(GameSession.SavedGame(("Skill", new { SkillPoints = points })));
        GameSession.Tap("GameManager/uiManager/openSkillTreeButton");
    }

    [Fact]
    public void TheHudButtonOpensTheTreeWhoseTabsSwitchBetweenTheShopAndTheLab()
    {
        StartWithSkillPoints(0);
        Assert.Contains(Tree + "treeTab/item0/nameText \"Ninja Genes\"", GameSession.Screen);
        Assert.DoesNotContain(Lab, GameSession.Screen);

        GameSession.Tap(Tree + "labButton");
        Assert.Contains(Lab + "labUpgradeUI/nameText \"Amethyst Genes\"", GameSession.Screen);
        Assert.DoesNotContain(Tree + "treeTab", GameSession.Screen);

        // The tutorial is called directly on the manager instance, not reached through a tap.
        SkillTreeManager.Instance.ShowTutorialPopUp1();
        Assert.Contains("SkillTreeManager/skillTreeTutorialPopUp/titleText \"Gene Tree\"", GameSession.Screen);
        Assert.Contains("SkillTreeManager/skillTreeTutorialPopUp/skillTreeIcon sprite=skilltree_icon", GameSession.Screen);
    }

    [Fact]
    public void AGeneLabUpgradeSpendsItsPointsUpToItsMaxLevelAndRaisesItsFamilysDamage()
    {
        StartWithSkillPoints(4);
        GameSession.Tap(Tree + "labButton");
        // Four points and four taps: the lab item stops at Lv. 3, so the fourth tap is refused and
        // one point is left, as the asserts below check.
        for (int i = 0; i < 4; i++)
        {
            GameSession.Tap(Lab + "labUpgradeUI/upgradeButton");
        }

        string screen = GameSession.Screen;
        Assert.Contains(Lab + "labUpgradeUI/levelText \"Lv. 3\"", screen);
        Assert.Contains(Lab + "labUpgradeUI/descriptionText \"+30% Krill damage\"", screen);
        Assert.Contains(Tree + "skillPointsText \"1\"", screen);
        // The first slot's FinalDamage is 1.3, the +30% of three levels at 10% each, compared to
        // three decimal places.
        Assert.Equal(1.3, (double)PlayerCreatureSystem.Instance.CreatureSlots[0].FinalDamage, 3);

        // The garnet genes cost 3 points a level.
        GameSession.Tap(Lab + "item2");
        GameSession.Tap(Lab + "labUpgradeUI/upgradeButton");
        // With one point left, the three-point level is refused, so the level stays 0 and the
        // saved count stays 1.
        Assert.Contains(Lab + "labUpgradeUI/levelText \"Lv. 0\"", GameSession.Screen);
        Assert.Equal(1, (int)GameSession.Saved("Skill")["SkillPoints"]);
    }

    [Fact]
    public void ASkillShopItemIsBoughtWithPointsAndGivesWhatItSaysAndIsRefusedWithoutThem()
    {
        StartWithSkillPoints(7);
        GameSession.Tap(Tree + "treeTab/item0/buyButton");
        // Buying costs 5 of the 7 points, as the saved 2 below shows; progress is read after three
        // seconds.
        GameSession.Wait(3f);
        Assert.Contains("GameManager/uiManager/progressText \"2m\"", GameSession.Screen);

        // With 2 points left, the second purchase is refused, so progress still reads 2m and the
        // points stay 2.
        GameSession.Tap(Tree + "treeTab/item0/buyButton");
        GameSession.Wait(3f);
        Assert.Contains("GameManager/uiManager/progressText \"2m\"", GameSession.Screen);
        Assert.Equal(2, (int)GameSession.Saved("Skill")["SkillPoints"]);
    }

    [Fact]
    public void SkillPointsAndLevelsSurviveQuitAndStartAndAPrestige()
    {
        StartWithSkillPoints(3);
        GameSession.Tap(Tree + "labButton");
        GameSession.Tap(Lab + "labUpgradeUI/upgradeButton");
        // Restart quits and starts from the save, so Lv. 1 and the 2 remaining points come back
        // from it.
        GameSession.Restart();
        GameSession.Tap("GameManager/uiManager/openSkillTreeButton");
        GameSession.Tap(Tree + "labButton");

        Assert.Contains(Lab + "labUpgradeUI/levelText \"Lv. 1\"", GameSession.Screen);
        Assert.Contains(Tree + "skillPointsText \"2\"", GameSession.Screen);
        // A prestige keeps the lab level, so damage stays 1.1, one level's +10%.
        GameManager.Instance.Prestige(true, false);
        Assert.Equal(1.1, (double)PlayerCreatureSystem.Instance.CreatureSlots[0].FinalDamage, 3);
    }

    [Fact]
    public void TheDriftGenesBonusIsAppliedOnceMoreAfterAPrestigeAndNotAddedTwice()
    {
        GameSession.Start(GameSession.SavedGame(("Skill", new { Levels = new { driftgenes = 1 } })));
        // Read once after start as the baseline; two prestiges must leave it equal, neither
        // doubled nor lost.
        int driftGenes = MonoSingleton<GlobalStatSystem>.Instance.IdleAutoAdvanceProgress;
        Assert.True(driftGenes > 0);
        GameManager.Instance.Prestige(true, false);
        GameManager.Instance.Prestige(true, false);
        Assert.Equal(driftGenes, MonoSingleton<GlobalStatSystem>.Instance.IdleAutoAdvanceProgress);
    }

    [Fact]
    public void TheDriftGenesSwimTheQueensOnForEachHourAwayToTheMonsterOfTheNewDistanceAsTheOfflineProgressPopUpTells()
    {
        // Saved three hours ago at 5m, with one automatic creature at level 10 and driftgenes at
        // level 1.
        GameSession.Start(GameSession.SavedGame(("Player", new { SaveTime = System.DateTime.UtcNow.AddHours(-3), Progress = 5 }),
            ("AutoCreature", new[] { "{\"Lvl\":10}" }), ("Skill", new { Levels = new { driftgenes = 1 } })));
        // Three hours give 30m, 10m an hour, taking progress from 5m to 35m; the message is
        // matched only up to its start.
        Assert.Contains("offlineProgressPopUp/messageText \"While you were away your queens swam 30m and earned 102.", GameSession.Screen);
        Assert.Contains("progressText \"35m\"", GameSession.Screen);
        Assert.Contains("monsterHealthText \"24.61K/24.61K\"", GameSession.Screen);
    }
}
