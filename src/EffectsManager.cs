using System;
using UnityEngine;

/// <summary>
/// Plays the game's effects by id: the scene's own effects, and pooled ones from the object pool of their name.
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

    // The effects that sit in the scene, each on an object named after its id; the others come from the object pool of
    // their name.
    public GameObject[] sceneEffects;

    public VisualEffect GetSceneEffect(Effects effect)
    {
        GameObject sceneEffect = Array.Find(sceneEffects, effectObject => effectObject.name == effect.ToString());
        return sceneEffect == null ? null : sceneEffect.GetComponent<VisualEffect>();
    }

    /// <summary>Plays the effect: a scene effect where it is, or moved and turned as given; a pooled one at the position (or the
    /// pool's), turned and scaled as given, under parent if one is given. onComplete runs when a scene effect ends.</summary>
    public VisualEffect PlayEffect(Effects effect, Vector3? position = null, Quaternion? rotation = null, Vector3? scale = null, Transform parent = null, bool worldPositionStays = true, Action onComplete = null)
    {
        VisualEffect sceneEffect = GetSceneEffect(effect);
        if (sceneEffect != null)
        {
            sceneEffect.transform.position = position ?? sceneEffect.transform.position;
            sceneEffect.transform.rotation = rotation ?? sceneEffect.transform.rotation;
            sceneEffect.PlayEffect(onComplete, null);
            return sceneEffect;
        }
        ObjectPool pool = MonoSingleton<ObjectPoolManager>.Instance.GetPool(effect.ToString());
        GameObject effectObject = pool.RequestObject();
        effectObject.transform.SetParent(parent != null ? parent : pool.transform, worldPositionStays);
        effectObject.transform.position = position ?? pool.transform.position;
        effectObject.transform.rotation = rotation ?? Quaternion.identity;
        effectObject.transform.localScale = scale ?? Vector3.one;
        effectObject.SetActive(true);
        return effectObject.GetComponent<VisualEffect>();
    }
}
