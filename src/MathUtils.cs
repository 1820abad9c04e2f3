using UnityEngine;

/// <summary>
/// Geometry the game's movement uses.
/// </summary>
public static class MathUtils
{
    /// <summary>Where the line from origin along direction reaches height y; a level line keeps origin's x.</summary>
    public static Vector3 CalculateLinearPositionAtY(Vector3 origin, Vector3 direction, float y)
    {
        if (direction.y == 0f)
        {
            return new Vector3(origin.x, y, origin.z);
        }
        float distance = (y - origin.y) / direction.y;
        return new Vector3(origin.x + direction.x * distance, y, origin.z + direction.z * distance);
    }
}
