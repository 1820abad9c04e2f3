/*
 * Drives one row of the not-enough-gems pop-up: it copies a ShopItem's texts, price and sprite
 * into its meshes and sends buy taps to ShopManager. AssignShopItem swaps the item and moves the
 * OnUpdated subscription along with it, so later changes to the item redraw the row. On a
 * completed purchase the callback adds up the gem amounts in the item's data and plays the gem
 * effect. It then reports in-app purchases to analytics, hides the NOT_ENOUGH_GEM pop-up and
 * finally raises OnItemPurchased.
 */
using UnityEngine;
using Evmevan;
using PathologicalGames;

public class NotEnoughGemPopUpListItem : MonoBehaviour
{
    //----- Variables -----//
    [Header("Components")]
    public tk2dTextMesh nameText;
    public tk2dTextMesh descriptionText;
    public tk2dTextMesh quantityText;
    public tk2dBaseSprite thumbnailSprite;
    public BuyButton buyButton;

    //--- Private ---//
    private ShopItem currentShopItem;
    //---------//

    //--- Delegates ---//
    public event System.Action OnItemPurchased;
    //---------//
    //----- End of Variables -----//

    void Awake()
    {
        buyButton.OnClickUIItem += BuyButtonClickHandler;
    }

    private void BuyButtonClickHandler(tk2dUIItem uiItem)
    {
        ShopManager.Instance.RequestItemPurchase(currentShopItem,
                                                 CloudSaveManager.Instance.UserId,
                                                 (receiptValidationData) =>
                                                 {
                                                     ShopItem.ItemData[] itemData = currentShopItem.GetItemData();

                                                     int gemsAward = 0;

                                                     for (int i = 0; i < itemData.Length; ++i)
                                                     {
                                                         // Only entries of type Gems add to the award; other
                                                         // bundled types are ignored here.
                                                         if (itemData[i].itemType == ShopItem.ItemType.Gems)
                                                         {
                                                             gemsAward += (int)itemData[i].quantity;
                                                         }
                                                     }

                                                     if (gemsAward > 0)
                                                     {
                                                         // The particle count grows with the award, from 10
                                                         // at 0 gems to 50 at 12000; 3000 gems gives Lerp(10,
                                                         // 50, 0.25) = 20, and Mathf.Lerp clamps, so larger
                                                         // awards stay at 50.
                                                         UIManager.Instance.ShowReceiveGemEffect(gemsAward, Mathf.FloorToInt(Mathf.Lerp(10, 50, gemsAward / 12000f)));
                                                         AudioManager.Instance.PlaySoundEffect(Audio.BUY_GEM, false);
                                                     }

                                                     //--- Purchase Analytics ---//
                                                     if (currentShopItem.isIAP)
                                                     {
                                                         AnalyticsManager.SendBusinessEvent(currentShopItem, receiptValidationData, "NotEnoughPearlPopUp", "Pearls");
                                                     }
                                                     //---------//

                                                     PopUpManager.Instance.HidePopUp(PopUpManager.PopUpType.NOT_ENOUGH_GEM);

                                                     // Raised only after the pop-up has been hidden; rows
                                                     // with no listener skip it.
                                                     if (OnItemPurchased != null)
                                                     {
                                                         OnItemPurchased();
                                                     }
                                                 });
    }

    public void AssignShopItem(ShopItem shopItem)
    {
        // Drops the previous item's subscription first so its updates no longer redraw this row.
        if (currentShopItem != null)
        {
            currentShopItem.OnUpdated -= ShopItemUpdatedHandler;
        }
        currentShopItem = shopItem;
        // shopItem must not be null, since it is subscribed to at once.
        currentShopItem.OnUpdated += ShopItemUpdatedHandler;

        UpdateDisplayInfo();
    }

    private void ShopItemUpdatedHandler()
    {
        UpdateDisplayInfo();
    }

    /// <summary>
    /// The shop item outlives the row, so the row stops listening to it.
    /// </summary>
    void OnDestroy()
    {
        if (currentShopItem != null)
        {
            currentShopItem.OnUpdated -= ShopItemUpdatedHandler;
        }
    }

    public void UpdateDisplayInfo()
    {
        if (currentShopItem != null)
        {
            // The item's Name goes into descriptionText and its Description into quantityText;
            // nameText keeps the label set through UpdateNameText.
            UpdateDescriptionText(currentShopItem.Name);
            UpdateQuantityText(currentShopItem.Description);
            UpdateBuyButton(currentShopItem);
            UpdateThumbnailSprite(currentShopItem.spriteName);
        }
    }

    public void UpdateNameText(string name)
    {
        nameText.SetText(name, true);
    }

    public void UpdateDescriptionText(string description)
    {
        descriptionText.SetText(description, true);
    }

    public void UpdateQuantityText(string quantity)
    {
        quantityText.SetText(quantity, true);
    }

    public void UpdateThumbnailSprite(tk2dSpriteData spriteData)
    {
        thumbnailSprite.SetSprite(spriteData);
    }

    public void UpdateThumbnailSprite(string spriteName)
    {
        thumbnailSprite.SetSprite(spriteName);
        // Each sprite change by name resets x and y scale to 0.58; the spriteData overload leaves
        // scale untouched.
        thumbnailSprite.scale = new Vector3(0.58f, 0.58f, 1f);
    }

    public void UpdateBuyButton(ShopItem shopItem)
    {
        buyButton.UpdateCostText(shopItem.FormattedPrice);
    }
}
