using UnityEngine;

/// <summary>
/// The game menu: opens the statistics and credits pop-ups.
/// </summary>
public class MenuPopUp : PopUp
{
    public SpriteButton statisticsButton;
    public StatisticsPopUp statisticsPopUp;
    public SpriteButton creditsButton;
    public CreditsPopUp creditsPopUp;

    public override bool Init()
    {
        if (base.Init())
        {
            statisticsButton.OnClick += statisticsPopUp.ShowPopUp;
            statisticsPopUp.gameObject.SetActive(false);
            creditsButton.OnClick += creditsPopUp.ShowPopUp;
            creditsPopUp.gameObject.SetActive(false);
            return true;
        }
        return false;
    }
}
