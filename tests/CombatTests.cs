/*
 * Plays combat through screen touches and game time. GameSession.Touch taps at screen pixels and
 * Wait advances the engine loop. Each test then reads the screen text, the creatures
 * CreatureSpawnManager has active, or the saved statistics.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    [Fact]
    public void TouchedCrabsKillTheMonsterWhoseGoldReachesTheWalletAndTheNextComes()
    {
        GameSession.Start();
        GameSession.Touch(540, 300);
        GameSession.Wait(1.9f);
        // A damage number, or a critical one.
        Assert.Matches("pools\\[[78]\\]/prefab\\(Clone\\) \"[12]\"", GameSession.Screen);

        // These 40 touches 0.2 s apart, plus the first, make the 41 clicks in the saved
        // statistics. The 3 s wait comes before the screen and save are read.
        for (int i = 0; i < 40; i++)
        {
            GameSession.Touch(540, 300);
            GameSession.Wait(0.2f);
        }
        GameSession.Wait(3f);

        string screen = GameSession.Screen;
        // The distance and gold texts must have moved off their starting values of "1m" and "0".
        Assert.DoesNotContain("progressText \"1m\"", screen);
        Assert.DoesNotContain("goldText \"0\"", screen);
        Assert.Equal(41, (int)GameSession.Saved("Statistics")["AccumulatedClicks"]);
        Assert.True((int)GameSession.Saved("Statistics")["AccumulatedMonsterKills"] >= 1);
        Assert.True((int)GameSession.Saved("Player")["Progress"] >= 2);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void ACrabTouchedAboveTheMonsterSwimsOffWithoutHarm()
    {
        GameSession.Start();
        // A crab touched this high, above the monster, harms nothing: within a second none is
        // active and the monster keeps its full 10 of 10.
        GameSession.Touch(540, 1800);
        GameSession.Wait(1f);

        Assert.Empty(MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures);
        Assert.Contains("monsterHealthText \"10/10\"", GameSession.Screen);
    }

    [Fact]
    public void ABossNotKilledInTimeGivesWayToTheLevelBelowUntilItIsFoughtAgain()
    {
        // Progress 5 holds a boss with 105 HP. After its 30 seconds, a 17 HP monster takes its
        // place; the fight-boss button brings the boss back with the timer full at 30.0.
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 5 })));
        Assert.Contains("monsterHealthText \"105/105\"", GameSession.Screen);

        GameSession.Wait(30f);
        Assert.Contains("monsterHealthText \"17/17\"", GameSession.Screen);
        GameSession.Tap("GameManager/uiManager/fightBossButton");
        Assert.Contains("monsterHealthText \"105/105\"", GameSession.Screen);
        Assert.Contains("bossTimerText \"30.0\"", GameSession.Screen);
    }

    [Fact]
    public void ACrackerBombExplodesOnItsTimerAndKillsTheCreaturesInItsRadius()
    {
        GameSession.Start();
        // Lowers the krill dodge stat by 10 before spawning, so the expected kills don't depend on
        // a dodge roll.
        MonoSingleton<GlobalStatSystem>.Instance.AddStat(new Stat(Stat.Type.AllKrillDodgeChanceIncrease, -10));
        // Two creatures start from the same touch point and a third 400 pixels to the left.
        // Stopping their movement keeps them where the radius test expects them.
        GameSession.Touch(540, 100);
        GameSession.Touch(540, 100);
        GameSession.Touch(140, 100);
        Creature[] creatures = MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.ToArray();
        foreach (Creature creature in creatures)
        {
            creature.DisableMovement();
        }

        CrackerBomb bomb = new GameObject("Bomb").AddComponent<CrackerBomb>();
        bomb.radius = 100f;
        // Launched from (0, 500, 0) at the first creature with 0 as its last argument. It must not
        // have exploded at 1.5 s. By 2.1 s the first two creatures are gone, the third remains and
        // the bomb has deactivated itself.
        bomb.LaunchBomb(new Vector3(0f, 500f, 0f), creatures[0].Transform.position, 0f);
        GameSession.Wait(1.5f);
        Assert.All(creatures, creature => Assert.True(creature.gameObject.activeSelf));

        GameSession.Wait(0.6f);
        Assert.False(creatures[0].gameObject.activeSelf);
        Assert.False(creatures[1].gameObject.activeSelf);
        Assert.True(creatures[2].gameObject.activeSelf);
        Assert.False(bomb.gameObject.activeSelf);
    }
}
