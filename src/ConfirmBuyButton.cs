/*
 * A two-step purchase button. The first click only arms it by switching to the alternate mode; a
 * second click runs the base click handling and returns it to normal. Each mode change is passed
 * on to the cost background sprite and announced through OnButtonModeChanged. Helper methods set
 * the cost and label texts.
 */
using System;
using UnityEngine;

public class ConfirmBuyButton : ThreeModeSpriteButton
{
    public event Action<ThreeModeSprite.Mode> OnButtonModeChanged;

    public ThreeModeSprite costBackgroundThreeModeSprite;

    public IconText costIconText;

    public tk2dTextMesh buttonText1;

    public tk2dTextMesh buttonText2;

    /// <summary>
    /// Clicks in any mode other than Enabled or AlternateEnabled do nothing. The arming click plays
    /// the click audio itself, because the base handler is not called there.
    /// </summary>
    protected override void UIItemClickHandler(tk2dUIItem uiItem)
    {
        if (this.buttonMode == ThreeModeSprite.Mode.Enabled)
        {
            this.ChangeButtonMode(ThreeModeSprite.Mode.AlternateEnabled);
            PlayClickAudio();
        }
        else if (this.buttonMode == ThreeModeSprite.Mode.AlternateEnabled)
        {
            base.UIItemClickHandler(uiItem);
            this.ChangeButtonMode(ThreeModeSprite.Mode.Enabled);
        }
    }

    /// <summary>
    /// Acts only when the mode really changes, so setting the current mode again raises no event.
    /// </summary>
    protected override void ChangeButtonMode(ThreeModeSprite.Mode mode)
    {
        if (this.buttonMode != mode)
        {
            base.ChangeButtonMode(mode);
            if (this.costBackgroundThreeModeSprite != null)
            {
                this.costBackgroundThreeModeSprite.SpriteMode = mode;
            }
            if (this.OnButtonModeChanged != null)
            {
                this.OnButtonModeChanged(mode);
            }
        }
    }

    /// <summary>
    /// The cost setters do nothing when costIconText is unassigned. This overload formats the
    /// BigNumber with the game's display formatting.
    /// </summary>
    public void UpdateCostText(BigNumber cost)
    {
        if (this.costIconText != null)
        {
            this.costIconText.SetText(NumberUtils.ToGameDisplayString(cost, true), true);
        }
    }

    public void UpdateCostText(int cost)
    {
        if (this.costIconText != null)
        {
            this.costIconText.SetText(cost.ToString(), true);
        }
    }

    public void UpdateCostText(string cost)
    {
        if (this.costIconText != null)
        {
            this.costIconText.SetText(cost, true);
        }
    }

    public void UpdateButtonText1(string text) {
        if (this.buttonText1 != null) {
            this.buttonText1.SetText(text);
        }
    }

    public void UpdateButtonText2(string text) {
        if (this.buttonText2 != null) {
            this.buttonText2.SetText(text);
        }
    }

    /// <summary>
    /// Unlike the update methods, the show and hide methods do not check for a missing text
    /// reference.
    /// </summary>
    public void HideButtonText1() {
        buttonText1.gameObject.SetActive(false);
    }

    public void ShowButtonText1() {
        buttonText1.gameObject.SetActive(true);
    }

    public void HideButtonText2() {
        buttonText2.gameObject.SetActive(false);
    }

    public void ShowButtonText2() {
        buttonText2.gameObject.SetActive(true);
    }
}
