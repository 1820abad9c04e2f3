// Stand-in for 2D Toolkit's tk2dUIItem: a tappable UI item that raises its press events; the player and tests press,
// hold, move and release it. It finds the item above it.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnRelease;
    public event Action<tk2dUIItem> OnDownUIItem;
    public event Action<tk2dUIItem> OnUpUIItem;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;

    /// <summary>Whether a press on a child item also presses this one; kept, as a tap here goes to the item it names.</summary>
    public bool registerPressFromChildren;

    public bool IsPressed { get; private set; }

    /// <summary>The nearest item on an object above this one, or null.</summary>
    public tk2dUIItem ParentUIItem
    {
        get
        {
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                tk2dUIItem item = parent.GetComponent<tk2dUIItem>();
                if (item != null)
                {
                    return item;
                }
            }
            return null;
        }
    }

    /// <summary>The touch on the item: where the screen was last pressed.</summary>
    public tk2dUITouch Touch { get; private set; }

    /// <summary>A press and release on the item: down, up, click, release.</summary>
    public void SimulateClick()
    {
        SimulatePress(Touch.position);
        SimulateRelease();
    }

    /// <summary>Presses the item at that screen point, or moves the touch that holds it there.</summary>
    public void SimulatePress(Vector2 screenPosition)
    {
        Touch = new tk2dUITouch { position = screenPosition };
        if (!IsPressed)
        {
            IsPressed = true;
            OnDown?.Invoke();
            OnDownUIItem?.Invoke(this);
        }
    }

    /// <summary>The touch leaves the item: it is no longer pressed.</summary>
    public void Exit()
    {
        if (IsPressed)
        {
            IsPressed = false;
            OnUp?.Invoke();
            OnUpUIItem?.Invoke(this);
        }
    }

    /// <summary>Lets go of the item without a click.</summary>
    public void Release()
    {
        IsPressed = false;
        OnRelease?.Invoke();
        OnReleaseUIItem?.Invoke(this);
    }

    /// <summary>Lifts the touch over the item: up, click, release.</summary>
    public void SimulateRelease()
    {
        IsPressed = false;
        OnUp?.Invoke();
        OnUpUIItem?.Invoke(this);
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        OnRelease?.Invoke();
        OnReleaseUIItem?.Invoke(this);
    }
}
