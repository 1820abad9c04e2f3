/*
 * Owns every artifact and set built from ArtifactSettings and moves artifacts between the owned
 * and unowned lists as they are bought and sold. Each purchase appends to orderedArtifactIdList
 * and artifactBuyCost, which feed the sell refund and rebuild the display order of sets after
 * loading. Levels and relics are saved and restored as JSON, older save versions are migrated, and
 * stats are reapplied so GlobalStatSystem matches the loaded state. Buy, sell and upgrade raise
 * OnArtifactsUpdated, and buy and sell also raise OnArtifactOwnedQuantityChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GameAnalyticsSDK;
using Newtonsoft.Json;
using UnityEngine;

public class ArtifactManager : MonoSingleton<ArtifactManager>, ISaveGameDataHandler
{
	private List<Artifact> ownedArtifactsList = new List<Artifact>();

	private List<Artifact> unownedArtifactsList = new List<Artifact>();

	/// <summary>
	/// Artifact ids in purchase order, used on load to rebuild the per-set order and the order of
	/// owned sets.
	/// </summary>
	private List<int> orderedArtifactIdList = new List<int>();

	private List<ArtifactSet> orderedOwnedArtifactSetsList = new List<ArtifactSet>();

	/// <summary>
	/// Relic price paid for each purchase, appended on buy; selling removes the last entry, which
	/// is also the one CalculateSellArtifactRelicRegained refunds.
	/// </summary>
	private List<int> artifactBuyCost = new List<int>();

	public ArtifactSettings settings;

	private List<ArtifactSet> allArtifactSets;

	private Dictionary<int, Artifact> allArtifacts;

	/// <summary>
	/// Id of the most recently sold artifact, which BuyArtifact avoids drawing next; set back to 0
	/// once a buy happens.
	/// </summary>
	private int lastSoldArtifactId;

	public List<ArtifactSet> AllArtifactSets => allArtifactSets;

	public List<ArtifactSet> OrderedOwnedArtifactSetsList => orderedOwnedArtifactSetsList;

	public int ArtifactsCount => ownedArtifactsList.Count;

	public int TotalArtifactsCount => allArtifacts.Count;

	public int ArtifactSetsCompletedCount
	{
		get
		{
			int completedCount = 0;
			for (int i = 0; i < orderedOwnedArtifactSetsList.Count; i++)
			{
				if (orderedOwnedArtifactSetsList[i].IsSetComplete)
				{
					completedCount++;
				}
			}
			return completedCount;
		}
	}

	public int TotalArtifactSetsCount => allArtifactSets.Count;

	public event Action OnArtifactOwnedQuantityChanged;

	public event Action OnArtifactsUpdated;

	/// <summary>
	/// InitAllArtifactsList comes first because LoadSaveGameData looks artifacts up in allArtifacts
	/// by id.
	/// </summary>
	public void Load()
	{
		InitAllArtifactsList();
		SaveGameSystem.Instance.RegisterSaveGameData("Artifact", this);
		MonoSingleton<GlobalStatSystem>.Instance.OnStatsChanged += GlobalStatSystemStatsChangedHandler;
	}

	/// <summary>
	/// When the set relic bonus changes, every set is rechecked so a complete set re-adds its
	/// RelicsDroppedIncrease stat with the new bonus included.
	/// </summary>
	private void GlobalStatSystemStatsChangedHandler(Stat.Type _statType)
	{
		if (_statType == Stat.Type.ArtifactSetRelicIncrease)
		{
			for (int i = 0; i < allArtifactSets.Count; i++)
			{
				allArtifactSets[i].CheckIsSetComplete();
			}
		}
	}

	/// <summary>
	/// Returns null when everything is owned. Otherwise the drawn artifact goes to level 1 with
	/// zero relics used, because the price is kept in artifactBuyCost instead.
	/// </summary>
	public Artifact BuyArtifact(int _cost)
	{
		if (unownedArtifactsList.Count <= 0)
		{
			return null;
		}
		Artifact artifact;
		// Redraws while the pick is the artifact just sold, unless it is the only unowned one,
		// which would otherwise loop forever.
		do
		{
			artifact = RandomEx.Choice(unownedArtifactsList);
		}
		while (artifact.Id == lastSoldArtifactId && unownedArtifactsList.Count > 1);
		lastSoldArtifactId = 0;
		artifact.UpgradeLevel(0, 1);
		artifact.ReapplyStats();
		// Completion is checked after the level is raised, since CheckIsSetComplete counts only
		// artifacts with a level above zero.
		artifact.parentSet.CheckIsSetComplete();
		unownedArtifactsList.Remove(artifact);
		ownedArtifactsList.Add(artifact);
		orderedArtifactIdList.Add(artifact.Id);
		artifactBuyCost.Add(_cost);
		artifact.parentSet.AddArtifactToOrder(artifact);
		AddArtifactSetToOrder(artifact.parentSet);
		MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.CurrentArtifactsOwned, ArtifactsCount);
		MonoSingleton<UIManager>.Instance.UpdateBuyArtifactButton();
		if (this.OnArtifactOwnedQuantityChanged != null)
		{
			this.OnArtifactOwnedQuantityChanged();
		}
		if (this.OnArtifactsUpdated != null)
		{
			this.OnArtifactsUpdated();
		}
		return artifact;
	}

	/// <summary>
	/// The refund is computed before Sell zeroes RelicsUsed: relics spent on upgrades plus the most
	/// recent purchase price.
	/// </summary>
	public BigNumber SellArtifact(Artifact _artifact)
	{
		BigNumber result = CalculateSellArtifactRelicRegained(_artifact);
		_artifact.Sell();
		unownedArtifactsList.Add(_artifact);
		ownedArtifactsList.Remove(_artifact);
		orderedArtifactIdList.Remove(_artifact.Id);
		artifactBuyCost.RemoveAt(artifactBuyCost.Count - 1);
		// The artifact leaves its set's order first, so RemoveArtifactSetFromOrder sees an empty
		// order and drops the set when this was its last owned artifact.
		_artifact.parentSet.RemoveArtifactFromOrder(_artifact);
		RemoveArtifactSetFromOrder(_artifact.parentSet);
		MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.CurrentArtifactsOwned, ArtifactsCount);
		lastSoldArtifactId = _artifact.Id;
		PlayerSystem.Instance.AddRelics(result);
		_artifact.parentSet.CheckIsSetComplete();
		MonoSingleton<UIManager>.Instance.UpdateBuyArtifactButton();
		if (this.OnArtifactOwnedQuantityChanged != null)
		{
			this.OnArtifactOwnedQuantityChanged();
		}
		if (this.OnArtifactsUpdated != null)
		{
			this.OnArtifactsUpdated();
		}
		GameAnalytics.NewDesignEvent("Artifacts:Sell:" + _artifact.data.analyticsName);
		return result;
	}

	public void UpgradeArtifact(Artifact _artifact, BigNumber _cost, int _levels)
	{
		_artifact.UpgradeLevel(_cost, _levels);
		if (this.OnArtifactsUpdated != null)
		{
			this.OnArtifactsUpdated();
		}
		GameAnalytics.NewDesignEvent("Artifacts:Upgrade:" + _artifact.data.analyticsName);
	}

	/// <summary>
	/// Reads the last buy cost, so artifactBuyCost must not be empty. Example: 500 relics spent on
	/// upgrades and a last buy cost of 200 return 700.
	/// </summary>
	public BigNumber CalculateSellArtifactRelicRegained(Artifact _artifact)
	{
		return _artifact.RelicsUsed + new BigNumber(artifactBuyCost[artifactBuyCost.Count - 1]);
	}

	/// <summary>
	/// Builds sets and artifacts only once; later calls do nothing because allArtifacts is already
	/// set. Artifact ids must be unique across all sets or Dictionary.Add throws.
	/// </summary>
	private void InitAllArtifactsList()
	{
		if (allArtifacts == null)
		{
			allArtifactSets = new List<ArtifactSet>();
			allArtifacts = new Dictionary<int, Artifact>();
			foreach (ArtifactSetData setData in settings.allArtifactSets)
			{
				ArtifactSet artifactSet = new ArtifactSet();
				artifactSet.data = setData;
				artifactSet.artifacts = new Artifact[setData.artifacts.Length];
				for (int i = 0; i < setData.artifacts.Length; i++)
				{
					Artifact artifact = new Artifact();
					artifact.data = setData.artifacts[i];
					artifact.parentSet = artifactSet;
					allArtifacts.Add(artifact.Id, artifact);
					artifactSet.artifacts[i] = artifact;
				}
				allArtifactSets.Add(artifactSet);
			}
			ResetOtherArtifactsList();
		}
	}

	/// <summary>
	/// Partitions artifacts by current level, so on load it has to run after levels are restored.
	/// </summary>
	private void ResetOtherArtifactsList()
	{
		ownedArtifactsList.Clear();
		unownedArtifactsList.Clear();
		if (allArtifacts != null)
		{
			foreach (KeyValuePair<int, Artifact> entry in allArtifacts)
			{
				if (entry.Value.Level > 0)
				{
					ownedArtifactsList.Add(entry.Value);
				}
				else
				{
					unownedArtifactsList.Add(entry.Value);
				}
			}
			MonoSingleton<UIManager>.Instance.UpdateBuyArtifactButton();
		}
		if (this.OnArtifactOwnedQuantityChanged != null)
		{
			this.OnArtifactOwnedQuantityChanged();
		}
		if (this.OnArtifactsUpdated != null)
		{
			this.OnArtifactsUpdated();
		}
	}

	/// <summary>
	/// Set and artifact flags are cleared first, so CheckIsSetComplete and ReapplyStats add the
	/// stats again without removing them beforehand.
	/// </summary>
	public void PrestigeReset()
	{
		foreach (ArtifactSet artifactSet in allArtifactSets)
		{
			artifactSet.PrestigeReset();
			artifactSet.CheckIsSetComplete();
		}
		foreach (Artifact ownedArtifact in ownedArtifactsList)
		{
			ownedArtifact.PrestigeReset();
			ownedArtifact.ReapplyStats();
		}
	}

	/// <summary>
	/// A set goes right after the last set of its own family. The first set of a family goes to the
	/// front for FamilyA, to the end for FamilyAO, after the last FamilyA for FamilyB, and after
	/// the last FamilyB, else the last FamilyA, for FamilyC, falling back to the front. Example:
	/// [A1, C1] plus a first FamilyB set gives [A1, B1, C1]. Sets of any other family are not
	/// added.
	/// </summary>
	public void AddArtifactSetToOrder(ArtifactSet _artifactSet)
	{
		if (orderedOwnedArtifactSetsList.Contains(_artifactSet))
		{
			return;
		}
		for (int i = orderedOwnedArtifactSetsList.Count - 1; i >= 0; i--)
		{
			if (orderedOwnedArtifactSetsList[i].data.family == _artifactSet.data.family)
			{
				orderedOwnedArtifactSetsList.Insert(i + 1, _artifactSet);
				return;
			}
		}
		if (_artifactSet.data.family == ArtifactSetData.ArtifactFamily.FamilyA)
		{
			orderedOwnedArtifactSetsList.Insert(0, _artifactSet);
			return;
		}
		if (_artifactSet.data.family == ArtifactSetData.ArtifactFamily.FamilyAO)
		{
			orderedOwnedArtifactSetsList.Add(_artifactSet);
			return;
		}
		if (_artifactSet.data.family == ArtifactSetData.ArtifactFamily.FamilyB)
		{
			for (int i = orderedOwnedArtifactSetsList.Count - 1; i >= 0; i--)
			{
				if (orderedOwnedArtifactSetsList[i].data.family == ArtifactSetData.ArtifactFamily.FamilyA)
				{
					orderedOwnedArtifactSetsList.Insert(i + 1, _artifactSet);
					return;
				}
			}
			orderedOwnedArtifactSetsList.Insert(0, _artifactSet);
			return;
		}
		if (_artifactSet.data.family != ArtifactSetData.ArtifactFamily.FamilyC)
		{
			return;
		}
		for (int i = orderedOwnedArtifactSetsList.Count - 1; i >= 0; i--)
		{
			if (orderedOwnedArtifactSetsList[i].data.family == ArtifactSetData.ArtifactFamily.FamilyB)
			{
				orderedOwnedArtifactSetsList.Insert(i + 1, _artifactSet);
				return;
			}
		}
		for (int i = orderedOwnedArtifactSetsList.Count - 1; i >= 0; i--)
		{
			if (orderedOwnedArtifactSetsList[i].data.family == ArtifactSetData.ArtifactFamily.FamilyA)
			{
				orderedOwnedArtifactSetsList.Insert(i + 1, _artifactSet);
				return;
			}
		}
		orderedOwnedArtifactSetsList.Insert(0, _artifactSet);
	}

	/// <summary>
	/// A set leaves the order only once none of its artifacts remain in its own order.
	/// </summary>
	public void RemoveArtifactSetFromOrder(ArtifactSet _artifactSet)
	{
		if (orderedOwnedArtifactSetsList.Contains(_artifactSet) && _artifactSet.orderedArtifactIndexList.Count == 0)
		{
			orderedOwnedArtifactSetsList.Remove(_artifactSet);
		}
	}

	/// <summary>
	/// Every artifact is written, owned or not, keyed by id, and the two purchase lists are stored
	/// as they are.
	/// </summary>
	public string GetSaveGameData()
	{
		ArtifactManagerSaveData artifactManagerSaveData = new ArtifactManagerSaveData();
		artifactManagerSaveData.Artifacts = new Dictionary<int, ArtifactSaveData>();
		artifactManagerSaveData.OrderedId = orderedArtifactIdList;
		artifactManagerSaveData.BuyCost = artifactBuyCost;
		foreach (KeyValuePair<int, Artifact> entry in allArtifacts)
		{
			ArtifactSaveData value = new ArtifactSaveData
			{
				Lvl = entry.Value.Level,
				Relics = entry.Value.RelicsUsed
			};
			artifactManagerSaveData.Artifacts.Add(entry.Key, value);
		}
		return JsonConvert.SerializeObject(artifactManagerSaveData);
	}

	/// <summary>
	/// Versions below 52 use the older save layout and are converted through ParseFrom before the
	/// shared steps. Any exception is logged and swallowed, leaving whatever had already been
	/// assigned.
	/// </summary>
	public void LoadSaveGameData(int _versionNumber, string _dataString)
	{
		try
		{
			ArtifactManagerSaveData _data;
			if (_versionNumber < 52)
			{
				ArtifactManagerSaveData_v3_2_2 oldSaveData = JsonConvert.DeserializeObject<ArtifactManagerSaveData_v3_2_2>(_dataString);
				_data = new ArtifactManagerSaveData();
				_data.ParseFrom(oldSaveData);
			}
			else
			{
				_data = JsonConvert.DeserializeObject<ArtifactManagerSaveData>(_dataString);
			}
			// Saves from version 1 or earlier included the buy price in Relics; each price is
			// recomputed from purchase position i, subtracted and collected into a new BuyCost.
			if (_versionNumber <= 1 && SaveGameSystem.Instance.CurrentGameDataVersion >= 2)
			{
				_data.BuyCost = new List<int>();
				for (int i = 0; i < _data.OrderedId.Count; i++)
				{
					int buyCost = FormulaCalculations.CalculateBuyArtifactCost(i);
					_data.Artifacts[_data.OrderedId[i]].Relics -= buyCost;
					_data.BuyCost.Add(buyCost);
				}
				Debug.Log("Migration : Artifacts : V1 to V2");
			}
			// Caps artifact 34 at its MaxLevel and refunds the upgrade cost of each excess level.
			// Example: MaxLevel 10 and a saved level 12 refund the costs for levels 10 and 11 and
			// deduct them from its Relics.
			if (_versionNumber < 8 && SaveGameSystem.Instance.CurrentGameDataVersion >= 8)
			{
				int cappedArtifactId = 34;
				if (_data.Artifacts.ContainsKey(cappedArtifactId) && _data.Artifacts[cappedArtifactId].Lvl > allArtifacts[cappedArtifactId].MaxLevel)
				{
					int excessLevels = _data.Artifacts[cappedArtifactId].Lvl - allArtifacts[cappedArtifactId].MaxLevel;
					BigNumber refundedRelics = 0;
					for (int j = 0; j < excessLevels; j++)
					{
						refundedRelics += FormulaCalculations.CalculateUpgradeArtifactCost(allArtifacts[cappedArtifactId].MaxLevel + j, allArtifacts[cappedArtifactId].CostFactorX, allArtifacts[cappedArtifactId].CostFactorY);
					}
					_data.Artifacts[cappedArtifactId].Lvl = allArtifacts[cappedArtifactId].MaxLevel;
					PlayerSystem.Instance.AddRelics(refundedRelics);
					PlayerSystem.Instance.SyncDisplayedRelics();
					_data.Artifacts[cappedArtifactId].Relics -= refundedRelics;
				}
			}
			orderedArtifactIdList = _data.OrderedId;
			artifactBuyCost = _data.BuyCost;
			foreach (KeyValuePair<int, ArtifactSaveData> artifact in _data.Artifacts)
			{
				allArtifacts[artifact.Key].Level = artifact.Value.Lvl;
				BigNumber relicsUsed = artifact.Value.Relics;
				// A negative total from an older save is replaced by the sum of upgrade costs for
				// levels 0 to Lvl - 1.
				if (relicsUsed < 0 && _versionNumber < 52)
				{
					BigNumber upgradeCostSum = BigNumber.ZERO;
					int lvl = allArtifacts[artifact.Key].Level;
					Artifact loadedArtifact = allArtifacts[artifact.Key];
					for (int k = 0; k < lvl; k++)
					{
						upgradeCostSum += FormulaCalculations.CalculateUpgradeArtifactCost(k, loadedArtifact.CostFactorX, loadedArtifact.CostFactorY);
					}
					relicsUsed = upgradeCostSum;
				}
				allArtifacts[artifact.Key].RelicsUsed = new BigNumber(relicsUsed);
				allArtifacts[artifact.Key].ReapplyStats();
			}
			// Sets are checked only after all levels are loaded; then orders are rebuilt in
			// purchase order, and finally the owned and unowned lists.
			for (int l = 0; l < allArtifactSets.Count; l++)
			{
				allArtifactSets[l].CheckIsSetComplete();
			}
			for (int m = 0; m < orderedArtifactIdList.Count; m++)
			{
				Artifact boughtArtifact = allArtifacts[orderedArtifactIdList[m]];
				boughtArtifact.parentSet.AddArtifactToOrder(boughtArtifact);
				AddArtifactSetToOrder(boughtArtifact.parentSet);
			}
			ResetOtherArtifactsList();
		}
		catch (Exception)
		{
			Debug.LogWarningFormat("ArtifactManager.LoadSaveGameData : Error when loading game data.");
		}
	}
}
