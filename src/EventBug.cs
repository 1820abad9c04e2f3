using UnityEngine;

/// <summary>
/// A bug of the monthly event, spawned on the field by EventBugManager.
/// </summary>
public class EventBug : MonoBehaviour
{
    public enum Types
    {
        NORMAL
    }

    public Types type;
}
