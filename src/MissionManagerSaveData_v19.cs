/// <summary>
/// The missions' part of the saved game up to game data version 19: the watch-ad and fairy event missions, each kept
/// as its progress alone.
/// </summary>
public class MissionManagerSaveData_v19
{
    public int WatchAd;
    public int FairyEvent;
}
