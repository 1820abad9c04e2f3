/*
 * Checks GlobalStatSystem totals, both from bonuses added directly and from acquired crystals,
 * while recording the OnStatsChanged and OnNewSetCompleted events.
 */
using System.Collections.Generic;
using Xunit;

public class StatTests
{
    [Fact]
    public void AddingAndRemovingABonusChangesTheTotalAndTellsListeners()
    {
        GameSession.Start();
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        List<Stat.Type> changed = new List<Stat.Type>();
        stats.OnStatsChanged += changed.Add;
        Stat bonus = new Stat(Stat.Type.AllCreatureDamageIncrease, 25);

        stats.AddStat(bonus);
        // The same Stat instance added twice counts once, so the total is 25, not 50.
        stats.AddStat(bonus);
        Assert.Equal(25, stats.AllCreatureDamageIncrease);

        stats.RemoveStat(bonus);
        Assert.Equal(0, stats.AllCreatureDamageIncrease);
        // The three calls together must raise exactly two notifications, each naming the changed
        // type.
        Assert.Equal(new[] { Stat.Type.AllCreatureDamageIncrease, Stat.Type.AllCreatureDamageIncrease }, changed);
    }

    [Fact]
    public void AcquiredCrystalsGiveTheirBonusAndCompletedSetsTheirMultiplier()
    {
        GameSession.Start();
        CrystalManager crystals = MonoSingleton<CrystalManager>.Instance;
        int setsCompleted = 0;
        crystals.OnNewSetCompleted += () => setsCompleted++;

        // Crystals 201 to 210 make up one crab set, Emerald, so the set completes once and the
        // Krill bonus stays 0.
        for (int index = 201; index <= 210; index++)
        {
            crystals.AcquireCrystal(new CrystalData { crystalIndex = index });
        }

        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        Assert.Equal(100, stats.AllCrabCrystalBonusDamageIncrease);
        Assert.Equal(5, stats.AllCrabCrystalSetDamageMultiplierIncrease);
        Assert.Equal(0, stats.AllKrillCrystalBonusDamageIncrease);
        Assert.Equal(1, setsCompleted);
        Assert.Equal(new[] { CrystalManager.CrystalSetType.Emerald }, crystals.GetNewAquiredSets());
    }
}
