using Evmevan;

/// <summary>
/// The offer of a locked skin: its look and price. A skin priced in gems is bought with gems, and without them the
/// not-enough-gems pop-up says so; one sold for real money is bought through the shop and the store.
/// </summary>
public class BuySkinPopUp : PopUp
{
    public tk2dTextMesh nameText;
    public tk2dSprite skinSprite;
    public IconText priceText;
    public SpriteButton buyButton;

    private SpecialCreatureSlot creatureSlot;
    private CreatureSkinData skinData;

    public override bool Init()
    {
        if (base.Init())
        {
            buyButton.OnClick += BuyButtonClickHandler;
            return true;
        }
        return false;
    }

    public void SetSkin(SpecialCreatureSlot slot, CreatureSkinData skin)
    {
        creatureSlot = slot;
        skinData = skin;
    }

    private bool IsSoldInStore
    {
        get { return !string.IsNullOrEmpty(skinData.productId); }
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        nameText.SetText(Language.Get(skinData.nameKey, "SpecialCreatures"));
        skinSprite.SetSprite(skinData.unlockedSpriteData);
        priceText.SetText(IsSoldInStore ? MonoSingleton<ShopManager>.Instance.FindItem(skinData.productId).FormattedPrice : skinData.cost.ToString());
    }

    private void BuyButtonClickHandler()
    {
        if (IsSoldInStore)
        {
            MonoSingleton<ShopManager>.Instance.RequestItemPurchase(MonoSingleton<ShopManager>.Instance.FindItem(skinData.productId), MonoSingleton<CloudSaveManager>.Instance.UserId, receiptValidationData => HidePopUp());
            return;
        }
        if (skinData.cost > PlayerSystem.Instance.DisplayedGems || skinData.cost > PlayerSystem.Instance.Gems)
        {
            MonoSingleton<UIManager>.Instance.ShowNotEnoughGemPopUp(skinData.cost);
            return;
        }
        PlayerSystem.Instance.AddGems(-skinData.cost);
        PlayerSystem.Instance.AddDisplayedGems(-skinData.cost);
        creatureSlot.UnlockSkin(skinData.name);
        MonoSingleton<GameManager>.Instance.SaveGame(true);
        HidePopUp();
    }
}
