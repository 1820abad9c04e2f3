/// <summary>
/// The slot of the player's custom creature, the co-op mode's fighter: its level is the player's co-op rank and its
/// bonuses are the global custom creature ones.
/// </summary>
public class CustomCreatureSlot : CreatureSlot
{
    public CustomCreatureSlot(CreatureSlotBaseSetting setting)
    {
        BaseSetting = setting;
    }

    /// <summary>Sets the level and the final stats it gives with the slot's own and the global custom creature
    /// bonuses.</summary>
    public void CalculateStats(int level)
    {
        GlobalStatSystem stats = MonoSingleton<GlobalStatSystem>.Instance;
        Level = level;
        FinalDamage = (BigNumber)(BaseDamage * level) * (1d + (DamageIncrease + stats.CustomCreatureDamageIncrease) / 100d);
        FinalCriticalChance = BaseCriticalChance + CriticalChanceIncrease + stats.CustomCreatureCriticalChanceIncrease;
        FinalCriticalDamage = BaseCriticalDamage + CriticalDamageIncrease + stats.CustomCreatureCriticalDamageIncrease;
        FinalDodgeChance = BaseDodge + DodgeChanceIncrease + stats.CustomCreatureDodgeChanceIncrease;
        FinalSpeed = BaseSpeed * (100 + SpeedIncrease + stats.CustomCreatureSpeedIncrease) / 100f;
        TriggerStatsRecalculated();
    }
}
