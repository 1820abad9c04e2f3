/// <summary>
/// The missions' part of the saved game with game data version 20: the watch-ad, fairy event and co-op event
/// missions, each with a claimed flag for each of its rewards.
/// </summary>
public class MissionManagerSaveData_v20
{
    public class MissionSaveData
    {
        public string Id;
        public int Progress;
        public int Completed;
        public bool[] RewardsClaimed;
    }

    public MissionSaveData WatchAd;
    public MissionSaveData FairyEvent;
    public MissionSaveData CoopEvent;
}
