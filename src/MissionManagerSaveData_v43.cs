/// <summary>
/// The missions' part of the saved game from game data version 21 to 43: the missions of today's form, but each idol
/// event a single mission, before idol quests had sub-missions.
/// </summary>
public class MissionManagerSaveData_v43
{
    public MissionSaveData WatchAd;
    public MissionSaveData FairyEvent;
    public MissionSaveData FairyEvent2;
    public MissionSaveData UpFairyEvent;
    public MissionSaveData Tournament;
    public MissionSaveData CoopEvent;
    public MissionSaveData Coop2Event;
    public TimedMissionSaveData PearlHunt;
    public MissionSaveData GoldenRayIdolEvent;
    public MissionSaveData BurrowerCrabIdolEvent;
    public MissionSaveData EvmevanMiniCrabIdolEvent;
}
