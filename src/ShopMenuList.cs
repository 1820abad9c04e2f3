using System;
using UnityEngine;

/// <summary>
/// The shop tab's perk rows: each gem perk that the scene gives a row of its own shows there with its description, and
/// is bought with gems at one tap of its row's button; the shop's list (ShopList) shows the other items.
/// </summary>
public class ShopMenuList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public ShopMenuListItemWithDesc[] perksListItemTemplate;

    private void Awake()
    {
        MonoSingleton<ShopManager>.Instance.OnShopItemPurchased += item => Refresh();
    }

    private void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        foreach (ShopMenuListItemWithDesc row in perksListItemTemplate)
        {
            row.UpdateStatInfo();
        }
    }

    /// <summary>Whether one of the perk rows shows the item.</summary>
    public bool HasRowFor(ShopItem item)
    {
        return Array.Exists(perksListItemTemplate, row => row.identifier == item.identifier);
    }
}
