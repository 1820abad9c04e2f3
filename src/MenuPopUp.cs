using UnityEngine;

/// <summary>
/// The game menu: opens the crystals, evolution, statistics, credits and settings pop-ups. Its crystals and evolution alerts show
/// while a crystal or an evolution is new.
/// </summary>
public class MenuPopUp : PopUp
{
    public SpriteButton crystalsButton;
    public CrystalsPopUp crystalsPopUp;
    public AlertIcon crystalButtonAlertIcon;
    public SpriteButton evolutionButton;
    public AlertIcon evolutionButtonAlertIcon;
    public EvolutionPopUp evolutionPopUp;
    public SpriteButton statisticsButton;
    public StatisticsPopUp statisticsPopUp;
    public SpriteButton creditsButton;
    public SpriteButton settingsButton;
    public SettingsPopUp settingsPopUp;
    public CreditsPopUp creditsPopUp;

    public override bool Init()
    {
        if (base.Init())
        {
            crystalsButton.OnClick += () => crystalsPopUp.ShowPopUp();
            crystalsPopUp.Init();
            evolutionButton.OnClick += () => evolutionPopUp.ShowPopUp();
            evolutionPopUp.Init();
            statisticsButton.OnClick += () => statisticsPopUp.ShowPopUp();
            statisticsPopUp.gameObject.SetActive(false);
            creditsButton.OnClick += () => creditsPopUp.ShowPopUp();
            creditsPopUp.gameObject.SetActive(false);
            settingsButton.OnClick += () => settingsPopUp.ShowPopUp();
            settingsPopUp.gameObject.SetActive(false);
            return true;
        }
        return false;
    }
}
