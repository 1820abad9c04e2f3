using System;

/// <summary>
/// The daily dungeon, a special run of the game (GameManager.GameMode.Special_DailyDungeon). OnComplete tells that a
/// dungeon run was completed.
/// </summary>
public class DailyDungeonManager : MonoSingleton<DailyDungeonManager>
{
    public event Action OnComplete;
}
