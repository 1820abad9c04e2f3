using System;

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
}
