/*
 * Extension helpers on Transform: setters that change one axis of the world or local position and
 * keep the other two, and a method that destroys every child object.
 */
using UnityEngine;

/// <summary>
/// Helpers on Transform.
/// </summary>
public static class TransformExtensions
{
    public static void SetPositionX(this Transform transform, float x)
    {
        // Vector3 is a struct, so the property returns a copy; changing only its x would not move
        // the transform, so the whole changed copy is assigned back.
        Vector3 position = transform.position;
        position.x = x;
        transform.position = position;
    }

    public static void SetPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.position;
        position.y = y;
        transform.position = position;
    }

    public static void SetPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.position;
        position.z = z;
        transform.position = position;
    }

    public static void SetLocalPositionY(this Transform transform, float y)
    {
        Vector3 position = transform.localPosition;
        position.y = y;
        transform.localPosition = position;
    }

    public static void SetLocalPositionZ(this Transform transform, float z)
    {
        Vector3 position = transform.localPosition;
        position.z = z;
        transform.localPosition = position;
    }

    /// <summary>Destroys every child.</summary>
    public static void ClearChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            // Unity's Destroy takes effect only at the end of the frame, so the children stay
            // listed while this loop walks over them.
            Object.Destroy(child.gameObject);
        }
    }
}
