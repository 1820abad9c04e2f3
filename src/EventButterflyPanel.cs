/*
 * The owning pop-up drives the panel: Init wires the buttons once, then OnPrepareBeforeShow,
 * OnShowPopUp and OnHidePopUp run around each showing. Preparing closes both overlays and fills in
 * the level, fragment drop and upgrade price from FairyManager. While shown, UpdateFairyLevel
 * listens to OnEventFairyUpgraded so the texts follow any upgrade; hiding stops it. The yes
 * handler does the actual purchase, and the upgraded overlay then stays up until confirm is
 * tapped.
 */
using Evmevan;
using UnityEngine;

/// <summary>
/// The butterfly event pop-up's panel for the event fairy (the butterfly): its level and the fragments each one gives.
/// The upgrade button asks first; yes pays the gems and raises the level (without the gems, the not-enough-gems pop-up
/// says so), then the panel tells what the butterflies now give until confirm closes it.
/// </summary>
public class EventButterflyPanel : MonoBehaviour
{
    public tk2dTextMesh levelText;
    public tk2dTextMesh fragmentDropText;
    public BuyButton upgradeButton;
    public GameObject askObject;
    public tk2dTextMesh askText;
    public SpriteButton yesButton;
    public SpriteButton noButton;
    public GameObject upgradedObject;
    public tk2dTextMesh upgradedText;
    public SpriteButton confirmButton;

    public void Init()
    {
        upgradeButton.OnClick += UpgradeButtonClickHandler;
        yesButton.OnClick += YesButtonClickHandler;
        noButton.OnClick += () => askObject.SetActiveWithCheck(false);
        confirmButton.OnClick += () => upgradedObject.SetActiveWithCheck(false);
    }

    public void OnPrepareBeforeShow()
    {
        askObject.SetActiveWithCheck(false);
        upgradedObject.SetActiveWithCheck(false);
        UpdateFairyLevel();
    }

    public void OnShowPopUp()
    {
        // Removing before adding keeps a second showing from subscribing twice, which would
        // refresh the texts twice per upgrade.
        MonoSingleton<FairyManager>.Instance.OnEventFairyUpgraded -= UpdateFairyLevel;
        MonoSingleton<FairyManager>.Instance.OnEventFairyUpgraded += UpdateFairyLevel;
    }

    public void OnHidePopUp()
    {
        MonoSingleton<FairyManager>.Instance.OnEventFairyUpgraded -= UpdateFairyLevel;
    }

    private void UpdateFairyLevel()
    {
        FairyManager fairies = MonoSingleton<FairyManager>.Instance;
        levelText.SetLanguageFormatText("ui_textformat_butterfly_level", "Game", fairies.EventFairyLevel);
        fragmentDropText.SetLanguageFormatText("ui_textformat_butterfly_fragments", "Game", fairies.FragmentDrop);
        // At max level the button is hidden and its price is not read.
        upgradeButton.gameObject.SetActiveWithCheck(!fairies.isMaxLevel);
        if (!fairies.isMaxLevel)
        {
            upgradeButton.UpdateCostText(fairies.UpgradeFairyPrice.ToString());
        }
    }

    private void UpgradeButtonClickHandler()
    {
        FairyManager fairies = MonoSingleton<FairyManager>.Instance;
        // The question shows the next level, its price and the fragments each butterfly will give
        // at that level.
        askText.SetLanguageFormatText("ui_textformat_butterfly_upgrade_ask", "Game", fairies.EventFairyLevel + 1, fairies.UpgradeFairyPrice, fairies.NextLvFragmentDrop);
        askObject.SetActiveWithCheck(true);
    }

    private void YesButtonClickHandler()
    {
        askObject.SetActiveWithCheck(false);
        FairyManager fairies = MonoSingleton<FairyManager>.Instance;
        int price = fairies.UpgradeFairyPrice;
        // Both real and displayed gems must cover the price: with a price of 100, 150 gems but 80
        // displayed still opens the not-enough-gems pop-up.
        if (price > PlayerSystem.Instance.Gems || price > PlayerSystem.Instance.DisplayedGems)
        {
            MonoSingleton<UIManager>.Instance.ShowNotEnoughGemPopUp(price);
            return;
        }
        // Both counts drop together so the display stays in step, and the game is saved once the
        // level has risen.
        PlayerSystem.Instance.AddGems(-price);
        PlayerSystem.Instance.AddDisplayedGems(-price);
        fairies.UpgradeEventFairyLevel(1);
        MonoSingleton<GameManager>.Instance.SaveGame(true);
        // Read after the upgrade, so it tells the new level and its fragment drop.
        upgradedText.SetLanguageFormatText("ui_textformat_butterfly_upgraded", "Game", fairies.EventFairyLevel, fairies.FragmentDrop);
        upgradedObject.SetActiveWithCheck(true);
    }
}
