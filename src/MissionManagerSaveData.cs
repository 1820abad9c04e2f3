using System.Collections.Generic;

/// <summary>
/// The missions' part of the saved game: each mission the mission manager holds, the idol quest activated and each
/// idol quest's missions. ParseFrom converts the forms saved by older game data versions.
/// </summary>
public class MissionManagerSaveData
{
    public MissionSaveData WatchAd;
    public MissionSaveData FairyEvent;
    public MissionSaveData FairyEvent2;
    public MissionSaveData UpFairyEvent;
    public MissionSaveData Tournament;
    public MissionSaveData CoopEvent;
    public MissionSaveData Coop2Event;
    public TimedMissionSaveData PearlHunt;
    public IdolQuestManager.IdolQuests IdolQuestActivated;
    public IdolQuestSaveData GoldenRayIdolMission;
    public IdolQuestSaveData BurrowerCrabIdolMission;
    public IdolQuestSaveData EvmevanMiniCrabIdolMission;

    /// <summary>From the form saved up to game data version 19, where a mission kept only its progress.</summary>
    public void ParseFrom(MissionManagerSaveData_v19 oldData)
    {
        WatchAd = new MissionSaveData { Progress = oldData.WatchAd };
        FairyEvent = new MissionSaveData { Progress = oldData.FairyEvent };
    }

    /// <summary>From the form saved with game data version 20, where a mission kept a flag for each reward.</summary>
    public void ParseFrom(MissionManagerSaveData_v20 oldData)
    {
        WatchAd = ParseMission(oldData.WatchAd);
        FairyEvent = ParseMission(oldData.FairyEvent);
        CoopEvent = ParseMission(oldData.CoopEvent);
    }

    /// <summary>From the form saved up to game data version 43, where each idol event was one mission: it becomes
    /// its idol quest's main mission.</summary>
    public void ParseFrom(MissionManagerSaveData_v43 oldData)
    {
        WatchAd = oldData.WatchAd;
        FairyEvent = oldData.FairyEvent;
        FairyEvent2 = oldData.FairyEvent2;
        UpFairyEvent = oldData.UpFairyEvent;
        Tournament = oldData.Tournament;
        CoopEvent = oldData.CoopEvent;
        Coop2Event = oldData.Coop2Event;
        PearlHunt = oldData.PearlHunt;
        GoldenRayIdolMission = new IdolQuestSaveData { MainMission = oldData.GoldenRayIdolEvent };
        BurrowerCrabIdolMission = new IdolQuestSaveData { MainMission = oldData.BurrowerCrabIdolEvent };
        EvmevanMiniCrabIdolMission = new IdolQuestSaveData { MainMission = oldData.EvmevanMiniCrabIdolEvent };
    }

    /// <summary>The claimed flags become the indices of the rewards claimed; a mission not saved stays absent.</summary>
    private static MissionSaveData ParseMission(MissionManagerSaveData_v20.MissionSaveData oldMission)
    {
        if (oldMission == null)
        {
            return null;
        }
        MissionSaveData mission = new MissionSaveData { Id = oldMission.Id, Progress = oldMission.Progress, Completed = oldMission.Completed, ClaimedRewards = new List<int>() };
        for (int i = 0; i < oldMission.RewardsClaimed.Length; i++)
        {
            if (oldMission.RewardsClaimed[i])
            {
                mission.ClaimedRewards.Add(i);
            }
        }
        return mission;
    }
}
