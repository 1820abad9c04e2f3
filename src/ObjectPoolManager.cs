using System;
using UnityEngine;

/// <summary>
/// The scene's object pools, found by name.
/// </summary>
public class ObjectPoolManager : MonoSingleton<ObjectPoolManager>
{
    public ObjectPool[] pools;

    public ObjectPool GetPool(string poolName)
    {
        return Array.Find(pools, pool => pool.poolName == poolName);
    }

    /// <summary>An inactive object from the pool of that name.</summary>
    public GameObject RequestObject(string poolName)
    {
        return GetPool(poolName).RequestObject();
    }
}
