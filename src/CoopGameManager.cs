using System;
using System.Collections;

/// <summary>
/// The co-op battle mode as the rest of the game hears of it: the player entering it, and its monsters dying.
/// </summary>
public class CoopGameManager : MonoSingleton<CoopGameManager>
{
    public event Action<Monster> OnCoopMonsterDied;
    public event Action OnEnterCoopMode;

    protected override void init()
    {
        base.init();
        // Co-op monsters die as every monster does; their type tells them apart.
        MonsterSystem.Instance.OnMonsterDied += monster =>
        {
            if (monster.type == Monster.Type.CoopNormal || monster.type == Monster.Type.CoopBoss)
            {
                OnCoopMonsterDied?.Invoke(monster);
            }
        };
    }

    public void EnterCoopMode()
    {
        OnEnterCoopMode?.Invoke();
    }

    /// <summary>The tutorial's way in: co-op mode is entered as by an entry, with none spent.</summary>
    public IEnumerator EnterCoopTutorialCoroutine()
    {
        EnterCoopMode();
        yield break;
    }
}
