using UnityEngine;

/// <summary>
/// A bug of the monthly event, spawned on the field by EventBugManager: a tap picks it up; left alone, it flies off
/// when its time is up.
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

    /// <summary>Shows the bug for that many seconds.</summary>
    public void Show(float lifetime)
    {
        gameObject.SetActive(true);
        Invoke("Kill", lifetime);
    }

    private void Tap()
    {
        MonoSingleton<EventBugManager>.Instance.PickUpBug(this);
    }

    /// <summary>The bug goes back to its pool.</summary>
    public void Kill()
    {
        CancelInvoke("Kill");
        gameObject.SetActive(false);
    }
}
