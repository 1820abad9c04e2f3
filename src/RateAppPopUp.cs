using UnityEngine;

/// <summary>
/// Asks the player to rate the game, with the text of its pop-up type: its rate button opens the game's store page. Once
/// shown, it is not asked again.
/// </summary>
public class RateAppPopUp : MessagePopUp
{
    public SpriteButton rateButton;

    public override bool Init()
    {
        if (base.Init())
        {
            rateButton.OnClick += () =>
            {
                Application.OpenURL("market://details?id=com.example.crabwar");
                HidePopUp();
            };
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        MonoSingleton<RewardManager>.Instance.RecordRatingAsked();
    }
}
