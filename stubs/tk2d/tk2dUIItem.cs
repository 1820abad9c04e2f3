// Stand-in for 2D Toolkit's tk2dUIItem: a tappable UI item that raises its press events.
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

    public bool IsPressed { get; private set; }

    /// <summary>The touch that pressed the item; a simulated click has no screen point, so it stays at the origin.</summary>
    public tk2dUITouch Touch { get; }

    /// <summary>A press and release on the item: down, up, click, release.</summary>
    public void SimulateClick()
    {
        IsPressed = true;
        OnDown?.Invoke();
        OnDownUIItem?.Invoke(this);
        IsPressed = false;
        OnUp?.Invoke();
        OnUpUIItem?.Invoke(this);
        OnClick?.Invoke();
        OnClickUIItem?.Invoke(this);
        OnRelease?.Invoke();
        OnReleaseUIItem?.Invoke(this);
    }
}
