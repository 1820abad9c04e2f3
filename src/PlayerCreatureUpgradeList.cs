using UnityEngine;

/// <summary>
/// The crab's tab of the upgrade menu: one item for each of the player's creatures.
/// </summary>
public class PlayerCreatureUpgradeList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public PlayerCreatureUpgradeListItem listItemPrefab;

    public void Init()
    {
        for (int i = 0; i < PlayerCreatureSystem.Instance.CreatureSlots.Count; i++)
        {
            PlayerCreatureUpgradeListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
            item.name = "item" + i;
            item.AssignCreatureSlot(PlayerCreatureSystem.Instance.CreatureSlots[i]);
            item.gameObject.SetActive(true);
        }
    }
}
