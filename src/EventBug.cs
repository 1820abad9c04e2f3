using UnityEngine;

/// <summary>
/// A bug of the monthly event, spawned on the field by EventBugManager: a tap picks it up.
/// </summary>
public class EventBug : MonoBehaviour
{
    public enum Types
    {
        NORMAL
    }

    public Types type;
    public tk2dUIItem uiItem;

    private void Awake()
    {
        uiItem.OnClick += Tap;
    }

    private void Tap()
    {
        MonoSingleton<EventBugManager>.Instance.PickUpBug(this);
    }
}
