using System;
using UnityEngine;

/// <summary>
/// The monthly event's bugs: spawns them on the field, from the EventBug pool, inside its spawn area. While a premium
/// burst of bugs spawns, IsPremiumSpawning holds, with OnPremiumSpawnBegin and OnPremiumSpawnEnded around it, so that
/// the fairies wait.
/// </summary>
public class EventBugManager : MonoSingleton<EventBugManager>
{
    public BoxArea spawnArea;

    public event Action OnPremiumSpawnBegin;
    public event Action OnPremiumSpawnEnded;

    public bool IsPremiumSpawning { get; private set; }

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
}
