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

    public void PlayEffect(Effects effect, Vector3 position, Quaternion rotation)
    {
        GameObject effectObject = MonoSingleton<ObjectPoolManager>.Instance.GetPool(effect.ToString()).RequestObject();
        effectObject.transform.position = position;
        effectObject.transform.rotation = rotation;
        effectObject.SetActive(true);
    }
}
