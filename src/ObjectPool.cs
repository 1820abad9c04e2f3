using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one prefab, made as they are asked for and handed out again once they are inactive.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    /// <summary>The name ObjectPoolManager.GetPool finds the pool by.</summary>
    public string poolName;

    public GameObject prefab;

    private readonly List<GameObject> pooledObjects = new List<GameObject>();
    private Transform container;

    /// <summary>Where new copies are made: the pool's own object unless another is set.</summary>
    public Transform poolContainer
    {
        get { return container != null ? container : transform; }
        set { container = value; }
    }

    /// <summary>An inactive copy of the prefab: one handed out before that is inactive again, else a new one.</summary>
    public GameObject RequestObject()
    {
        foreach (GameObject pooledObject in pooledObjects)
        {
            if (!pooledObject.activeSelf)
            {
                return pooledObject;
            }
        }
        GameObject newObject = Instantiate(prefab, poolContainer);
        pooledObjects.Add(newObject);
        return newObject;
    }
}
