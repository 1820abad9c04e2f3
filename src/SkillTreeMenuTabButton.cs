/*
 * Tab button whose enabled setter restyles it. Enabled uses the enabled tint, with the tab at
 * local y -44 and its icon at -44. Disabled uses the disabled tint, with the tab 8 units lower at
 * -52 and the icon at -40.
 */
using UnityEngine;

public class SkillTreeMenuTabButton : SpriteButton
{
	private const float ENABLED_POSITION = -44;
	private const float DISABLED_POSITION = -52;
	private const float ENABLED_ICON_POSITION = -44;
	private const float DISABLED_ICON_POSITION = -40;

	public tk2dBaseSprite backgroundSprite;
	public tk2dBaseSprite iconSprite;

	public Color enabledTint = Color.white;
	public Color disabledTint = Color.white;
	
	public override bool IsEnabled
	{
		get
		{
			return base.IsEnabled;
		}
		set
		{
			// Every change sets both y values, replacing whatever y the tab and icon had in the
			// scene.
			base.IsEnabled = value;
			if (value)
			{
				backgroundSprite.color = enabledTint;
				iconSprite.color = enabledTint;

				transform.SetLocalPositionY(ENABLED_POSITION);
				iconSprite.transform.SetLocalPositionY(ENABLED_ICON_POSITION);
			}
			else
			{
				backgroundSprite.color = disabledTint;
				iconSprite.color = disabledTint;

				transform.SetLocalPositionY(DISABLED_POSITION);
				iconSprite.transform.SetLocalPositionY(DISABLED_ICON_POSITION);
			}
		}
	}
}
