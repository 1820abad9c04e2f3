using System;
using UnityEngine;

/// <summary>
/// A premium fairy's offer: its bonus's icon, title and description, with a button to watch a video for it. Once the
/// video is watched, the pop-up shows its collect button in place of the watch button, and collecting gives the bonus.
/// </summary>
public class FairyAdPopUp : PopUp
{
    public tk2dSprite iconSprite;
    public tk2dTextMesh titleText;
    public tk2dTextMesh descriptionText;
    public SpriteButton watchAdButton;
    public SpriteButton collectButton;

    private Action watchAdHandler;
    private Action collectHandler;

    public override bool Init()
    {
        if (base.Init())
        {
            watchAdButton.OnClick += () => watchAdHandler();
            collectButton.OnClick += () => collectHandler();
            return true;
        }
        return false;
    }

    /// <summary>Shows the bonus with its watch button; watching runs the handler.</summary>
    public void ShowBonus(Fairy.Bonus bonus, Action onWatchAd)
    {
        FairyManager fairyManager = MonoSingleton<FairyManager>.Instance;
        watchAdHandler = onWatchAd;
        iconSprite.SetSprite(fairyManager.GetFairyBonusData(bonus).icon);
        titleText.SetText(fairyManager.GetFairyBonusAdTitle(bonus));
        descriptionText.SetText(fairyManager.GetFairyBonusAdDescription(bonus));
        watchAdButton.gameObject.SetActiveWithCheck(true);
        collectButton.gameObject.SetActiveWithCheck(false);
        ShowPopUp();
    }

    /// <summary>The video was watched: the collect button takes the watch button's place; collecting runs the handler.</summary>
    public void ShowCollect(Action onCollect)
    {
        collectHandler = onCollect;
        watchAdButton.gameObject.SetActiveWithCheck(false);
        collectButton.gameObject.SetActiveWithCheck(true);
    }
}
