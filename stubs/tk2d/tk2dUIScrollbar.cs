// Stand-in for 2D Toolkit's tk2dUIScrollbar: a slider whose value (0 to 1) follows the point where its bar is
// pressed, along barLength world units centred on the bar's object, and which tells its listeners of each change;
// nothing is drawn.
using System;
using UnityEngine;

public class tk2dUIScrollbar : MonoBehaviour
{
    public tk2dUIItem thumbBtn;
    public tk2dUIItem barUIItem;
    public float barLength = 1f;

    private float value;

    public event Action<tk2dUIScrollbar> OnScroll;

    public float Value
    {
        get { return value; }
        set
        {
            this.value = Mathf.Clamp01(value);
            OnScroll?.Invoke(this);
        }
    }

    private void Awake()
    {
        barUIItem.OnDown += BarDownHandler;
    }

    private void BarDownHandler()
    {
        Vector3 point = tk2dUIManager.Instance.GetUICameraForControl(gameObject).ScreenToWorldPoint(barUIItem.Touch.position);
        Value = (point.x - barUIItem.transform.position.x) / barLength + 0.5f;
    }
}
