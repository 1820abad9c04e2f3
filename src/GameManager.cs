using System;
using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// The start of the game, as the first scene holds it: creates the managers, loads the saved game and starts play:
/// the upgrade lists show what was loaded, the queens bought before spawn again, the first monster comes, the gold
/// earned offline is offered and the tutorial's steps start.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    public enum State
    {
        GAMEPLAY
    }

    public enum GameMode
    {
        Normal,
        Special_DailyDungeon,
        Tournament_Disconnected
    }

    public UIManager uiManager;
    public TutorialManager tutorialManager;
    public Camera gameCamera;
    public Transform bossSpawnPosition;
    public OfflineGoldEffect offlineGoldEffect;

    /// <summary>With power save on, creatures play no hit effect. The device's settings keep it.</summary>
    public bool powerSaveMode;

    /// <summary>The game's start is over and play begins.</summary>
    public event Action OnIntroComplete;

    /// <summary>The fight has left a boss: it died, or its time ran out.</summary>
    public event Action OnLeaveBoss;

    public State CurrentGameState { get; private set; }

    public GameMode CurrentGameMode { get; private set; }

    /// <summary>Play pauses and resumes: what runs on its own (the fairies' timer) waits meanwhile.</summary>
    public event System.Action OnGamePaused;
    public event System.Action OnGameResumed;

    /// <summary>Off while a reward's own effects play, so that the game's other effects wait.</summary>
    public bool AutoPlayEffects { get; set; } = true;

    private void Start()
    {
        powerSaveMode = PlayerPrefs.GetInt("PowerSaveMode", 0) == 1;
        PlayerSystem.Instance.Load();
        MonoSingleton<CrystalManager>.Instance.Load();
        MonoSingleton<StatisticsManager>.Instance.Load();
        MonoSingleton<EvolutionManager>.Instance.Load();
        MonoSingleton<AutoCreatureSystem>.Instance.Load();
        PlayerCreatureSystem.Instance.Load();
        MonoSingleton<ArtifactManager>.Instance.Load();
        MonoSingleton<PowerUpManager>.Instance.Load();
        MonoSingleton<ShopManager>.Instance.Load();
        MonoSingleton<PromotionManager>.Instance.Load();
        SpecialCreatureSystem.Instance.Load();
        MonoSingleton<CoopManager>.Instance.Load();
        MonoSingleton<CustomCreatureManager>.Instance.Load();
        MonoSingleton<TournamentManager>.Instance.Load();
        MonoSingleton<SkillManager>.Instance.Load();
        // The fairy timer starts; FairyManager's saved data is registered as it is made, before the load.
        MonoSingleton<FairyManager>.Instance.StartGame();
        MonoSingleton<MissionManager>.Instance.Load();
        MonoSingleton<MonthlySkillManager>.Instance.Load();
        MonoSingleton<MonthlyLevelManager>.Instance.Load();
        MonoSingleton<KingMountManager>.Instance.Load();
        // The tutorial's steps load last, after what they check; they listen for their triggers only once the saved
        // game has told which are done, so the loading does not set them off.
        SaveGameSystem.Instance.RegisterSaveGameData("Tutorial", tutorialManager);

        SaveGameSystem.Instance.LoadGame();

        MonoSingleton<AntiCheatHelper>.Instance.Load();

        uiManager.uiPlayerCreatureList.GetComponent<PlayerCreatureUpgradeList>().Init();
        uiManager.uiAutoCreatureList.GetComponent<AutoCreatureUpgradeList>().Init();
        uiManager.uiArtifactList.GetComponent<ArtifactUpgradeList>().Init();
        uiManager.uiPowerUpList.GetComponent<PowerUpUpgradeList>().Init();
        uiManager.uiShop.GetComponent<ShopList>().Init();
        uiManager.collectionTab.Init();
        // The crab's item comes with its list's Init; the tutorial's first step points at its upgrade button.
        tutorialManager.upgradeFirstCrabButtonUiItem = uiManager.uiPlayerCreatureList.GetComponent<PlayerCreatureUpgradeList>().layoutContainerSizer.layoutItems[0].gameObj.GetComponent<PlayerCreatureUpgradeListItem>().upgradeButton.GetUIItem();
        tutorialManager.Load();

        MonoSingleton<CreatureSpawnManager>.Instance.StartSpawning();
        // The event bugs come on their own once the jade tutorial is done.
        MonoSingleton<EventBugManager>.Instance.IsAutoSpawnEnabled = tutorialManager.HasFirstMonthlyEventAvailable;
        MonoSingleton<EventBugManager>.Instance.StartSpawning();
        MonsterSystem.Instance.SpawnMonster();
        OfferOfflineGold();
        CollectVipDailyItems();
        OnIntroComplete?.Invoke();
        tutorialManager.StartGameCheck();
    }

    /// <summary>Tells that the fight has left a boss.</summary>
    public void LeaveBoss()
    {
        OnLeaveBoss?.Invoke();
    }

    /// <summary>Lets the tutorial step that waits for a reward's effect go on.</summary>
    public void TriggerTutorial()
    {
        tutorialManager.Trigger();
    }

    /// <summary>An active VIP subscription gives each day's items since the last collected day; returns the gems given.</summary>
    public int CollectVipDailyItems()
    {
        int gems = 0;
        foreach (ShopItem.ItemData item in MonoSingleton<ShopManager>.Instance.VipPackShopItem.CollectDailyItems(MonoSingleton<TimeManager>.Instance.ServerUtcTime))
        {
            MonoSingleton<ShopManager>.Instance.GiveItem(item);
            gems += item.itemType == ShopItem.ItemType.Gems ? (int)item.quantity : 0;
        }
        if (gems > 0)
        {
            uiManager.ShowReceiveGemEffect(gems, 10);
        }
        return gems;
    }

    /// <summary>The creatures charge ahead: the distance the game settings give, and the monster of the new level comes.</summary>
    public void Charge()
    {
        PlayerSystem.Instance.AddProgress(FormulaSettings.Instance.gameVars.chargeDistance);
        MonsterSystem.Instance.SpawnMonster();
    }

    /// <summary>A golden monster takes the place of the monster on the field: the same health, its gold times the golden
    /// monster boost's value.</summary>
    public void SwapGoldenMonster()
    {
        Monster monster = MonsterSystem.Instance.ActiveMonster;
        monster.gold = monster.gold * PowerUpManager.Instance.goldenMonsterBoostPowerUp.GetValue(PowerUp.State.ActiveSpecial);
    }

    /// <summary>The gold the queens earned while the game was closed, if any, waits in the offline gold pop-up; with the
    /// IdleAutoAdvanceProgress stat they also swam that many metres for each whole hour away, which the offline
    /// progress pop-up tells, and the monster of the new distance comes.</summary>
    private void OfferOfflineGold()
    {
        BigNumber gold = FormulaCalculations.CalculateOfflineGold(PlayerSystem.Instance.SecondsAway);
        if (gold <= BigNumber.ZERO)
        {
            return;
        }
        PlayerSystem.Instance.UncollectedOfflineGold = gold;
        uiManager.offlineGoldPopUp.ShowPopUp();
        int progress = MonoSingleton<GlobalStatSystem>.Instance.IdleAutoAdvanceProgress * (int)(PlayerSystem.Instance.SecondsAway / 3600d);
        if (progress > 0)
        {
            PlayerSystem.Instance.AddProgress(progress);
            MonsterSystem.Instance.SpawnMonster();
            uiManager.offlineProgressPopUp.SetParams(progress, gold);
            uiManager.offlineProgressPopUp.ShowPopUp();
        }
    }

    /// <summary>The offline gold goes to the player; its coins fly to the gold counter, which shows each as it lands.</summary>
    public void CollectOfflineGold()
    {
        BigNumber gold = PlayerSystem.Instance.UncollectedOfflineGold;
        PlayerSystem.Instance.UncollectedOfflineGold = ObscuredBigNumber.ZERO;
        PlayerSystem.Instance.AddGold(gold);
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGold, (double)gold);
        offlineGoldEffect.totalAmount = gold;
        offlineGoldEffect.PlayEffect(null, null);
    }

    public void SetPowerSaveMode(bool isOn)
    {
        powerSaveMode = isOn;
        PlayerPrefs.SetInt("PowerSaveMode", isOn ? 1 : 0);
    }

    /// <summary>Stops the play behind a full-screen pop-up: the creatures on the field hold still, and the listeners
    /// (such as the fairies' spawning) are told.</summary>
    public void PauseGame()
    {
        MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.ForEach(creature => creature.PauseCreature());
        OnGamePaused?.Invoke();
    }

    public void ResumeGame()
    {
        MonoSingleton<CreatureSpawnManager>.Instance.allActiveCreatures.ForEach(creature => creature.ResumeCreature());
        OnGameResumed?.Invoke();
    }

    /// <summary>Writes the saved game now.</summary>
    public void SaveGame(bool forceSave)
    {
        SaveGameSystem.Instance.SaveGame();
    }

    /// <summary>Grants the relics a prestige gives now. With reset it also starts a new run: back to the first metre with
    /// no gold, the crab at level 1 and the queens locked, every bonus applied anew; that counts as a prestige, and the
    /// first one starts the tutorial's steps that follow it. Then saves.</summary>
    public void Prestige(bool isReset, bool isSuperPrestige)
    {
        int relics = FormulaCalculations.CalculateTotalRelicsAmount(AutoCreatureSystem.Instance.GetTotalLevels(), PlayerSystem.Instance.Progress, MonoSingleton<ArtifactManager>.Instance.ArtifactsCount, isSuperPrestige);
        PlayerSystem.Instance.AddRelics(relics);
        PlayerSystem.Instance.SyncDisplayedRelics();
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedRelicsCollected, relics);
        if (isReset)
        {
            MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedPrestiges);
            PlayerSystem.Instance.PrestigeReset();
            MonoSingleton<GlobalStatSystem>.Instance.PrestigeReset();
            MonoSingleton<CrystalManager>.Instance.PrestigeReset();
            MonoSingleton<ArtifactManager>.Instance.PrestigeReset();
            MonoSingleton<EvolutionManager>.Instance.ApplyStats();
            MonoSingleton<CustomCreatureManager>.Instance.ApplyStats();
            MonoSingleton<SkillManager>.Instance.ApplyStats();
            PlayerCreatureSystem.Instance.PrestigeReset();
            AutoCreatureSystem.Instance.PrestigeReset();
            MonoSingleton<CreatureSpawnManager>.Instance.PrestigeReset();
            uiManager.uiAutoCreatureList.GetComponent<AutoCreatureUpgradeList>().Init();
            MonsterSystem.Instance.SpawnMonster();
            if (PlayerSystem.Instance.PrestigeCount == 1)
            {
                tutorialManager.TriggerAfterFirstPrestigeTutorial();
            }
        }
        SaveGame(true);
    }

    /// <summary>Shares the player's furthest distance and monster kills.</summary>
    public void ShareFacebookStats()
    {
        StatisticsManager statistics = MonoSingleton<StatisticsManager>.Instance;
        FacebookAgent.Share(string.Format(Language.Get("ui_share_textformat_stats", "Game"),
                                          statistics.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestDistanceReached).ToString("N0"),
                                          statistics.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedMonsterKills).ToGameDisplayString()));
    }

    /// <summary>Shares the player's place in a tournament and the distance swum in it.</summary>
    public void ShareFacebookTournamentResult(int rank, int progress)
    {
        FacebookAgent.Share(string.Format(Language.Get("ui_share_textformat_tournament", "Game"), rank, progress));
    }

    /// <summary>Shakes the game camera; a shake that is still running ends first, so the camera returns to its place.</summary>
    public void ShakeCamera(float duration, float strength, int vibrato, float randomness)
    {
        gameCamera.transform.DOKill(true);
        gameCamera.transform.DOShakePosition(duration, strength, vibrato, randomness);
    }

    private void OnApplicationQuit()
    {
        SaveGame(true);
    }
}
