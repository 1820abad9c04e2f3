using System;
using UnityEngine;

/// <summary>
/// The monsters of the game: one at a time, of the level the creatures have swum to, with a boss every few levels.
/// A boss must die before its time runs out; if it does not, monsters of the level below come until the player calls
/// the boss to fight again. Apart from them, the co-op battles' monster: a reptile or the special boss of the day.
/// </summary>
public class MonsterSystem : MonoSingleton<MonsterSystem>
{
    // The one monster, shown anew for each level.
    public Monster monster;
    public float nextMonsterDelay = 0.5f;
    // The co-op battle's monster, away from the field's; the special bosses of the days, and the Halloween one.
    public Monster coopMonster;
    public SpecialMonsterData[] coopSpecialMonsters;
    public SpecialMonsterData halloweenSpecialMonster;

    /// <summary>A boss's time ran out before it died.</summary>
    public event Action<Monster> OnBossTimerExpired;

    public Monster ActiveMonster { get; set; }

    public event Action<Monster> OnMonsterDied;

    public float BossTimeLeft { get; private set; }

    public bool IsBossFailed { get; private set; }

    public SpecialMonsterData CurrentSpecialMonsterData { get; private set; }

    /// <summary>The special boss of that day, or the Halloween one while its event runs; true when it is another than
    /// the one before.</summary>
    public bool RecheckCurrentCoopBossData(DateTime serverTime, bool isHalloween)
    {
        SpecialMonsterData special = isHalloween ? halloweenSpecialMonster : coopSpecialMonsters[(int)(serverTime.Date - DateTime.MinValue).TotalDays % coopSpecialMonsters.Length];
        bool isUpdated = special != CurrentSpecialMonsterData;
        CurrentSpecialMonsterData = special;
        return isUpdated;
    }

    /// <summary>The co-op battle's monster at that difficulty level: a reptile, or the special boss.</summary>
    public void SpawnCoopMonster(int level, bool isBoss)
    {
        coopMonster.type = isBoss ? Monster.Type.CoopBoss : Monster.Type.CoopNormal;
        coopMonster.maxHealth = FormulaCalculations.CalculateMonsterHealth(level, isBoss ? Monster.Type.XXXLMonster : Monster.Type.MiniBoss, false);
        coopMonster.health = coopMonster.maxHealth;
        coopMonster.gameObject.SetActive(true);
    }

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
        // A co-op monster's death is the co-op battle's, not the field's.
        if (deadMonster.type == Monster.Type.CoopNormal || deadMonster.type == Monster.Type.CoopBoss)
        {
            deadMonster.gameObject.SetActive(false);
            OnMonsterDied?.Invoke(deadMonster);
            return;
        }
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
