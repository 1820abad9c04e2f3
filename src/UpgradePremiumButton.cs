/*
 * Upgrade button that shows a pearl cost and a current-versus-next stat pair inside a container
 * that can be hidden. As with the gold button, setting IsEnabled also toggles the optional cost
 * background.
 */
using UnityEngine;

public class UpgradePremiumButton : ToggleSpriteButton
{
	public ToggleSprite costBackgroundSprite;
    public tk2dTextMesh currentStatText;
    public tk2dTextMesh nextStatText;

    public IconText pearlIconText;
    public tk2dTextMesh upgradeText;
    public tk2dTextMesh unlockText;
	public GameObject statsContainer;
    public int upgradeLevels;

	public override bool IsEnabled {
		get {
			return base.IsEnabled;
		}
		
		set {
			base.IsEnabled = value;
			if (costBackgroundSprite != null)
			{
				costBackgroundSprite.IsEnabled = value;
			}
		}
	}

    public void UpdatePearlText(int pearl)
    {
        if (pearlIconText != null)
        {
			// Writes the plain integer with no game number formatting, and is skipped when no icon
			// text is assigned.
			pearlIconText.SetText(pearl.ToString());
        }
    }

    public void UpdateCurrentStatText(string text)
    {
        if (currentStatText != null)
        {
            currentStatText.SetText(text);
        }
    }

    public void UpdateNextStatText(string text)
    {
        if (nextStatText != null)
        {
            nextStatText.SetText(text);
        }
    }

    public void ShowUpgradeText()
    {
        upgradeText.gameObject.SetActive(true);
        unlockText.gameObject.SetActive(false);
    }

    public void ShowUnlockText()
    {
        upgradeText.gameObject.SetActive(false);
        unlockText.gameObject.SetActive(true);
    }
	
	/// <summary>
	/// Unlike the text setters, these cost toggles have no null check, so pearlIconText must be
	/// assigned.
	/// </summary>
	public void HideCostText()
	{
		pearlIconText.gameObject.SetActive(false);
	}
	
	public void ShowCostText()
	{
		pearlIconText.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Shows the stats by default and hides them when passed false; a missing container is ignored.
	/// </summary>
	public void ShowStatsPart(bool show=true)
	{
		if (statsContainer != null)
		{
			statsContainer.gameObject.SetActive(show);
		}
	}
}
