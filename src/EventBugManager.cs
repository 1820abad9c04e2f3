using System;
using UnityEngine;

/// <summary>
/// The monthly event's bugs: spawns them on the field, from the EventBug pool, inside its spawn area. While a premium
/// burst of bugs spawns, IsPremiumSpawning holds, with OnPremiumSpawnBegin and OnPremiumSpawnEnded around it, so that
/// the fairies wait. A bug picked up gives its jade experience, and its reward pop-up opens.
/// </summary>
public class EventBugManager : MonoSingleton<EventBugManager>
{
    public BoxArea spawnArea;
    /// <summary>The jade experience a bug gives.</summary>
    public int expPerBug = 10;

    public event Action OnPremiumSpawnBegin;
    public event Action OnPremiumSpawnEnded;

    public bool IsPremiumSpawning { get; private set; }

    public int ExpPerBug
    {
        get { return expPerBug; }
    }

    /// <summary>Whether bugs may come on their own; the jade tutorial turns it on once it has shown the first bug.</summary>
    public bool IsAutoSpawnEnabled { get; set; }

    /// <summary>A bug of that type, placed at a random spot of the spawn area and shown.</summary>
    public EventBug SpawnBug(EventBug.Types type)
    {
        GameObject bugObject = MonoSingleton<ObjectPoolManager>.Instance.RequestObject("EventBug");
        EventBug bug = bugObject.GetComponent<EventBug>();
        bug.type = type;
        bug.transform.position = spawnArea.GetRandomPosition();
        bugObject.SetActive(true);
        return bug;
    }

    /// <summary>The bug leaves the field and its experience goes to the jade level; its reward pop-up then offers five
    /// times as much for a video.</summary>
    public void PickUpBug(EventBug bug)
    {
        bug.gameObject.SetActive(false);
        MonoSingleton<MonthlyLevelManager>.Instance.AddExp(ExpPerBug);
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.EVENTBUG_REWARD);
    }

    /// <summary>Experience particles, one per bug's worth of the experience, fly from the position to the Ancient Scarab
    /// button.</summary>
    public void PlayExpEffect(Vector3 position, int exp)
    {
        ParticleExplosionEffect effect = MonoSingleton<ObjectPoolManager>.Instance.RequestObject("JadeExplosionEffect").GetComponent<ParticleExplosionEffect>();
        effect.ParticlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("ExpParticle");
        effect.particleAmount = Mathf.Max(1, exp / ExpPerBug);
        effect.particleDestination = MonoSingleton<UIManager>.Instance.ancientScarabButton.transform;
        effect.transform.position = position;
        effect.gameObject.SetActive(true);
        effect.PlayEffect(() => effect.gameObject.SetActive(false));
    }
}
