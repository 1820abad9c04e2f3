/*
 * Tracks one artifact set: whether all its artifacts are owned, the single bonus stat it adds to
 * GlobalStatSystem while complete, and the order in which its artifacts were bought.
 * CheckIsSetComplete is the only path that adds or removes the bonus, and OnUpdated and
 * OnOrderUpdated let listeners refresh.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArtifactSet
{
	public ArtifactSetData data;

	public Artifact[] artifacts;

	/// <summary>
	/// Indices into artifacts in purchase order; Remove drops the first matching index.
	/// </summary>
	public List<int> orderedArtifactIndexList = new List<int>();

	private bool isBonusStatsApplied;

	private Stat appliedStat;

	private Stat displayedStat;

	public bool IsSetComplete
	{
		get;
		private set;
	}

	public string Name => data.Name;

	/// <summary>
	/// Cached display copy, refreshed on every read so a RelicsDroppedIncrease bonus includes the
	/// current set relic increase.
	/// </summary>
	public Stat SetStatBonus
	{
		get
		{
			if (displayedStat == null)
			{
				displayedStat = new Stat(data.setStatBonus);
			}
			if (displayedStat.type == Stat.Type.RelicsDroppedIncrease)
			{
				displayedStat.amount = data.setStatBonus.amount + MonoSingleton<GlobalStatSystem>.Instance.ArtifactSetRelicIncrease;
			}
			return displayedStat;
		}
	}

	public event Action OnUpdated;

	public event Action OnOrderUpdated;

	/// <summary>
	/// Removes the previous copy and adds a fresh one built from data, so the relic increase
	/// reflects its value at this call.
	/// </summary>
	private void ApplyStats()
	{
		RemoveStats();
		if (!isBonusStatsApplied)
		{
			appliedStat = new Stat(data.setStatBonus);
			if (appliedStat.type == Stat.Type.RelicsDroppedIncrease)
			{
				appliedStat.amount += MonoSingleton<GlobalStatSystem>.Instance.ArtifactSetRelicIncrease;
			}
			MonoSingleton<GlobalStatSystem>.Instance.AddStat(appliedStat);
			isBonusStatsApplied = true;
		}
	}

	private void RemoveStats()
	{
		if (isBonusStatsApplied)
		{
			MonoSingleton<GlobalStatSystem>.Instance.RemoveStat(appliedStat);
			isBonusStatsApplied = false;
		}
	}

	/// <summary>
	/// Complete when every artifact has a level above zero; a set with no artifacts counts as
	/// complete.
	/// </summary>
	public bool CheckIsSetComplete()
	{
		bool isComplete = true;
		for (int i = 0; i < artifacts.Length; i++)
		{
			if (artifacts[i].Level <= 0)
			{
				isComplete = false;
			}
		}
		IsSetComplete = isComplete;
		if (isComplete)
		{
			ApplyStats();
		}
		else
		{
			RemoveStats();
		}
		if (this.OnUpdated != null)
		{
			this.OnUpdated();
		}
		return isComplete;
	}

	public void TriggerUpdated()
	{
		if (this.OnUpdated != null)
		{
			this.OnUpdated();
		}
	}

	/// <summary>
	/// Clears the flag without calling RemoveStat, so the next CheckIsSetComplete adds the bonus
	/// anew.
	/// </summary>
	public void PrestigeReset()
	{
		isBonusStatsApplied = false;
	}

	public void AddArtifactToOrder(Artifact _artifact)
	{
		int artifactIndex = Array.IndexOf(artifacts, _artifact);
		if (artifactIndex >= 0)
		{
			orderedArtifactIndexList.Add(artifactIndex);
			if (this.OnOrderUpdated != null)
			{
				this.OnOrderUpdated();
			}
		}
	}

	public void RemoveArtifactFromOrder(Artifact _artifact)
	{
		int artifactIndex = Array.IndexOf(artifacts, _artifact);
		if (artifactIndex >= 0)
		{
			orderedArtifactIndexList.Remove(artifactIndex);
			if (this.OnOrderUpdated != null)
			{
				this.OnOrderUpdated();
			}
		}
	}
}
