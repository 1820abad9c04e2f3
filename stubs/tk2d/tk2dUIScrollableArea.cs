// Stand-in for 2D Toolkit's tk2dUIScrollableArea: keeps the length of the content it scrolls over and of its visible
// window, the container of its content's layouts and how far it is scrolled (0 at the start, 1 at the end), and tells
// its listeners of a scroll; nothing is drawn.
using System;
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    [SerializeField]
    private float contentLength;

    [SerializeField]
    private float visibleAreaLength;

    [SerializeField]
    private tk2dUILayoutContainer contentLayoutContainer;

    private float value;

    public event Action<tk2dUIScrollableArea> OnScroll;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            OnScroll?.Invoke(this);
        }
    }

    /// <summary>The container that holds the scrolled content's layouts.</summary>
    public tk2dUILayoutContainer ContentLayoutContainer
    {
        get { return contentLayoutContainer; }
        set { contentLayoutContainer = value; }
    }

    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = value; }
    }

    /// <summary>The length of the window the content scrolls through.</summary>
    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set { visibleAreaLength = value; }
    }
}
