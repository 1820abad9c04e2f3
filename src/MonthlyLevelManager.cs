using System;
using Newtonsoft.Json;

/// <summary>
/// The jade levels of the monthly event: experience gathered this month fills levels, each asking more than the one
/// before (MonthlySkillSettings); each level reached gives a skill point and counts as new until the jade screen has
/// shown it. A new MONTHLY event starts again from level 1. Kept in the saved game.
/// </summary>
public class MonthlyLevelManager : MonoSingleton<MonthlyLevelManager>, ISaveGameDataHandler
{
    private class SaveData
    {
        public string EventCode;
        public int Level = 1;
        public int CurrentExp;
        public int NewLevelCount;
    }

    private SaveData data = new SaveData();

    /// <summary>Raised when the levels have been loaded or started anew.</summary>
    public event Action OnInit;
    public event Action OnExpChanged;
    public event Action OnLevelUp;

    public int Level
    {
        get { return data.Level; }
    }

    /// <summary>The experience gathered towards the next level.</summary>
    public int CurrentExp
    {
        get { return data.CurrentExp; }
    }

    public int RequiredExpForNextLevel
    {
        get { return MonthlySkillSettings.Instance.baseRequiredExp + MonthlySkillSettings.Instance.requiredExpPerLevel * (data.Level - 1); }
    }

    /// <summary>Levels reached that the jade screen has not shown yet.</summary>
    public int NewLevelCount
    {
        get { return data.NewLevelCount; }
    }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("MonthlyLevel", this);
        StartMonth(MonthlySkillManager.GetMonthlyEventCode());
    }

    /// <summary>The share of the next level's experience gathered, from 0 to 1.</summary>
    public float GetExpFraction()
    {
        return (float)data.CurrentExp / RequiredExpForNextLevel;
    }

    /// <summary>Adds the experience; each level it fills gives a skill point.</summary>
    public void AddExp(int amount)
    {
        data.CurrentExp += amount;
        while (data.CurrentExp >= RequiredExpForNextLevel)
        {
            data.CurrentExp -= RequiredExpForNextLevel;
            data.Level++;
            data.NewLevelCount++;
            MonoSingleton<MonthlySkillManager>.Instance.AddSkillPoints(1);
            MonoSingleton<MonthlySkillManager>.Instance.ApplyStats();
            if (OnLevelUp != null)
            {
                OnLevelUp();
            }
        }
        if (OnExpChanged != null)
        {
            OnExpChanged();
        }
    }

    public void ClearNewLevelCount()
    {
        data.NewLevelCount = 0;
    }

    private void StartMonth(string eventCode)
    {
        data = new SaveData { EventCode = eventCode };
        Init();
    }

    private void Init()
    {
        MonoSingleton<MonthlySkillManager>.Instance.ApplyStats();
        if (OnInit != null)
        {
            OnInit();
        }
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    /// <summary>The saved levels, unless the events server now gives another MONTHLY event: then level 1 again.</summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        SaveData saved = JsonConvert.DeserializeObject<SaveData>(dataString);
        string eventCode = MonthlySkillManager.GetMonthlyEventCode();
        if (eventCode != null && eventCode != saved.EventCode)
        {
            StartMonth(eventCode);
            return;
        }
        data = saved;
        Init();
    }
}
