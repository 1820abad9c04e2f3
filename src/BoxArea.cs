using UnityEngine;

/// <summary>
/// A rectangle of the world, centred on this object, that picks positions inside it.
/// </summary>
public class BoxArea : MonoBehaviour
{
    public Vector2 size;

    public Vector3 GetRandomPosition()
    {
        Vector3 center = transform.position;
        return new Vector3(center.x + Random.Range(-size.x / 2f, size.x / 2f), center.y + Random.Range(-size.y / 2f, size.y / 2f), center.z);
    }
}
