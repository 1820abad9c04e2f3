/*
 * Toggle button that shows an upgrade's gold cost and a second text line. The owner calls the
 * setters and the show/hide methods to switch between labels. Setting IsEnabled also toggles the
 * optional cost background sprite.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class UpgradeButton : ToggleSpriteButton
{
    public ToggleSprite costBackgroundSprite;
    public tk2dTextMesh goldText;
    /// <summary>
    /// Lets Unity load values saved under the field name damageText into this field.
    /// </summary>
    [FormerlySerializedAs("damageText")]
    public tk2dTextMesh buttonText2;

    public IconText goldIconText;
    public tk2dTextMesh upgradeText;
    public tk2dTextMesh unlockText;
    public int upgradeLevels;

    public override bool IsEnabled
    {
        get
        {
            return base.IsEnabled;
        }
        set
        {
            base.IsEnabled = value;
            if (costBackgroundSprite != null)
            {
                costBackgroundSprite.IsEnabled = value;
            }
        }
    }

    public void UpdateGoldText(BigNumber gold)
    {
        // Formats the amount with NumberUtils.ToGameDisplayString, and does nothing when no icon
        // text is assigned.
        if (goldIconText != null)
        {
            goldIconText.SetText(NumberUtils.ToGameDisplayString(gold));
        }
    }

    public void UpdateButtonText2(string text)
    {
        if (buttonText2 != null)
        {
            buttonText2.SetText(text);
        }
    }

    /// <summary>
    /// These two methods make the upgrade and unlock labels mutually exclusive, and both need
    /// upgradeText and unlockText to be assigned.
    /// </summary>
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

    public void HideButtonText2()
    {
        buttonText2.gameObject.SetActive(false);
    }

    public void ShowButtonText2()
    {
        buttonText2.gameObject.SetActive(true);
    }

    public void HideCostText()
    {
        goldText.gameObject.SetActive(false);
    }

    public void ShowCostText()
    {
        goldText.gameObject.SetActive(true);
    }
}
