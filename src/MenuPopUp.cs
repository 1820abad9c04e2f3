using UnityEngine;

/// <summary>
/// The game menu: opens the crystals, statistics and credits pop-ups. Its crystals alert shows while a crystal is new.
/// </summary>
public class MenuPopUp : PopUp
{
    public SpriteButton crystalsButton;
    public CrystalsPopUp crystalsPopUp;
    public AlertIcon crystalButtonAlertIcon;
    public SpriteButton statisticsButton;
    public StatisticsPopUp statisticsPopUp;
    public SpriteButton creditsButton;
    public CreditsPopUp creditsPopUp;

    public override bool Init()
    {
        if (base.Init())
        {
            crystalsButton.OnClick += crystalsPopUp.ShowPopUp;
            crystalsPopUp.Init();
            statisticsButton.OnClick += statisticsPopUp.ShowPopUp;
            statisticsPopUp.gameObject.SetActive(false);
            creditsButton.OnClick += creditsPopUp.ShowPopUp;
            creditsPopUp.gameObject.SetActive(false);
            return true;
        }
        return false;
    }
}
