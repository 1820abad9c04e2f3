using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The power-ups: those of the HUD's skill buttons, bought and upgraded in the power-up list, and the special ones
/// that other parts of the game activate (massive gold, instant kill, refresh skills, auto tap, the monster gold
/// boost). It runs their time and their effects, and keeps their levels, active time and cooldowns in the saved game,
/// counting the time away from the game.
/// </summary>
public class PowerUpManager : MonoSingleton<PowerUpManager>, ISaveGameDataHandler
{
    public enum PowerUpType
    {
        AutoSpawn,
        Critical,
        ExtraAutoCreature,
        ExtraPlayerCreature,
        Gold
    }

    private class SaveData
    {
        public DateTime SaveTime;
        public List<PowerUpSaveData> PowerUps;
    }

    public PowerUpSettings settings;
    public SkillButton[] skillButtons;
    // Where auto spawned crabs and auto taps land.
    public BoxArea tapArea;
    public NinjaCrabEffect ninjaCrabEffect;
    public float autoTapInterval = 0.1f;

    [NonSerialized]
    public PowerUp[] powerUps;
    [NonSerialized]
    public PowerUp massiveGoldSpecialPowerUp;
    [NonSerialized]
    public PowerUp instantKillSpecialPowerUp;
    [NonSerialized]
    public PowerUp refreshSkillSpecialPowerUp;
    [NonSerialized]
    public PowerUp autoTapSpecialPowerUp;
    [NonSerialized]
    public PowerUp monsterGoldBoostSpecialPowerUp;
    [NonSerialized]
    public PowerUp goldenMonsterBoostPowerUp;
    [NonSerialized]
    public PowerUp speedBoostPowerUp;

    private float autoSpawnTime;
    private float autoTapTime;

    public event Action OnPowerUpActivated;

    private IEnumerable<PowerUp> AllPowerUps
    {
        get { return powerUps.Concat(new[] { massiveGoldSpecialPowerUp, instantKillSpecialPowerUp, refreshSkillSpecialPowerUp, autoTapSpecialPowerUp, monsterGoldBoostSpecialPowerUp, goldenMonsterBoostPowerUp, speedBoostPowerUp }); }
    }

    protected override void init()
    {
        base.init();
        powerUps = settings.powerUps.Select((data, i) => i == (int)PowerUpType.Gold ? new GoldPowerUp(data) : new PowerUp(data)).ToArray();
        massiveGoldSpecialPowerUp = new PowerUp(settings.massiveGold) { level = 1 };
        instantKillSpecialPowerUp = new PowerUp(settings.instantKill) { level = 1 };
        refreshSkillSpecialPowerUp = new PowerUp(settings.refreshSkill) { level = 1 };
        autoTapSpecialPowerUp = new PowerUp(settings.autoTap) { level = 1 };
        monsterGoldBoostSpecialPowerUp = new PowerUp(settings.monsterGoldBoost);
        goldenMonsterBoostPowerUp = new PowerUp(settings.goldenMonsterBoost) { level = 1 };
        speedBoostPowerUp = new PowerUp(settings.speedBoost) { level = 1 };
        massiveGoldSpecialPowerUp.OnActivated += GiveMassiveGold;
        instantKillSpecialPowerUp.OnActivated += () => ninjaCrabEffect.PlayEffect(null, null);
        refreshSkillSpecialPowerUp.OnActivated += () => Array.ForEach(powerUps, powerUp => powerUp.ResetCooldown());
        MonoSingleton<InputManager>.Instance.OnTap += ((GoldPowerUp)GetPowerUp(PowerUpType.Gold)).Tap;
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("PowerUp", this);
    }

    /// <summary>Each HUD skill button runs its power-up, as loaded.</summary>
    private void Start()
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            skillButtons[i].AssignPowerUp(powerUps[i]);
        }
    }

    public PowerUp GetPowerUp(PowerUpType type)
    {
        return powerUps[(int)type];
    }

    /// <summary>The skill button's power-up, activated as a special (a fairy's): locked or cooling down, it still runs.</summary>
    public void ActivatePowerUpSpecial(PowerUpType type)
    {
        GetPowerUp(type).ActivateSpecial();
    }

    public bool IsPowerUpActive(PowerUpType type)
    {
        return GetPowerUp(type).IsActive;
    }

    /// <summary>Gems to end every cooldown now: one for each started ten seconds of cooldown left.</summary>
    public int CalculateResetCooldownCost()
    {
        return powerUps.Sum(powerUp => (int)Math.Ceiling(powerUp.CooldownRemaining / 10f));
    }

    /// <summary>Every unlocked power-up of the skill buttons activates on top of whatever it is doing.</summary>
    public void StackableActivateAllPowerUps()
    {
        for (int i = 0; i < skillButtons.Length; i++)
        {
            if (!powerUps[i].IsLocked)
            {
                skillButtons[i].StackableActivate();
            }
        }
    }

    public void PowerActivateAction()
    {
        OnPowerUpActivated?.Invoke();
    }

    /// <summary>The massive gold: its value times the current level's monster gold, dropped from the monster.</summary>
    private void GiveMassiveGold()
    {
        BigNumber gold = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * massiveGoldSpecialPowerUp.GetValue(PowerUp.State.Active);
        PlayerSystem.Instance.AddGold(gold);
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedGold, (double)gold);
        MonoSingleton<CoinManager>.Instance.CreateCoinDrop(gold, MonoSingleton<CoinManager>.Instance.coinDropArea.transform.position, MonoSingleton<CoinManager>.Instance.coinDropArea.GetRandomPosition());
    }

    /// <summary>Time passes for every power-up; while auto spawn is active crabs come at its value a second, while auto
    /// tap is active the world is tapped at its value a second.</summary>
    private void Update()
    {
        foreach (PowerUp powerUp in AllPowerUps)
        {
            powerUp.Update(Time.deltaTime);
        }
        PowerUp autoSpawn = GetPowerUp(PowerUpType.AutoSpawn);
        autoSpawnTime = autoSpawn.IsActive ? autoSpawnTime + Time.deltaTime : 0f;
        while (autoSpawn.IsActive && autoSpawnTime >= 1f / autoSpawn.GetValue(autoSpawn.CurrentState))
        {
            autoSpawnTime -= 1f / autoSpawn.GetValue(autoSpawn.CurrentState);
            MonoSingleton<CreatureSpawnManager>.Instance.SpawnPlayerCreatures(tapArea.GetRandomPosition());
        }
        autoTapTime = autoTapSpecialPowerUp.IsActive ? autoTapTime + Time.deltaTime : 0f;
        while (autoTapTime >= autoTapInterval)
        {
            autoTapTime -= autoTapInterval;
            MonoSingleton<InputManager>.Instance.Tap(tapArea.GetRandomPosition());
        }
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(new SaveData { SaveTime = MonoSingleton<TimeManager>.Instance.ServerUtcTime, PowerUps = AllPowerUps.Select(powerUp => powerUp.GetSaveData()).ToList() });
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        SaveData data = JsonConvert.DeserializeObject<SaveData>(dataString);
        float secondsAway = (float)Math.Max(0d, (MonoSingleton<TimeManager>.Instance.ServerUtcTime - data.SaveTime).TotalSeconds);
        PowerUp[] all = AllPowerUps.ToArray();
        for (int i = 0; i < data.PowerUps.Count && i < all.Length; i++)
        {
            all[i].LoadSaveData(data.PowerUps[i], secondsAway);
        }
    }
}
