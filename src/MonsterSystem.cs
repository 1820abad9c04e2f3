using System;
using UnityEngine;

/// <summary>
/// The monsters of the game: one at a time, of the level the creatures have swum to, with a boss every few levels.
/// A boss must die before its time runs out; if it does not, monsters of the level below come until the player calls
/// the boss to fight again.
/// </summary>
public class MonsterSystem : MonoSingleton<MonsterSystem>
{
    // The one monster, shown anew for each level.
    public Monster monster;
    public float nextMonsterDelay = 0.5f;

    /// <summary>A boss's time ran out before it died.</summary>
    public event Action<Monster> OnBossTimerExpired;

    public Monster ActiveMonster { get; set; }

    public event Action<Monster> OnMonsterDied;

    public float BossTimeLeft { get; private set; }

    public bool IsBossFailed { get; private set; }

    /// <summary>The monster of the current level: its type, health and gold. Creatures on their way aim at it.</summary>
    public void SpawnMonster()
    {
        int level = PlayerSystem.Instance.Progress;
        Monster.Type type = Monster.Type.Normal;
        // Away from a boss's level, such as after a prestige, no boss is left to fight again.
        IsBossFailed = IsBossFailed && FormulaCalculations.IsBossLevel(level);
        if (FormulaCalculations.IsBossLevel(level))
        {
            if (IsBossFailed)
            {
                level--;
            }
            else
            {
                type = Monster.Type.Boss;
            }
        }
        monster.type = type;
        monster.maxHealth = FormulaCalculations.CalculateMonsterHealth(level, type);
        monster.health = monster.maxHealth;
        monster.gold = FormulaCalculations.CalculateMonsterGold(level, type);
        BossTimeLeft = FormulaSettings.Instance.monsterVars.bossTime;
        monster.gameObject.SetActive(true);
        ActiveMonster = monster;
        foreach (Creature creature in MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures)
        {
            creature.RetargetMonster(monster);
        }
    }

    public void FightBoss()
    {
        IsBossFailed = false;
        SpawnMonster();
    }

    /// <summary>Counts the kill, drops the gold, and advances unless the creatures are fighting below a boss; the next
    /// monster comes after a moment.</summary>
    public void MonsterDied(Monster deadMonster)
    {
        StatisticsManager statistics = MonoSingleton<StatisticsManager>.Instance;
        statistics.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedMonsterKills);
        if (deadMonster.type == Monster.Type.Boss)
        {
            statistics.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedBossKills);
        }
        statistics.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGold, (double)deadMonster.gold);
        OnMonsterDied?.Invoke(deadMonster);
        PlayerSystem.Instance.AddGold(deadMonster.gold);
        MonoSingleton<CoinManager>.Instance.CreateCoinDrop(deadMonster.gold, deadMonster.GetBodyPosition(), MonoSingleton<CoinManager>.Instance.coinDropArea.GetRandomPosition());
        if (!IsBossFailed)
        {
            PlayerSystem.Instance.AddProgress(1);
            statistics.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.HighestDistanceReached, PlayerSystem.Instance.Progress);
        }
        deadMonster.gameObject.SetActive(false);
        ActiveMonster = null;
        Invoke("SpawnMonster", nextMonsterDelay);
        if (deadMonster.type == Monster.Type.Boss)
        {
            MonoSingleton<GameManager>.Instance.LeaveBoss();
        }
    }

    private void Update()
    {
        if (ActiveMonster == null || ActiveMonster.type != Monster.Type.Boss)
        {
            return;
        }
        BossTimeLeft -= Time.deltaTime;
        if (BossTimeLeft <= 0f)
        {
            IsBossFailed = true;
            OnBossTimerExpired?.Invoke(ActiveMonster);
            SpawnMonster();
            MonoSingleton<GameManager>.Instance.LeaveBoss();
        }
    }
}
