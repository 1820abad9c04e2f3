using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The shop's tab of the upgrade menu: one item for each item the shop offers now (perks, gem packs, chests and
/// offers) that has no perk row of its own (ShopMenuList), the VIP row, the Evmevan crab's skins, and the button that
/// restores earlier purchases.
/// </summary>
public class ShopList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public ShopListItem listItemPrefab;
    public VipPackListItem vipPackListItem;
    public SkinIAPItem[] skinIAPItems;
    public SpriteButton restorePurchasesButton;

    private readonly List<ShopListItem> items = new List<ShopListItem>();

    public void Init()
    {
        restorePurchasesButton.OnClick += () => MonoSingleton<ShopManager>.Instance.RestorePurchases(null);
        MonoSingleton<ShopManager>.Instance.OnShopItemPurchased += item => Refresh();
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        ShopManager shop = MonoSingleton<ShopManager>.Instance;
        ShopMenuList perks = GetComponent<ShopMenuList>();
        List<ShopItem> offered = shop.Items.Concat(shop.ChestItems).Concat(shop.OfferItems).Where(item => item.IsEnabled && !perks.HasRowFor(item)).ToList();
        for (int i = 0; i < offered.Count; i++)
        {
            if (i == items.Count)
            {
                ShopListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
                item.name = "item" + i;
                items.Add(item);
            }
            items[i].AssignShopItem(offered[i]);
            items[i].gameObject.SetActive(true);
        }
        for (int i = offered.Count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
        foreach (SkinIAPItem skinItem in skinIAPItems)
        {
            skinItem.UpdateDisplayInfo();
        }
    }
}
