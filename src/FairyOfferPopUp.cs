/*
 * Shows an offer fairy's offer and sends a buy tap to FairyManager.BuyFairyOffer with the offer
 * stored by ShowOffer. The buy handler is added only when the base pop-up's Init succeeds.
 */
using UnityEngine;

/// <summary>
/// An offer fairy's offer: its title, its description and the price of its shop item, with a button that buys it.
/// </summary>
public class FairyOfferPopUp : PopUp
{
    public tk2dTextMesh titleText;
    public tk2dTextMesh descriptionText;
    public tk2dTextMesh priceText;
    public SpriteButton buyButton;

    private Fairy.Offer offer;

    public override bool Init()
    {
        if (base.Init())
        {
            // The lambda reads the offer field at tap time, so a tap buys the offer ShowOffer
            // stored last, not the one present at Init.
            buyButton.OnClick += () => MonoSingleton<FairyManager>.Instance.BuyFairyOffer(offer);
            return true;
        }
        return false;
    }

    public void ShowOffer(Fairy.Offer fairyOffer)
    {
        FairyManager fairyManager = MonoSingleton<FairyManager>.Instance;
        offer = fairyOffer;
        titleText.SetText(fairyManager.GetFairyOfferTitle(offer));
        descriptionText.SetText(fairyManager.GetFairyOfferDescription(offer));
        // The price is read from the shop item that the offer's settings name.
        priceText.SetText(MonoSingleton<ShopManager>.Instance.FindItem(fairyManager.GetFairyOfferData(offer).shopItemIdentifier).FormattedPrice);
        ShowPopUp();
    }

    /// <summary>
    /// The buy button is switched on and off together with the base pop-up's buttons.
    /// </summary>
    public override void EnableButtons()
    {
        base.EnableButtons();
        buyButton.IsEnabled = true;
    }

    public override void DisableButtons()
    {
        base.DisableButtons();
        buyButton.IsEnabled = false;
    }
}
