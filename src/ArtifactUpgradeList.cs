using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The artifacts' tab of the upgrade menu: one item for each owned artifact, the sets in their order and each set's
/// artifacts in the order they were bought.
/// </summary>
public class ArtifactUpgradeList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public ArtifactUpgradeListItem listItemPrefab;

    private readonly List<ArtifactUpgradeListItem> items = new List<ArtifactUpgradeListItem>();

    public void Init()
    {
        MonoSingleton<ArtifactManager>.Instance.OnArtifactsUpdated += Refresh;
        Refresh();
    }

    private void Refresh()
    {
        int count = 0;
        foreach (ArtifactSet set in MonoSingleton<ArtifactManager>.Instance.OrderedOwnedArtifactSetsList)
        {
            foreach (int index in set.orderedArtifactIndexList)
            {
                if (count == items.Count)
                {
                    ArtifactUpgradeListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
                    item.name = "item" + count;
                    items.Add(item);
                }
                items[count].AssignArtifact(set.artifacts[index]);
                items[count].gameObject.SetActive(true);
                count++;
            }
        }
        for (int i = count; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }
}
