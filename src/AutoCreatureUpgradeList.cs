using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The queens' tab of the upgrade menu: one item for each queen, in her order, each a layout of the scrollable area's
/// content.
/// </summary>
public class AutoCreatureUpgradeList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public AutoCreatureUpgradeListItem listItemPrefab;

    private readonly List<AutoCreatureUpgradeListItem> items = new List<AutoCreatureUpgradeListItem>();

    /// <summary>Gives each queen her item; run again, as after a prestige, the items show the queens anew.</summary>
    public void Init()
    {
        for (int i = 0; i < AutoCreatureSystem.Instance.CreatureSlots.Count; i++)
        {
            if (i == items.Count)
            {
                AutoCreatureUpgradeListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
                item.name = "item" + i;
                item.parentList = this;
                items.Add(item);
                scrollableArea.ContentLayoutContainer.AddLayout(item.uiLayout, new tk2dUILayoutItem());
            }
            items[i].AssignCreatureSlot(AutoCreatureSystem.Instance.CreatureSlots[i]);
            items[i].gameObject.SetActive(true);
        }
    }
}
