using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The monthly event's bugs: spawns them on the field, from the EventBug pool, inside its spawn area: one every
/// spawnInterval seconds while the collection phase (MONTHLY_GENE) runs and auto spawn is on, and a premium burst of
/// burstSpawnCount bugs when one is bought. A bug picked up gives its jade experience, and its reward pop-up opens.
/// While a premium burst of bugs spawns, IsPremiumSpawning holds, with OnPremiumSpawnBegin and OnPremiumSpawnEnded
/// around it, so that the fairies wait.
/// </summary>
public class EventBugManager : MonoSingleton<EventBugManager>
{
    public BoxArea spawnArea;
    /// <summary>The jade experience a bug gives.</summary>
    public int expPerBug = 10;
    public float spawnInterval = 60f;
    /// <summary>Seconds a bug stays on the field before it flies off.</summary>
    public float bugLifetime = 20f;
    public int burstSpawnCount = 20;
    /// <summary>Seconds between the bugs of a burst.</summary>
    public float burstSpawnInterval = 0.5f;
    /// <summary>The gems a burst costs.</summary>
    public int burstSpawnGemCost = 50;

    public event Action OnPremiumSpawnBegin;
    public event Action OnPremiumSpawnEnded;

    public bool IsPremiumSpawning { get; private set; }

    /// <summary>Whether bugs may come on their own; the jade tutorial turns it on once it has shown the first bug.</summary>
    public bool IsAutoSpawnEnabled { get; set; }

    public int ExpPerBug
    {
        get { return expPerBug; }
    }

    public void StartSpawning()
    {
        StartCoroutine(AutoSpawnRoutine());
    }

    /// <summary>Time counts only while bugs may come on their own, so a burst or the end of the collection holds the
    /// countdown.</summary>
    private IEnumerator AutoSpawnRoutine()
    {
        while (true)
        {
            float elapsed = 0f;
            while (elapsed < spawnInterval)
            {
                if (IsAutoSpawnEnabled && !IsPremiumSpawning && MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY_GENE"))
                {
                    elapsed += Time.deltaTime;
                }
                yield return null;
            }
            SpawnBug(EventBug.Types.NORMAL);
        }
    }

    /// <summary>A bug of that type, placed at a random spot of the spawn area and shown.</summary>
    public EventBug SpawnBug(EventBug.Types type)
    {
        GameObject bugObject = MonoSingleton<ObjectPoolManager>.Instance.RequestObject("EventBug");
        EventBug bug = bugObject.GetComponent<EventBug>();
        bug.type = type;
        bug.transform.position = spawnArea.GetRandomPosition();
        bug.Show(bugLifetime);
        return bug;
    }

    /// <summary>The premium burst: its bugs come one by one; it ends when the last of them has flown off.</summary>
    public void StartBurstSpawn()
    {
        StartCoroutine(BurstSpawnRoutine());
    }

    private IEnumerator BurstSpawnRoutine()
    {
        IsPremiumSpawning = true;
        OnPremiumSpawnBegin?.Invoke();
        for (int i = 0; i < burstSpawnCount; i++)
        {
            SpawnBug(EventBug.Types.NORMAL);
            yield return new WaitForSeconds(burstSpawnInterval);
        }
        yield return new WaitForSeconds(bugLifetime);
        IsPremiumSpawning = false;
        OnPremiumSpawnEnded?.Invoke();
    }

    /// <summary>The bug leaves the field and its experience goes to the jade level; its reward pop-up then offers five
    /// times as much for a video.</summary>
    public void PickUpBug(EventBug bug)
    {
        bug.Kill();
        MonoSingleton<MonthlyLevelManager>.Instance.AddExp(ExpPerBug);
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.EVENTBUG_REWARD);
    }

    /// <summary>Jade particles, one per bug's worth of the experience, fly from the position to the Ancient Scarab
    /// button.</summary>
    public void PlayExpEffect(Vector3 position, int exp)
    {
        ParticleExplosionEffect effect = MonoSingleton<ObjectPoolManager>.Instance.RequestObject("JadeExplosionEffect").GetComponent<ParticleExplosionEffect>();
        effect.ParticlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("JadeParticle");
        effect.particleAmount = Mathf.Max(1, exp / ExpPerBug);
        effect.particleDestination = MonoSingleton<UIManager>.Instance.ancientScarabButton.transform;
        effect.transform.position = position;
        effect.gameObject.SetActive(true);
        effect.PlayEffect(() => effect.gameObject.SetActive(false));
    }
}
