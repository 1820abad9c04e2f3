using UnityEngine;

/// <summary>
/// The gold power-up: while it is active, each tap on the world gives its value's percentage of the current level's
/// monster gold.
/// </summary>
public class GoldPowerUp : PowerUp
{
    public GoldPowerUp(PowerUpData powerUpData) : base(powerUpData)
    {
    }

    /// <summary>A tap's gold in that state, never below 1.</summary>
    public BigNumber GetCurrentGoldPerTap(State state)
    {
        return BigNumber.Max(BigNumber.Round(PlayerSystem.Instance.GetCurrentLevelMonsterGold() * (GetValue(state) / 100d)), BigNumber.ONE);
    }

    public void Tap(Vector3 position)
    {
        if (!IsActive)
        {
            return;
        }
        BigNumber gold = GetCurrentGoldPerTap(CurrentState);
        PlayerSystem.Instance.AddGold(gold);
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGold, (double)gold);
        MonoSingleton<CoinManager>.Instance.CreateCoinDrop(gold, position, MonoSingleton<CoinManager>.Instance.coinDropArea.GetRandomPosition());
    }
}
