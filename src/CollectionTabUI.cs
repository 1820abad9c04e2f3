/*
 * Builds and refreshes the collection tab, a fixed grid of creature set cells. Each cell shows the
 * owned count of the set's four parts, how many complete sets those counts make, and a new-set
 * alert. Init creates the cells once through InitPartsUI, which lays them out, wires their clicks
 * and fills sprites, names and rarity colors through InitSpriteUI. PrepareBeforeShowPopUp later
 * refreshes only the counts and tints, through UpdatePartsUI. Cell i shows the set at index i of
 * the manager's set list, and collectionItemUIList keeps the cells in that order, which
 * UpdateAlertIcons relies on. HidePopUp clears the manager's new flags only while HasTabOpen is
 * true.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionTabUI : MonoBehaviour 
{
	/// <summary>
	/// Layout in local units, measured from the container's center: cells are 280 wide, with 30
	/// between cells and 30 padding from the container's left and top edges.
	/// </summary>
	private const float PARTS_UI_CONTAINER_WIDTH = 994f;
    private const float PARTS_UI_CONTAINER_HEIGHT = 1168f;

    private const float PARTS_UI_SIZE = 280f;
    private const float PARTS_UI_MARGIN_X = 30f;
    private const float PARTS_UI_MARGIN_Y = 30f;
    private const float PARTS_UI_PADDING = 30f;

    /// <summary>
    /// The grid is 3 columns by 7 rows, so InitPartsUI builds 21 cells.
    /// </summary>
    private const int PARTS_UI_COLUMN = 3;
    private const int PARTS_UI_ROW = 7;

    [Space(1)]
	public Transform customCreaturePartsUiContainer;
	public GameObject customCreaturePartsUiPrefab;

	[Header("UI Ref")]
	public tk2dTextMesh titleText;
	public tk2dTextMesh commonBonusDescText;
	public tk2dTextMesh rareBonusDescText;
	public tk2dTextMesh legendBonusDescText;


	public SpriteButton duplicateButton;

	[Header("Alerts")]
	public AlertIcon buttonAlertIcon;

	/// <summary>
	/// The cell whose selection frame is shown, or null when no cell is selected.
	/// </summary>
	private CollectionItemUI selectedUI;

	private List<CollectionItemUI> collectionItemUIList = new List<CollectionItemUI>();

	/// <summary>
	/// Maps a set's shortKey to its cell. InitSpriteUI fills it, and the first cell registered for
	/// a key is kept.
	/// </summary>
	private Dictionary<string,CollectionItemUI> itemUIDict = new Dictionary<string, CollectionItemUI>();

	[Header("ColorSettings")]
	public Color commonColor, rareColor, legendColor;

	/// <summary>
	/// Gates HidePopUp, which sets it back to false after clearing the new flags.
	/// </summary>
	public bool HasTabOpen { get; set;}
	
	public void Init()
	{
		// The cells must exist before UpdateAlertIcons runs, because it indexes
		// collectionItemUIList by set position.
		InitPartsUI();
		UpdateAlertIcons();
		// The same button alert is added as a child of both the main UI's and the co-op popup's
		// new-part alert icons.
		MonoSingleton<UIManager>.Instance.newCreaturePartAlertIcon.AddChild(buttonAlertIcon);
		var coopMainPopUp = MonoSingleton<PopUpManager>.Instance.GetPopUp (PopUpManager.PopUpType.COOP_MAIN) as CoopMainPopUp;
		coopMainPopUp.newCreaturePartAlertIcon.AddChild(buttonAlertIcon);
		// A newly acquired set switches the button alert on at once, without waiting for a
		// refresh.
		MonoSingleton<CustomCreatureManager>.Instance.OnNewSetAcquired += UpdateMainAlertIcon;

		if(duplicateButton != null)
        {
            duplicateButton.gameObject.SetActiveWithCheck(false);
        }
    }
	public void PrepareBeforeShowPopUp()
	{
		UpdatePartsUI ();
		UpdatePlayerCustomCreatureUI ();
        UpdateAlertIcons ();
	}

	public void HidePopUp()
	{
		// Clearing the flags and then refreshing turns off the cell alerts and the button alert in
		// one pass. Resetting the flag makes later calls do nothing until HasTabOpen is set again.
		if (HasTabOpen)
		{
			MonoSingleton<CustomCreatureManager>.Instance.ClearAllSetDataIsNew();
			UpdateAlertIcons();
			this.HasTabOpen = false;	
		}
	}

	private void InitPartsUI()
	{
		// The localized title gets the highlight color code, a plus sign and the current set
		// damage bonus, then "%" and a white color code so the color does not carry past the
		// number.
		titleText.SetText(string.Format(Evmevan.Language.Get("ui_test_collection_swarmdmg"), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode() +"+" + MonoSingleton<CustomCreatureManager>.Instance.CurrentBonusSetDmg) + "%" + Color.white.ToTk2dTextColorCode());
		commonBonusDescText.SetText(string.Format(Evmevan.Language.Get("ui_text_collection_common"), ("+" + CustomCreatureManager.COMMON_SET_COLLECTION_BONUS)) + "%", false);
		rareBonusDescText.SetText(string.Format(Evmevan.Language.Get("ui_text_collection_rare"), ("+" + CustomCreatureManager.RARE_SET_COLLECTION_BONUS)) + "%");
		legendBonusDescText.SetText(string.Format(Evmevan.Language.Get("ui_text_collection_legendary"), ("+" + CustomCreatureManager.LEGENDARY_SET_COLLECTION_BONUS)) + "%");
        // Removes the container's existing children before the grid is built.
        customCreaturePartsUiContainer.ClearChildren();
		for (int i = 0; i < PARTS_UI_ROW; i++)
        {
            for (int j = 0; j < PARTS_UI_COLUMN; j++)
            {
                GameObject cellObject = Instantiate(customCreaturePartsUiPrefab);
                cellObject.transform.SetParent(customCreaturePartsUiContainer);
                // This works out to x = j*310 - 327 and y = 414 - i*310. The first cell sits at
                // (-327, 414), the third column at x = 293, and each row is 310 lower than the one
                // above.
                float x = j * (PARTS_UI_SIZE + PARTS_UI_MARGIN_X) + (PARTS_UI_SIZE / 2 + PARTS_UI_PADDING) - PARTS_UI_CONTAINER_WIDTH / 2;
                float y = -i * (PARTS_UI_SIZE + PARTS_UI_MARGIN_Y) - (PARTS_UI_SIZE / 2 + PARTS_UI_PADDING) + PARTS_UI_CONTAINER_HEIGHT / 2;
                cellObject.transform.localPosition = new Vector3(x, y, 0);

                var item = cellObject.GetComponent<CollectionItemUI>();
                item.button.OnClickUIItem += SelectButtonClickHandler;

                item.Init();
                collectionItemUIList.Add(item);
            }
        }
        InitSpriteUI();
		UpdateAlertIcons ();
	}

	/// <summary>
	/// Keeps a single selection. Clicking the selected cell again toggles its frame and clears the
	/// selection. Clicking another cell hides the previous frame and shows the new one. Clicks from
	/// items without a CollectionItemUI are ignored.
	/// </summary>
	public void SelectButtonClickHandler (tk2dUIItem item)
	{
		if(item.GetComponent<CollectionItemUI>() != null)
		{
			var itemUI = item.GetComponent<CollectionItemUI>();
			if(itemUI == selectedUI)
			{
				selectedUI.selectedUIContainer.SetActiveWithCheck(!selectedUI.selectedUIContainer.activeSelf);
				selectedUI = null;
			}
			else
			{
				if(selectedUI != null)
				{
					selectedUI.selectedUIContainer.SetActiveWithCheck (false);
				}
				itemUI.selectedUIContainer.SetActiveWithCheck(true);
				selectedUI = itemUI;
			}
		}
	}

	/// <summary>
	/// Fills each cell from the set at the same index: assembled creature, localized name tinted by
	/// rarity, rarity icon, part counts and complete set count. Cells with no set at their index
	/// get an empty creature.
	/// </summary>
	private void InitSpriteUI()
	{
        titleText.SetText(string.Format(Evmevan.Language.Get("ui_test_collection_swarmdmg"), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode() +"+" + MonoSingleton<CustomCreatureManager>.Instance.CurrentBonusSetDmg) + "%" + Color.white.ToTk2dTextColorCode());
        var sets = MonoSingleton<CustomCreatureManager>.Instance.setData.creatureSetList;
        for (int i = 0; i < collectionItemUIList.Count; i++)
        {
            if (sets.HasIndex(i))
            {
                var item = collectionItemUIList[i];
                var set = sets[i];
                var rarity = sets[i].creatureData.bodyPartSettings.rarity;
                item.creatureUI.AssembleCustomCreatureUI (sets[i].creatureData);
                var color = Color.white;
                // Any rarity other than the three listed keeps the white default.
                switch(rarity)
                {
                    case CustomCreaturePartSettings.Rarity.Common:
                        color = commonColor;
                        break;
                    case CustomCreaturePartSettings.Rarity.Rare:
                        color = rareColor;
                        break;
                    case CustomCreaturePartSettings.Rarity.Legendary:
                        color = legendColor;
                        break;
                }
                item.titleText.SetText(Evmevan.Language.Get(set.shortKey,"CustomCreatures"));
                item.titleText.color = color;
                item.rarityIconSprite.SetSprite(MonoSingleton<SpriteSettingManager>.Instance.GetCustomCreaturePartRaritySprite(rarity));
                var partAmounts = GetPartsAmountFromSet(set);
                item.coreAmountText.SetText(partAmounts[0].ToString());
                item.leftAmountText.SetText(partAmounts[1].ToString());
                item.rightAmountText.SetText(partAmounts[2].ToString());
                item.legsAmountText.SetText(partAmounts[3].ToString());
                // The number of complete sets is the smallest of the four part counts. Counts 3,
                // 1, 2, 5 show x1, and any part at 0 shows x0 with the disabled tint.
                int completeSetCount = partAmounts[0];
                for(int j = 0; j < partAmounts.Length; j++)
                {
                    if (partAmounts[j] < completeSetCount)
                        completeSetCount = partAmounts[j];
                }
                item.setAmountText.SetText(string.Format("x{0}",completeSetCount.ToString()));
                if (completeSetCount < 1)
                    item.creatureUI.SetColorAll(item.disabledColor);
                else
                    item.creatureUI.SetColorAll(item.enabledColor);
                
                // Only the first cell for a key is kept, so a repeated call does not throw on Add.
                if (!itemUIDict.ContainsKey(set.shortKey))
                    itemUIDict.Add(set.shortKey, item);
            }
            else
            {
                collectionItemUIList[i].creatureUI.AssembleCustomCreatureUI (null);
            }
        }
	}

    /// <summary>
    /// A lighter refresh than InitSpriteUI. It updates the title, the four counts, the complete set
    /// count (same minimum rule) and the tint, and leaves sprites, names and rarity colors as they
    /// were.
    /// </summary>
    private void UpdatePartsUI()
    {
        titleText.SetText(string.Format(Evmevan.Language.Get("ui_test_collection_swarmdmg"), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode() + "+" + MonoSingleton<CustomCreatureManager>.Instance.CurrentBonusSetDmg) + "%" + Color.white.ToTk2dTextColorCode());
        var sets = MonoSingleton<CustomCreatureManager>.Instance.setData.creatureSetList;
        for (int i = 0; i < collectionItemUIList.Count; i++)
        {
            if (sets.HasIndex(i))
            {
                var item = collectionItemUIList[i];
                var set = sets[i];
                var partAmounts = GetPartsAmountFromSet(set);
                item.coreAmountText.SetText(partAmounts[0].ToString());
                item.leftAmountText.SetText(partAmounts[1].ToString());
                item.rightAmountText.SetText(partAmounts[2].ToString());
                item.legsAmountText.SetText(partAmounts[3].ToString());
                int completeSetCount = partAmounts[0];
                for (int j = 0; j < partAmounts.Length; j++)
                {
                    if (partAmounts[j] < completeSetCount)
                        completeSetCount = partAmounts[j];
                }
                item.setAmountText.SetText(string.Format("x{0}", completeSetCount.ToString()));
                if (completeSetCount < 1)
                    item.creatureUI.SetColorAll(item.disabledColor);
                else
                    item.creatureUI.SetColorAll(item.enabledColor);
            }
            else
            {
                collectionItemUIList[i].creatureUI.AssembleCustomCreatureUI(null);
            }
        }
    }

    /// <summary>
    /// Returns counts in the order body, left claw, right claw, legs, which the callers show as the
    /// core, left, right and legs texts. Each count is that part's Level in the manager's parts
    /// dictionary. A part missing from the dictionary, or with a Level below 1, stays at 0.
    /// </summary>
    private int[] GetPartsAmountFromSet(CreatureSet creatureSet)
    {
        var allPartsDictionary = MonoSingleton<CustomCreatureManager>.Instance.GetAllPartsDictionary();
        int[] amounts = new int[4];
        string key = creatureSet.creatureData.bodyPartSettings.shortKey;
        if (allPartsDictionary.ContainsKey(key))
        {
            if (allPartsDictionary[key].Level >= 1)
                amounts[0] = allPartsDictionary[key].Level;
        }
        key = creatureSet.creatureData.leftClawPartSettings.shortKey;
        if (allPartsDictionary.ContainsKey(key))
        {
            if (allPartsDictionary[key].Level >= 1) 
                amounts[1] = allPartsDictionary[key].Level;
        }
        key = creatureSet.creatureData.rightClawPartSettings.shortKey;
        if (allPartsDictionary.ContainsKey(key))
        {
            if (allPartsDictionary[key].Level >= 1)
                amounts[2] = allPartsDictionary[key].Level;
        }
        key = creatureSet.creatureData.legsPartSettings.shortKey;
        if (allPartsDictionary.ContainsKey(key))
        {
            if (allPartsDictionary[key].Level >= 1)
                amounts[3] = allPartsDictionary[key].Level;
        }

        return amounts;
    }

    private void UpdatePlayerCustomCreatureUI()
    {
    }
    
	/// <summary>
	/// Handles OnNewSetAcquired. It only switches the alert on; UpdateAlertIcons is what turns it
	/// off again.
	/// </summary>
	public void UpdateMainAlertIcon()
	{
		buttonAlertIcon.SetActive(true);
	}


	/// <summary>
	/// Sets each cell's alert from its set's isNew flag, looked up by shortKey, and lights the
	/// button alert when at least one set is new. A set whose key is missing from the lookup leaves
	/// its cell's alert as it was.
	/// </summary>
	private void UpdateAlertIcons()
	{
        var setDataByKey = MonoSingleton<CustomCreatureManager>.Instance.GetCreatureSetNoDict();
        var sets = MonoSingleton<CustomCreatureManager>.Instance.setData.creatureSetList;
        bool hasNew = false;
            for (int i=0; i < sets.Count; i++)
            {
                if(collectionItemUIList[i]!=null)
                {
                if (setDataByKey.ContainsKey(sets[i].shortKey))
                {
                        if (setDataByKey[sets[i].shortKey].isNew)
                            hasNew = true;
                        collectionItemUIList[i].itemAlertIcon.SetActive(setDataByKey[sets[i].shortKey].isNew);               
                }
                }
            }
            buttonAlertIcon.SetActive(hasNew);
	}

}
