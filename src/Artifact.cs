/*
 * Holds one artifact's runtime state on top of its static data: its level, the relics spent
 * upgrading it, and the stats it currently contributes. Stat amounts are derived from the data
 * arrays by level, pushed into GlobalStatSystem by ReapplyStats and recorded so RemoveStats can
 * take the same objects back out. UpgradeLevel and Sell change level and relics, refresh the
 * stats, raise OnUpdated and notify the parent set when ownership changes.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Artifact
{
	public ArtifactData data;

	public ArtifactSet parentSet;

	/// <summary>
	/// Keeps the exact Stat instances handed to GlobalStatSystem, so removal passes back the same
	/// objects that were added.
	/// </summary>
	private List<Stat> appliedStats = new List<Stat>();

	public bool IsBonusStatsApplied
	{
		get;
		set;
	}

	public ObscuredInt Level
	{
		get;
		set;
	}

	public ObscuredBigNumber RelicsUsed
	{
		get;
		set;
	}

	public int Id => data.id;

	public string Name => data.Name;

	public string Description => data.Description;

	public int MaxLevel => data.maxLevel;

	public float CostFactorX => data.costFactorX;

	public float CostFactorY => data.costFactorY;

	public tk2dSpriteData Icon => data.icon;

	/// <summary>
	/// A MaxLevel of zero means no cap, so such an artifact is never reported as maxed.
	/// </summary>
	public bool IsLevelMaxed
	{
		get
		{
			if (MaxLevel != 0)
			{
				return Level >= MaxLevel;
			}
			return false;
		}
	}

	public event Action OnUpdated;

	/// <summary>
	/// Level 1 yields the base amount and each further level adds the per-level amount; level 0
	/// returns an empty array. For example base 10 and per-level 2 at level 3 give 10 + 2 * 2 = 14,
	/// and with _includeBonus and an ArtifactDamageIncrease of 50 the damage-increase types become
	/// floor(14 * 1.5) = 21.
	/// </summary>
	public Stat[] GetStats(bool _includeBonus = false)
	{
		Stat[] stats = new Stat[0];
		int level = Level;
		if (level > 0)
		{
			stats = new Stat[data.bonusStatType.Length];
			for (int i = 0; i < data.bonusStatType.Length; i++)
			{
				stats[i] = new Stat(data.bonusStatType[i], data.bonusStatAmountBase[i] + data.bonusStatAmountPerLevel[i] * Mathf.Max(0, level - 1));
				if (!_includeBonus)
				{
					continue;
				}
				switch (stats[i].type)
				{
				case Stat.Type.AllCreatureArtifactDamageIncrease:
				case Stat.Type.AllKrillArtifactDamageIncrease:
				case Stat.Type.AllCrabArtifactDamageIncrease:
				case Stat.Type.AllLobsterArtifactDamageIncrease:
				case Stat.Type.AllPlayerCreatureArtifactDamageIncrease:
				case Stat.Type.AllAutoCreatureArtifactDamageIncrease:
					stats[i].amount = Mathf.FloorToInt(stats[i].amount * (1f + MonoSingleton<GlobalStatSystem>.Instance.ArtifactDamageIncrease / 100f));
					break;
				}
			}
		}
		return stats;
	}

	public Stat[] GetPerLevelStats()
	{
		Stat[] stats = new Stat[data.bonusStatType.Length];
		for (int i = 0; i < data.bonusStatType.Length; i++)
		{
			stats[i] = new Stat(data.bonusStatType[i], data.bonusStatAmountPerLevel[i]);
		}
		return stats;
	}

	/// <summary>
	/// Same formula as GetStats but one level ahead, so base 10 and per-level 2 at level 3 give 16;
	/// at level 0 the array is still sized but its entries stay null.
	/// </summary>
	public Stat[] GetNextLevelStats(bool _includeBonus = false)
	{
		Stat[] stats = new Stat[data.bonusStatType.Length];
		int level = Level;
		if (level > 0)
		{
			for (int i = 0; i < data.bonusStatType.Length; i++)
			{
				stats[i] = new Stat(data.bonusStatType[i], data.bonusStatAmountBase[i] + data.bonusStatAmountPerLevel[i] * Mathf.Max(0, level));
				if (!_includeBonus)
				{
					continue;
				}
				switch (stats[i].type)
				{
				case Stat.Type.AllCreatureArtifactDamageIncrease:
				case Stat.Type.AllKrillArtifactDamageIncrease:
				case Stat.Type.AllCrabArtifactDamageIncrease:
				case Stat.Type.AllLobsterArtifactDamageIncrease:
				case Stat.Type.AllPlayerCreatureArtifactDamageIncrease:
				case Stat.Type.AllAutoCreatureArtifactDamageIncrease:
					stats[i].amount = Mathf.FloorToInt(stats[i].amount * (1f + MonoSingleton<GlobalStatSystem>.Instance.ArtifactDamageIncrease / 100f));
					break;
				}
			}
		}
		return stats;
	}

	/// <summary>
	/// RemoveStats runs first so the old level's amounts leave GlobalStatSystem before the new ones
	/// are added, keeping the artifact counted once.
	/// </summary>
	public void ReapplyStats()
	{
		RemoveStats();
		if (IsBonusStatsApplied)
		{
			return;
		}
		Stat[] stats = GetStats();
		foreach (Stat item in stats)
		{
			MonoSingleton<GlobalStatSystem>.Instance.AddStat(item);
			appliedStats.Add(item);
		}
		IsBonusStatsApplied = true;
	}

	public void RemoveStats()
	{
		if (IsBonusStatsApplied)
		{
			foreach (Stat appliedStat in appliedStats)
			{
				MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(appliedStat);
			}
			appliedStats.Clear();
			IsBonusStatsApplied = false;
		}
	}

	public void UpgradeLevel(BigNumber _cost, int _levels)
	{
		Level = Level + _levels;
		RelicsUsed += _cost;
		ReapplyStats();
		if (this.OnUpdated != null)
		{
			this.OnUpdated();
		}
		if (Level == 1 && parentSet != null)
		{
			parentSet.TriggerUpdated();
		}
	}

	public BigNumber Sell()
	{
		Level = 0;
		BigNumber result = RelicsUsed;
		RelicsUsed = BigNumber.ZERO;
		RemoveStats();
		if (this.OnUpdated != null)
		{
			this.OnUpdated();
		}
		if (parentSet != null)
		{
			parentSet.TriggerUpdated();
		}
		return result;
	}

	/// <summary>
	/// Forgets the applied stats without calling RemoveStat, so the next ReapplyStats adds them
	/// anew instead of removing them first.
	/// </summary>
	public void PrestigeReset()
	{
		IsBonusStatsApplied = false;
		appliedStats.Clear();
	}
}
