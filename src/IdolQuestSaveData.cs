/// <summary>
/// An idol quest's part of the saved game: its main mission and, for the quest that was active, its sub-missions in
/// order; the others keep none.
/// </summary>
public class IdolQuestSaveData
{
    public MissionSaveData MainMission;
    public MissionSaveData[] SubMissions = new MissionSaveData[0];
}
