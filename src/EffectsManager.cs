using UnityEngine;

/// <summary>
/// Plays the game's effects by id. A played effect comes from the object pool of its name.
/// </summary>
public class EffectsManager : MonoSingleton<EffectsManager>
{
    public enum Effects
    {
        AutoCreature_BloodStain,
        AutoCreature_LevelUp,
        BingoChestFly,
        BingoChestItem,
        BingoLineComplete,
        BuyEvmevanCrab,
        CoopRankUp,
        CrackerEffect,
        Creature_BloodStain,
        Creature_Death,
        Creature_Hit,
        Creature_LearnSkill,
        Creature_Spawn_A,
        DragonBundle,
        EasterEventReward,
        GemBox,
        NewBingoItem,
        QueenUnlock_A,
        TierRankUp
    }

    /// <summary>Plays the effect at the position, turned and scaled as given, under parent if one is given (it then
    /// moves with it).</summary>
    public void PlayEffect(Effects effect, Vector3 position, Quaternion? rotation = null, Vector3? scale = null, Transform parent = null)
    {
        ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool(effect.ToString());
        GameObject effectObject = pool.RequestObject();
        effectObject.transform.SetParent(parent != null ? parent : pool.transform, true);
        effectObject.transform.position = position;
        effectObject.transform.rotation = rotation ?? Quaternion.identity;
        effectObject.transform.localScale = scale ?? Vector3.one;
        effectObject.SetActive(true);
    }
}
