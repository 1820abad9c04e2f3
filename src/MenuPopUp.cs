using UnityEngine;

/// <summary>
/// The game menu: opens the statistics pop-up.
/// </summary>
public class MenuPopUp : PopUp
{
    public SpriteButton statisticsButton;
    public StatisticsPopUp statisticsPopUp;

    public override bool Init()
    {
        if (base.Init())
        {
            statisticsButton.OnClick += statisticsPopUp.ShowPopUp;
            statisticsPopUp.gameObject.SetActive(false);
            return true;
        }
        return false;
    }
}
