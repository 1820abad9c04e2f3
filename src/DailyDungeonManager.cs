using System;

/// <summary>
/// The daily dungeon, a special run of the game (GameManager.GameMode.Special_DailyDungeon). OnComplete tells that a
/// dungeon run was completed; the runs themselves and their screens come with the dungeon's own job.
/// </summary>
public class DailyDungeonManager : MonoSingleton<DailyDungeonManager>
{
    public event Action OnComplete;
}
