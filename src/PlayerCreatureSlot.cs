using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// A slot of the player's own creatures: the crab that swims out where the world is touched. From each tier's level it
/// chooses one of the tier's evolutions, which its family's evolution collection counts; a new run starts it with none.
/// </summary>
public class PlayerCreatureSlot : CreatureSlot
{
    public PlayerCreatureSlot(CreatureSlotBaseSetting setting)
    {
        BaseSetting = setting;
        CreatureType = UpgradeSystem.CreatureUpgradeType.Main;
    }

    /// <summary>The levels bought count as the player's crab upgrades.</summary>
    public override void Upgrade(int levels)
    {
        base.Upgrade(levels);
        PlayerCreatureSystem.Instance.PlayerCrabUpgraded(levels);
    }

    /// <summary>The choice made in each tier, in tier order.</summary>
    public List<int> EvolutionSelections { get; private set; } = new List<int>();

    /// <summary>The first tier not chosen yet, or null once every tier is.</summary>
    public CreatureSlotBaseSetting.EvolutionTier NextEvolutionTier
    {
        get
        {
            CreatureSlotBaseSetting.EvolutionTier[] tiers = BaseSetting.evolutions.tiers;
            return EvolutionSelections.Count < tiers.Length ? tiers[EvolutionSelections.Count] : null;
        }
    }

    /// <summary>Whether the creature has reached the level of its next tier of evolutions.</summary>
    public bool CanEvolve
    {
        get { return NextEvolutionTier != null && Level >= NextEvolutionTier.levelRequirement; }
    }

    /// <summary>Chooses that evolution of the next tier: its bonus applies and its family's evolution collection counts
    /// it.</summary>
    public void SelectEvolution(int choiceIndex)
    {
        EvolutionData evolution = NextEvolutionTier.choices[choiceIndex];
        EvolutionSelections.Add(choiceIndex);
        AddEvolutionBonus(evolution);
        MonoSingleton<EvolutionManager>.Instance.AddEvolution((int)CreatureFamily - 1, evolution.creatureData.shortKey);
    }

    /// <summary>The evolution's bonus holds while the creature has it; a new run drops it with the global stats.</summary>
    private void AddEvolutionBonus(EvolutionData evolution)
    {
        foreach (Stat stat in evolution.statBonus)
        {
            AddStat(stat);
        }
    }

    public override void Reset()
    {
        EvolutionSelections.Clear();
        base.Reset();
    }

    public override string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new PlayerCreatureSlotSaveData { Lvl = Level, Evolutions = EvolutionSelections }, Formatting.None);
    }

    public override void LoadSaveGameData(int versionNumber, string dataString)
    {
        PlayerCreatureSlotSaveData data = JsonConvert.DeserializeObject<PlayerCreatureSlotSaveData>(dataString);
        Level = data.Lvl;
        isLocked = Level == 0;
        EvolutionSelections = data.Evolutions;
        for (int tier = 0; tier < EvolutionSelections.Count; tier++)
        {
            AddEvolutionBonus(BaseSetting.evolutions.tiers[tier].choices[EvolutionSelections[tier]]);
        }
    }
}
