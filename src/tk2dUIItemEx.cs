/*
 * Adds double-click and long-press events to a tk2dUIItem by timing its down and click callbacks
 * with Time.time. The starting value of -999 keeps the first click from counting as a double
 * click.
 */
using UnityEngine;

public class tk2dUIItemEx : MonoBehaviour
{
	public tk2dUIItem uiItem;
	public float doubleClickMaxTime = 1f;
	public float longPressMinTime = 1f;
	
	private float uiItemPreviousClickTime = -999;
	private float uiItemDownTime = -999;

	public event System.Action OnDoubleClick;
	public event System.Action<tk2dUIItem> OnDoubleClickUIItem;
	public event System.Action OnLongPress;
	public event System.Action<tk2dUIItem> OnLongPressUIItem;

	void Awake()
	{
		if (uiItem != null)
		{
			uiItem.OnClickUIItem += UIItemClickHandler;
			uiItem.OnDownUIItem += UIItemDownHandler;
		}
	}

	void UIItemDownHandler (tk2dUIItem uiItem)
	{
		uiItemDownTime = Time.time;
	}

	void UIItemClickHandler (tk2dUIItem uiItem)
	{
		// A quick click fires the double-click events but does not update the stored time, so a
		// third click within the window also counts as a double click.
		if (Time.time - uiItemPreviousClickTime <= doubleClickMaxTime)
		{
			if (OnDoubleClick != null)
			{
				OnDoubleClick();
			}

			if (OnDoubleClickUIItem != null)
			{
				OnDoubleClickUIItem(uiItem);
			}
		}
		else
		{
			uiItemPreviousClickTime = Time.time;
		}
	}

	void Update() {
		// Fires on every frame while the item is held past longPressMinTime. This needs uiItem to
		// be assigned, even though Awake allows it to be null.
		if (uiItem.IsPressed && (uiItemDownTime + longPressMinTime <= Time.time))
		{
			if (OnLongPress != null)
			{
				OnLongPress();
			}
			
			if (OnLongPressUIItem != null)
			{
				OnLongPressUIItem(uiItem);
			}
		}
	}
}
