using System;
using System.Collections.Generic;

/// <summary>
/// An idol quest: its main mission, which counts the idol's fragments, and its sub-missions. Initialize builds them
/// anew from their data; they count progress while IdolQuestManager runs the quest.
/// </summary>
[Serializable]
public class IdolEventMission
{
    public MissionData mainMissionData;
    public MissionData[] missionDataList;

    private MissionManager.Mission mainMission;
    private List<MissionManager.Mission> missionList = new List<MissionManager.Mission>();

    public MissionManager.Mission MainMission
    {
        get { return mainMission; }
    }

    public List<MissionManager.Mission> MissionList
    {
        get { return missionList; }
    }

    public void Initialize()
    {
        mainMission = new MissionManager.Mission(mainMissionData);
        missionList = new List<MissionManager.Mission>();
        foreach (MissionData data in missionDataList)
        {
            missionList.Add(new MissionManager.Mission(data));
        }
    }
}
