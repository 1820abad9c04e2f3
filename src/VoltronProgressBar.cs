/*
 * Fills a clipped bar in equal sections, one per charge, and swaps to a separate full-bar object
 * at five charges or more.
 */
using UnityEngine;

public class VoltronProgressBar : MonoBehaviour
{
	public tk2dClippedSprite clippedSpriteBar;

	public GameObject fullBarObject;
	public float height = 312f;
	public float bottomMargin = 16f;
	public float sectionHeight = 50f;

	public void SetVoltronCharges (int charges)
	{
		if (charges >= 5) {
			fullBarObject.SetActiveWithCheck (true);
		} else {
			fullBarObject.SetActiveWithCheck (false);
			clippedSpriteBar.clipTopRight = new Vector2 (1, CalculateClipValue (charges));
		}
	}

	private float CalculateClipValue (int charges)
	{
		// With the default values, 2 charges give (16 + 2 * 50) / 312, which is about 0.37 of the
		// bar's height.
		return (bottomMargin + Mathf.Clamp (charges, 0, 5) * sectionHeight) / height;
	}
}
