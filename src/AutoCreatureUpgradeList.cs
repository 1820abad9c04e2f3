using UnityEngine;

/// <summary>
/// The queens' tab of the upgrade menu: one item for each queen, in her order.
/// </summary>
public class AutoCreatureUpgradeList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public AutoCreatureUpgradeListItem listItemPrefab;

    public void Init()
    {
        for (int i = 0; i < AutoCreatureSystem.Instance.CreatureSlots.Count; i++)
        {
            AutoCreatureUpgradeListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
            item.name = "item" + i;
            item.parentList = this;
            item.AssignCreatureSlot(AutoCreatureSystem.Instance.CreatureSlots[i]);
            item.gameObject.SetActive(true);
        }
    }
}
