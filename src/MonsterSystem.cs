/// <summary>
/// The monsters of the game: the one the creatures are fighting now.
/// </summary>
public class MonsterSystem : MonoSingleton<MonsterSystem>
{
    public Monster ActiveMonster { get; set; }
}
