using UnityEngine;

/// <summary>
/// Helpers on GameObject.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>Changes the active state only when it differs, so no activation messages run for nothing.</summary>
    public static void SetActiveWithCheck(this GameObject gameObject, bool active)
    {
        if (gameObject.activeSelf != active)
        {
            gameObject.SetActive(active);
        }
    }
}
