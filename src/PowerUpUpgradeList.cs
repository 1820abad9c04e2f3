using UnityEngine;

/// <summary>
/// The power-ups' tab of the upgrade menu: one item for each power-up of the HUD's skill buttons, each a layout of the
/// scrollable area's content.
/// </summary>
public class PowerUpUpgradeList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public PowerUpUpgradeListItem listItemPrefab;

    public void Init()
    {
        PowerUp[] powerUps = MonoSingleton<PowerUpManager>.Instance.powerUps;
        for (int i = 0; i < powerUps.Length; i++)
        {
            PowerUpUpgradeListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
            item.name = "item" + i;
            scrollableArea.ContentLayoutContainer.AddLayout(item.GetComponent<tk2dUILayout>(), new tk2dUILayoutItem());
            item.AssignPowerUp(powerUps[i]);
            item.gameObject.SetActive(true);
        }
    }
}
