using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// The start of the game, as the first scene holds it: creates the managers, loads the saved game and starts play:
/// the upgrade lists show the creatures as loaded, the queens bought before spawn again and the first monster comes.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    public enum State
    {
        GAMEPLAY
    }

    public UIManager uiManager;
    public Camera gameCamera;
    public Transform bossSpawnPosition;

    /// <summary>With power save on, creatures play no hit effect.</summary>
    public bool powerSaveMode;

    public State CurrentGameState { get; private set; }

    private void Start()
    {
        PlayerSystem.Instance.Load();
        MonoSingleton<CrystalManager>.Instance.Load();
        MonoSingleton<StatisticsManager>.Instance.Load();
        MonoSingleton<EvolutionManager>.Instance.Load();
        MonoSingleton<AutoCreatureSystem>.Instance.Load();
        PlayerCreatureSystem.Instance.Load();
        MonoSingleton<ArtifactManager>.Instance.Load();

        SaveGameSystem.Instance.LoadGame();

        MonoSingleton<AntiCheatHelper>.Instance.Load();

        uiManager.uiPlayerCreatureList.GetComponent<PlayerCreatureUpgradeList>().Init();
        uiManager.uiAutoCreatureList.GetComponent<AutoCreatureUpgradeList>().Init();
        uiManager.uiArtifactList.GetComponent<ArtifactUpgradeList>().Init();

        MonoSingleton<CreatureSpawnManager>.Instance.StartSpawning();
        MonsterSystem.Instance.SpawnMonster();
    }

    /// <summary>Writes the saved game now.</summary>
    public void SaveGame(bool forceSave)
    {
        SaveGameSystem.Instance.SaveGame();
    }

    /// <summary>Grants the relics a prestige gives now. With reset it also starts a new run: back to the first metre with
    /// no gold, the crab at level 1 and the queens locked, every bonus applied anew; that counts as a prestige. Then
    /// saves.</summary>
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
            PlayerCreatureSystem.Instance.PrestigeReset();
            AutoCreatureSystem.Instance.PrestigeReset();
            MonoSingleton<CreatureSpawnManager>.Instance.PrestigeReset();
            uiManager.uiAutoCreatureList.GetComponent<AutoCreatureUpgradeList>().Init();
            MonsterSystem.Instance.SpawnMonster();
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
