using System;
using Evmevan;

/// <summary>
/// An offer fairy's offer as the fairy settings describe it: the shop item it sells, the pop-up that shows it, its
/// weight among the offers, its analytics name and its texts.
/// </summary>
[Serializable]
public class FairyOfferData
{
    public Fairy.Offer offer;
    public string shopItemIdentifier;
    public PopUpManager.PopUpType popUpType;
    public int weight;
    public string analyticsName;

    private string TextKey
    {
        get { return "fairy_offer_" + offer.ToString().ToLowerInvariant(); }
    }

    public string OfferTitle
    {
        get { return Language.Get(TextKey + "_title", "Fairy"); }
    }

    /// <summary>With {0} for the offer's value; a store offer's takes the highlight colour code as {0} and white as {1}.</summary>
    public string OfferDescriptionFormat
    {
        get { return Language.Get(TextKey + "_desc", "Fairy"); }
    }
}
