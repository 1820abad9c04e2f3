/*
 * Tests cover the upgrade menu: the crab's cost and level, hiring a reef crab and a queen, a
 * queen's skills and evolution, and bulk levelling. They also check what survives a restart or an
 * ecdysis, and the premium button's cost sprite. Saves hold PlayerCreature and AutoCreature as
 * arrays of JSON strings, one per slot. QueenSave therefore serializes the queen into such a
 * string, and the tests parse saved slots back with JObject.Parse. OpenQueens opens the upgrade
 * menu and then its queen tab, which must happen before any queen button is on screen.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class CreatureUpgradeTests
{
    /// <summary>
    /// item0 of the player list is the crab and item1 the reef crab; item0 of the auto list is the
    /// Hermit Queen.
    /// </summary>
    private const string Crab = "GameManager/uiManager/upgradeMenu/uiPlayerCreatureList/scrollableArea/item0/";
    private const string ReefCrab = "GameManager/uiManager/upgradeMenu/uiPlayerCreatureList/scrollableArea/item1/";
    private const string Queen = "GameManager/uiManager/upgradeMenu/uiAutoCreatureList/scrollableArea/item0/";

    private static string QueenSave(object queen, double gold)
    {
        // Gold is cast to BigNumber, and the queen becomes the only AutoCreature slot.
        return GameSession.SavedGame(("Player", new { Gold = (BigNumber)gold }), ("AutoCreature", new[] { JsonConvert.SerializeObject(queen) }));
    }

    private static void OpenQueens()
    {
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap("GameManager/uiManager/upgradeMenu/openQueenTabButton");
    }

    [Fact]
    public void TheCrabsUpgradeTakesItsCostAndRaisesItsDamageUntilTheGoldRunsOut()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)10 })));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        // With 10 gold the first upgrade costs 6.
        Assert.Contains(Crab + "upgradeButton/goldIconText/text \"6\"", GameSession.Screen);

        GameSession.Tap(Crab + "upgradeButton");
        string screen = GameSession.Screen;
        Assert.Contains(Crab + "levelText \"Lv. 2\"", screen);
        Assert.Contains(Crab + "damageText \"2 damage\"", screen);
        // 10 - 6 leaves 4 gold; the button turns disabled and the second tap changes nothing.
        Assert.Contains("goldText \"4\"", screen);
        Assert.Contains(Crab + "upgradeButton/buttonToggleSprite/sprite sprite=button_disabled", screen);

        GameSession.Tap(Crab + "upgradeButton");
        Assert.Contains(Crab + "levelText \"Lv. 2\"", GameSession.Screen);
        // The slot is stored as a JSON string, so it is parsed again to read Lvl.
        Assert.Equal(2, (int)JObject.Parse((string)GameSession.Saved("PlayerCreature")[0])["Lvl"]);
    }

    [Fact]
    public void AHiredReefCrabShowsItsLevelAndStillFightsAfterARestart()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)1000 })));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        GameSession.Tap(ReefCrab + "upgradeButton");
        Assert.Contains(ReefCrab + "upgradeButton/upgradeText \"Level up\"", GameSession.Screen);

        GameSession.Restart();
        // The restart must keep the hire: the reef crab's spawned clone is on screen, and its row
        // still reads Lv. 1 with Level up.
        GameSession.Touch(540, 300);
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        string screen = GameSession.Screen;
        Assert.Contains("CreatureSpawnManager/ReefCrab(Clone)/sprite sprite=reef_crab", screen);
        Assert.Contains(ReefCrab + "levelText \"Lv. 1\"", screen);
        Assert.Contains(ReefCrab + "upgradeButton/upgradeText \"Level up\"", screen);
    }

    [Fact]
    public void ACostShowsItsWholeNumberThoughTheFormulaFallsJustShort()
    {
        GameSession.Start(GameSession.SavedGame(("PlayerCreature", new[] { "{\"Lvl\":33}" })));
        GameSession.Tap("GameManager/uiManager/openUpgradeMenuButton");
        // At level 33 the cost formula falls just short of a whole number, yet the button must
        // still show 116.
        Assert.Contains(Crab + "upgradeButton/goldIconText/text \"116\"", GameSession.Screen);
    }

    [Fact]
    public void AHiredQueenShowsHerBannerAndSpawnsOnHerOwn()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)60 })));
        OpenQueens();
        // Before hiring, the queen's thumbnail is grayscale and the queen tab shows an alert.
        Assert.Contains(Queen + "creatureThumbnailSprite sprite=queen_hermit_thumb_grayscale", GameSession.Screen);
        Assert.Contains("openQueenTabButton/queenTabAlertIcon sprite=alert_icon", GameSession.Screen);

        GameSession.Tap(Queen + "upgradeButton");
        string screen = GameSession.Screen;
        Assert.Contains("crabUnlockedMessage/messageText \"Hermit Queen joins you!\"", screen);
        Assert.Contains(Queen + "levelText \"Lv. 1\"", screen);
        // 60 - 50 leaves 10 gold, so hiring cost 50.
        Assert.Contains("goldText \"10\"", screen);
        Assert.DoesNotContain("queenTabAlertIcon", screen);

        GameSession.Wait(2.1f);
        // After 2.1 seconds two Hermit Queen creatures are active at once, counted through their
        // origin slot's name.
        Assert.Equal(2, MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.FindAll(creature => creature.OriginCreatureSlot.CreatureName == "Hermit Queen").Count);
        Assert.Contains("CreatureSpawnManager/Queen(Clone)/sprite sprite=queen_hermit", GameSession.Screen);
    }

    [Fact]
    public void AQueenLearnsHerSkillThenEvolvesIntoHerSecondSkin()
    {
        GameSession.Start(QueenSave(new { Lvl = 50, Skills = 1 }, 100000));
        OpenQueens();
        // A level-50 queen with one skill deals 200 a second; the second skill lifts this to 210,
        // and evolving doubles that to 420.
        Assert.Contains(Queen + "damageText \"200 damage a second\"", GameSession.Screen);

        GameSession.Tap(Queen + "learnSkillButton");
        Assert.Contains(Queen + "damageText \"210 damage a second\"", GameSession.Screen);
        GameSession.Tap(Queen + "evolveButton");
        // The wait lets the evolution finish before the damage and skin are read.
        GameSession.Wait(2.1f);

        string screen = GameSession.Screen;
        Assert.Contains(Queen + "damageText \"420 damage a second\"", screen);
        Assert.Contains(Queen + "evolvedFrameObject sprite=queen_frame_evolved", screen);
        Assert.Contains("CreatureSpawnManager/Queen(Clone)/sprite sprite=queen_hermit_evolved", screen);
        JObject saved = JObject.Parse((string)GameSession.Saved("AutoCreature")[0]);
        Assert.Equal(2, (int)saved["Skills"]);
        Assert.True((bool)saved["Evolved"]);
    }

    [Fact]
    public void AnEcdysisTakesBackTheQueensLearnedSkills()
    {
        // Three queen slots; the third, at level 10 with one skill, has 50 damage against bosses.
        GameSession.Start(GameSession.SavedGame(("AutoCreature", new[] { "{\"Lvl\":0}", "{\"Lvl\":0}", "{\"Lvl\":10,\"Skills\":1}" })));
        AutoCreatureSlot abyssQueen = AutoCreatureSystem.Instance.CreatureSlots[2];
        Assert.Equal(50, abyssQueen.DamageVsBoss);
        // The slot object fetched before Prestige is read again after it, so its own DamageVsBoss
        // falls to 0.
        GameManager.Instance.Prestige(true, false);
        Assert.Equal(0, abyssQueen.DamageVsBoss);
    }

    [Fact]
    public void ASkillWithoutTheGoldCannotBeLearned()
    {
        GameSession.Start(QueenSave(new { Lvl = 10 }, 100));
        OpenQueens();
        Assert.Contains(Queen + "learnSkillButton/buttonToggleSprite/sprite sprite=button_disabled", GameSession.Screen);

        GameSession.Tap(Queen + "learnSkillButton");
        // The save gave no Skills, and after the disabled tap the value still reads 0.
        Assert.Equal(0, (int)JObject.Parse((string)GameSession.Saved("AutoCreature")[0])["Skills"]);
    }

    [Fact]
    public void BulkLevelsBeforeEvolvingStopAtTheEvolveLevel()
    {
        // Level 45 with two skills and 10 million gold; two single upgrades reach 47, then the
        // first bulk button stops at the evolve level, 50.
        GameSession.Start(QueenSave(new { Lvl = 45, Skills = 2 }, 1e7));
        OpenQueens();
        GameSession.Tap(Queen + "upgradeButton");
        GameSession.Tap(Queen + "upgradeButton");
        GameSession.Tap(Queen + "extraUpgradeButtonsContainer/extraUpgradeButtons[0]");

        Assert.Contains(Queen + "levelText \"Lv. 50\"", GameSession.Screen);
        // The [tap] mark shows the evolve button is now tappable.
        Assert.Contains(Queen + "evolveButton [tap]", GameSession.Screen);
    }

    [Fact]
    public void LevelsSkillsEvolutionGoldAndProgressSurviveQuitAndStart()
    {
        GameSession.Start(GameSession.SavedGame(("Player", new { Gold = (BigNumber)1234, Progress = 3 }),
            ("PlayerCreature", new[] { "{\"Lvl\":7}" }), ("AutoCreature", new[] { "{\"Lvl\":60,\"Skills\":2,\"Evolved\":true}", "{\"Lvl\":3}" })));
        // Restart straight after Start makes every checked value come from the reloaded save.
        GameSession.Restart();
        OpenQueens();

        string screen = GameSession.Screen;
        // 1234 gold shows as 1.23K, and progress 3 as 3m.
        Assert.Contains("goldText \"1.23K\"", screen);
        Assert.Contains("progressText \"3m\"", screen);
        Assert.Contains(Queen + "evolvedFrameObject sprite=queen_frame_evolved", screen);
        Assert.Contains(Queen + "levelText \"Lv. 60\"", screen);
        Assert.Contains("scrollableArea/item1/levelText \"Lv. 3\"", screen);
        // The crab's level 7 and the queen's 2 skills are also read from the systems' slots, not
        // only from the screen.
        Assert.Equal(7, (int)PlayerCreatureSystem.Instance.CreatureSlots[0].Level);
        Assert.Equal(2, AutoCreatureSystem.Instance.CreatureSlots[0].CurrentSkillUnlock);
    }

    [Fact]
    public void APremiumButtonsCostBackgroundFollowsItsEnabledState()
    {
        GameSession.Start();
        UpgradePremiumButton button = new GameObject("Premium").AddComponent<UpgradePremiumButton>();
        // Only the disabled sprite name is set, so the assert can tell it apart from the name
        // shown before.
        button.costBackgroundSprite.disabledSpriteName = "cost_disabled";

        button.IsEnabled = false;
        // Turning IsEnabled off swaps the cost background to that disabled sprite.
        Assert.Equal("cost_disabled", button.costBackgroundSprite.sprite.SpriteName);
    }
}
