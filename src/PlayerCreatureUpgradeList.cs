using Evmevan;
using UnityEngine;

/// <summary>
/// The crab's tab of the upgrade menu: one item for each of the player's creatures, the special creature's entry, and
/// at its end the prestige button with the relics a prestige gives now, usable from the crab level the formula
/// settings require.
/// </summary>
public class PlayerCreatureUpgradeList : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    /// <summary>The scrolled content, holding the creatures' items.</summary>
    public tk2dUILayoutContainerSizer layoutContainerSizer;
    public PlayerCreatureUpgradeListItem listItemPrefab;
    public BuyButton prestigeButton;
    public SpecialCreatureListItem specialCreatureItem;

    public void Init()
    {
        for (int i = 0; i < PlayerCreatureSystem.Instance.CreatureSlots.Count; i++)
        {
            PlayerCreatureUpgradeListItem item = Instantiate(listItemPrefab, scrollableArea.transform);
            item.name = "item" + i;
            layoutContainerSizer.AddLayout(item.GetComponent<tk2dUILayout>(), new tk2dUILayoutItem());
            item.AssignCreatureSlot(PlayerCreatureSystem.Instance.CreatureSlots[i]);
            item.gameObject.SetActive(true);
        }
        prestigeButton.OnClick += PrestigeButtonClickHandler;
        specialCreatureItem.AssignCreatureSlot(SpecialCreatureSystem.Instance.GetCreatureSlotByCreatureType(SpecialCreatureSystem.CreatureType.EvmevanCrab));
    }

    private void Update()
    {
        int levelRequirement = FormulaSettings.Instance.gameVars.prestigeLevelRequirement;
        prestigeButton.IsEnabled = PlayerCreatureSystem.Instance.GetCrabUpgradeLevel() >= levelRequirement;
        prestigeButton.UpdateCostText(FormulaCalculations.CalculateTotalRelicsAmount(AutoCreatureSystem.Instance.GetTotalLevels(), PlayerSystem.Instance.Progress, MonoSingleton<ArtifactManager>.Instance.ArtifactsCount, false));
        prestigeButton.UpdateButtonText2(prestigeButton.IsEnabled ? string.Empty : string.Format(Language.Get("ui_textformat_prestige_requirement"), levelRequirement));
    }

    private void PrestigeButtonClickHandler()
    {
        MonoSingleton<GameManager>.Instance.Prestige(true, false);
    }
}
