using UnityEngine;

/// <summary>
/// A layout section holding a copy of a prefab, in a slot of the height given.
/// </summary>
public class GameObjectLayoutSection : LayoutSection
{
    public GameObject gameObjectPrefab;
    public float width;

    public override GameObject Create(Transform parent)
    {
        return Object.Instantiate(gameObjectPrefab, parent);
    }
}
