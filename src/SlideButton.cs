/*
 * Slide-to-confirm button. Pressing records the offset between pointer and button and subscribes
 * to the UI manager's per-input update. Each update maps the pointer onto the slide axis as a
 * value from 0 to 1. Releasing unsubscribes and tweens the value back to zero. The SlideValue
 * setter clamps the value and moves buttonTransform from the start position recorded in Awake.
 * Clicks fire when the value reaches clickTriggerPercentage, on release or during the drag
 * depending on triggerClick.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class SlideButton : SpriteButton 
{
	private const float MAX_BOUNCEBACK_DURATION = 0.5f;

	public enum ClickTrigger
	{
		OnRelease,
		OnMove
	}

	public enum SlideDirection
	{
		Up,
		Down,
		Left,
		Right
	}

	public Transform buttonTransform;
	public SlideDirection slideDirection;
	public float slideMaxDistance;
	public ClickTrigger triggerClick;

	[Range(0, 1)]
	[Tooltip("The distance (in percentage) to trigger click event")]
	public float clickTriggerPercentage = 1f;

	protected bool isButtonHeldDown;
	protected Vector3 dragPositionOffset;
	protected Vector3 buttonStartPosition;
	protected float slideValue;

	public virtual float SlideValue
	{
		get
		{
			return slideValue;
		}
		protected set
		{
			// Clamping keeps the button between its start and slideMaxDistance: 0.5 with Right and
			// a distance of 100 puts it 50 units right of start.
			slideValue = Mathf.Clamp01(value);

			Vector3 localPos = buttonTransform.localPosition;
			switch (slideDirection)
			{
				case SlideDirection.Up:
					localPos.y = Mathf.Lerp(buttonStartPosition.y, buttonStartPosition.y + slideMaxDistance, slideValue);
					break;

				case SlideDirection.Down:
					localPos.y = Mathf.Lerp(buttonStartPosition.y, buttonStartPosition.y - slideMaxDistance, slideValue);
					break;

				case SlideDirection.Left:
					localPos.x = Mathf.Lerp(buttonStartPosition.x, buttonStartPosition.x - slideMaxDistance, slideValue);
					break;

				case SlideDirection.Right:
					localPos.x = Mathf.Lerp(buttonStartPosition.x, buttonStartPosition.x + slideMaxDistance, slideValue);
					break;
			}

			buttonTransform.localPosition = localPos;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		GetUIItem().OnDown += UIItemDownHandler;
		GetUIItem().OnRelease += UiItemReleaseHandler;

		buttonStartPosition = buttonTransform.localPosition;
	}

	/// <summary>
	/// Left empty so a plain tap never clicks; clicks come only from sliding.
	/// </summary>
	protected override void UIItemClickHandler(tk2dUIItem uiItem)
	{

	}

	protected virtual void UiItemReleaseHandler()
	{
		if (isButtonHeldDown)
		{
			isButtonHeldDown = false;

			tk2dUIManager.Instance.OnInputUpdate -= UIItemDragHandler;

			if (triggerClick == ClickTrigger.OnRelease)
			{
				if (SlideValue >= clickTriggerPercentage)
				{
					TriggerClick();
					PlayClickAudio();
				}
			}

			//bounce back the button
			if (SlideValue > 0)
			{
				// Duration scales with the distance travelled: from 0.6 the bounce takes 0.3
				// seconds. The id lets the next press's DOKill stop it.
				DOTween.To(() => SlideValue, x => { SlideValue = x; }, 0, MAX_BOUNCEBACK_DURATION * SlideValue).SetEase(Ease.OutCubic).SetId(this);
			}
		}
	}

	protected virtual void UIItemDownHandler()
	{
		if (IsEnabled)
		{
			if (!isButtonHeldDown)
			{
				isButtonHeldDown = true;

				tk2dUIManager.Instance.OnInputUpdate += UIItemDragHandler;

				// Kill previous button tweens, if any
				this.DOKill();

				Vector3 pressPosition = CalculateClickWorldPos(GetUIItem());
				// The offset keeps the button from jumping to the pointer; z is zeroed so dragging
				// doesn't change depth.
				dragPositionOffset = buttonTransform.position - pressPosition;
				dragPositionOffset.z = 0;
			}
		}
		else
		{
			PlayDisabledAudio();
		}
	}

	protected virtual void UIItemDragHandler()
	{
		ScrollToPosition(CalculateClickWorldPos(GetUIItem()) + dragPositionOffset);
	}

	private void ScrollToPosition(Vector3 worldPos)
	{
		Vector3 localPos = buttonTransform.parent.InverseTransformPoint(worldPos);

		float newSliderValue = 0;
		// With Right, start x 0, distance 100 and the pointer at local x 60, the value is 0.6;
		// InverseLerp clamps beyond either end.
		switch (slideDirection)
		{
			case SlideDirection.Up:
				newSliderValue = Mathf.InverseLerp(buttonStartPosition.y, buttonStartPosition.y + slideMaxDistance, localPos.y);
				break;

			case SlideDirection.Down:
				newSliderValue = Mathf.InverseLerp(buttonStartPosition.y, buttonStartPosition.y - slideMaxDistance, localPos.y);
				break;

			case SlideDirection.Left:
				newSliderValue = Mathf.InverseLerp(buttonStartPosition.x, buttonStartPosition.x - slideMaxDistance, localPos.x);
				break;

			case SlideDirection.Right:
				newSliderValue = Mathf.InverseLerp(buttonStartPosition.x, buttonStartPosition.x + slideMaxDistance, localPos.x);
				break;
		}

		SlideValue = newSliderValue;

		if (triggerClick == ClickTrigger.OnMove)
		{
			// In OnMove mode this runs on every drag update, so the click fires on each update
			// while the value stays at or above the threshold.
			if (SlideValue >= clickTriggerPercentage)
			{
				TriggerClick();
				PlayClickAudio();
			}
		}
	}

	private Vector3 CalculateClickWorldPos(tk2dUIItem objectUiItem)
	{
		Camera cam = tk2dUIManager.Instance.GetUICameraForControl(objectUiItem.gameObject);

		Vector2 touchPosition = objectUiItem.Touch.position;

		// The depth passed is the camera-to-button distance along z, so the screen point lands on
		// the button's plane.
		Vector3 clickCoordinates = cam.ScreenToWorldPoint(new Vector3(touchPosition.x, touchPosition.y, buttonTransform.position.z - cam.transform.position.z));

		clickCoordinates.z = buttonTransform.position.z;

		return clickCoordinates;
	}
}
