using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the allies whose thanks the co-op pop-up last fetched, one row each with their name, rank and creature.
/// </summary>
public class CoopAlliesPopUp : PopUp
{
    public Transform contentParent;
    public CoopThanksListItem listItemPrefab;
    public float itemHeight = 200f;

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        contentParent.ClearChildren();
        List<CoopManager.CoopHelper> allies = MonoSingleton<CoopManager>.Instance.RecentThanks;
        for (int i = 0; i < allies.Count; i++)
        {
            CoopThanksListItem item = Instantiate(listItemPrefab, contentParent);
            item.transform.localPosition = new Vector3(0f, -itemHeight * i, 0f);
            item.UpdateItem(allies[i]);
        }
    }
}
