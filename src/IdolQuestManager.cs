using System.Collections.Generic;

/// <summary>
/// The idol quests: the one the mission manager has activated has its main mission and sub-missions count the
/// game's actions; the others wait.
/// </summary>
public class IdolQuestManager : MonoSingleton<IdolQuestManager>
{
    public enum IdolQuests
    {
        None,
        MiniCrabIdol,
        GoldenRayIdol,
        BurrowerCrabIdol
    }

    private Dictionary<IdolQuests, IdolEventMission> quests;

    /// <summary>Knows each idol quest of the mission manager by its name.</summary>
    public void Initialize()
    {
        MissionManager missions = MonoSingleton<MissionManager>.Instance;
        quests = new Dictionary<IdolQuests, IdolEventMission>
        {
            { IdolQuests.MiniCrabIdol, missions.evmevanMiniCrabIdolQuest },
            { IdolQuests.GoldenRayIdol, missions.goldenRayIdolQuest },
            { IdolQuests.BurrowerCrabIdol, missions.burrowerCrabIdolQuest }
        };
    }

    /// <summary>Runs the activated quest, once its progress is restored: its missions count from now on.</summary>
    public void InitQuest()
    {
        MissionManager missions = MonoSingleton<MissionManager>.Instance;
        if (quests.TryGetValue(missions.idolQuestActivated, out IdolEventMission quest))
        {
            missions.RegisterMission(quest.MainMission);
            quest.MissionList.ForEach(missions.RegisterMission);
        }
    }
}
