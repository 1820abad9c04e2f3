using System;
using System.Collections.Generic;

/// <summary>
/// A power-up: bought and upgraded in levels, activated for its duration, during which its value goes to its bonus
/// stats, then cooling down until it can be activated again. A special activation (a fairy's, say) needs no level and
/// leaves no cooldown. A power-up that stacks rises a level with each activation, up to its cap, each adding its
/// duration, and drops back to level 0 when the time runs out. From the level its talents need, one of them can be
/// chosen.
/// </summary>
public class PowerUp
{
    public enum State
    {
        Inactive,
        Active,
        ActiveSpecial
    }

    public PowerUpData powerUpData;
    public int level;

    private readonly List<Stat> appliedStats = new List<Stat>();

    public event Action OnUnlocked;
    public event Action OnTalentChanged;
    public event Action OnCooldownReset;
    public event Action OnActivated;
    public event Action OnDeactivated;
    public event Action OnUpgraded;

    public PowerUp(PowerUpData powerUpData)
    {
        this.powerUpData = powerUpData;
        SelectedTalentIndex = -1;
    }

    public State CurrentState { get; private set; }

    public bool IsLocked
    {
        get { return level <= 0; }
    }

    public bool IsActive
    {
        get { return CurrentState != State.Inactive; }
    }

    /// <summary>-1 while no talent is chosen.</summary>
    public int SelectedTalentIndex { get; private set; }

    public PowerUpTalentData SelectedTalentData
    {
        get { return powerUpData.talents[SelectedTalentIndex]; }
    }

    /// <summary>Whether the power-up has talents and its level reaches the one they need.</summary>
    public bool IsTalentRequirementMet
    {
        get { return powerUpData.talents.Length > 0 && level >= powerUpData.talentLevelRequirement; }
    }

    public tk2dSpriteData IconSprite
    {
        get { return powerUpData.iconSprite; }
    }

    public float Duration
    {
        get { return powerUpData.duration + powerUpData.durationPerLevel * Math.Max(level - 1, 0); }
    }

    public float DurationRemaining { get; private set; }

    public float CooldownRemaining { get; private set; }

    public float NormalizedDurationRemaining
    {
        get { return Math.Min(DurationRemaining / Duration, 1f); }
    }

    public float NormalizedCooldownRemaining
    {
        get { return powerUpData.cooldown > 0f ? CooldownRemaining / powerUpData.cooldown : 0f; }
    }

    /// <summary>The value at the power-up's level; a special activation counts a locked power-up as level 1.</summary>
    public int GetValue(State state)
    {
        int valueLevel = state == State.ActiveSpecial ? Math.Max(level, 1) : level;
        return powerUpData.baseValue + powerUpData.valuePerLevel * (valueLevel - 1);
    }

    /// <summary>The value its description shows, as a special activation gives it.</summary>
    public string GetDescriptionDynamicValueString()
    {
        return GetValue(State.ActiveSpecial).ToString();
    }

    public bool CanActivate()
    {
        return !IsLocked && !IsActive && CooldownRemaining <= 0f;
    }

    public void Activate()
    {
        Start(State.Active, powerUpData.maxStacks > 0 || CurrentState == State.Active);
    }

    public void ActivateSpecial()
    {
        Start(CurrentState == State.Active ? State.Active : State.ActiveSpecial, powerUpData.maxStacks > 0);
    }

    /// <summary>Activates on top of whatever it is doing: the durations add up, and any cooldown waits for the end.</summary>
    public void StackableActivate()
    {
        Start(State.Active, true);
    }

    private void Start(State state, bool addsDuration)
    {
        if (powerUpData.maxStacks > 0)
        {
            level = Math.Min(level + 1, powerUpData.maxStacks);
        }
        DurationRemaining = (addsDuration ? Math.Max(DurationRemaining, 0f) : 0f) + Duration;
        CurrentState = state;
        ApplyStats();
        OnActivated?.Invoke();
    }

    /// <summary>Time passes: the active time runs down, and what is left of the step after it ends runs the cooldown down.</summary>
    public void Update(float deltaTime)
    {
        if (IsActive)
        {
            DurationRemaining -= deltaTime;
            if (DurationRemaining > 0f)
            {
                return;
            }
            deltaTime = -DurationRemaining;
            Deactivate();
        }
        CooldownRemaining = Math.Max(0f, CooldownRemaining - deltaTime);
    }

    private void Deactivate()
    {
        if (CurrentState == State.Active)
        {
            CooldownRemaining = powerUpData.cooldown;
        }
        CurrentState = State.Inactive;
        DurationRemaining = 0f;
        RemoveStats();
        if (powerUpData.maxStacks > 0)
        {
            level = 0;
        }
        OnDeactivated?.Invoke();
    }

    public void ResetCooldown()
    {
        CooldownRemaining = 0f;
        OnCooldownReset?.Invoke();
    }

    public void Upgrade(int levels)
    {
        bool wasLocked = IsLocked;
        level += levels;
        if (IsActive)
        {
            ApplyStats();
        }
        if (wasLocked)
        {
            OnUnlocked?.Invoke();
        }
        OnUpgraded?.Invoke();
    }

    /// <summary>Switches to the next of its talents, the first when none is chosen.</summary>
    public void SelectNextTalent()
    {
        SelectedTalentIndex = (SelectedTalentIndex + 1) % powerUpData.talents.Length;
        OnTalentChanged?.Invoke();
    }

    private void ApplyStats()
    {
        RemoveStats();
        foreach (Stat.Type type in powerUpData.bonusStatType)
        {
            Stat stat = new Stat(type, GetValue(CurrentState));
            MonoSingleton<GlobalStatSystem>.Instance.AddStat(stat);
            appliedStats.Add(stat);
        }
    }

    private void RemoveStats()
    {
        appliedStats.ForEach(MonoSingleton<GlobalStatSystem>.Instance.RemoveStat);
        appliedStats.Clear();
    }

    public PowerUpSaveData GetSaveData()
    {
        return new PowerUpSaveData { Level = level, State = CurrentState, Duration = DurationRemaining, Cooldown = CooldownRemaining, Talent = SelectedTalentIndex };
    }

    /// <summary>As saved, then the seconds since the save pass.</summary>
    public void LoadSaveData(PowerUpSaveData data, float secondsAway)
    {
        level = data.Level;
        CurrentState = data.State;
        DurationRemaining = data.Duration;
        CooldownRemaining = data.Cooldown;
        SelectedTalentIndex = data.Talent;
        if (IsActive)
        {
            ApplyStats();
        }
        Update(secondsAway);
    }
}
