/*
 * Shows the player's crystals in three families of slots (Amethyst, Emerald, Garnet), each with a
 * set-progress line, a per-crystal damage line and a set-bonus line, plus a full-set summary. Init
 * pairs each slot with the crystal at the same position in its type's data and keys it by
 * crystalIndex, so acquisition events can find the slot. UpdateDisplay redraws from CrystalManager
 * on Init and on each showing. Hiding clears every new-crystal flag and alert icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class CrystalsPopUp : PopUp
{
    #region Editor Setup
    /// <summary>
    /// Slot i pairs with entry i of GetCrystalDataByType for the same type, so the data needs at
    /// least as many entries as there are slots.
    /// </summary>
    public CrystalsPopUpItem[] set1Items;
    public tk2dTextMesh set1SetProgressText;
    public tk2dTextMesh set1CrystalEffectText;
    public tk2dTextMesh set1SetEffectText;

    public CrystalsPopUpItem[] set2Items;
    public tk2dTextMesh set2SetProgressText;
    public tk2dTextMesh set2CrystalEffectText;
    public tk2dTextMesh set2SetEffectText;

    public CrystalsPopUpItem[] set3Items;
    public tk2dTextMesh set3SetProgressText;
    public tk2dTextMesh set3CrystalEffectText;
    public tk2dTextMesh set3SetEffectText;

    public tk2dTextMesh fullSetProgressText;
    public tk2dTextMesh fullSetEffectText;
    #endregion

    /// <summary>
    /// Maps crystalIndex to its slot across all three sets. Add throws if two slots share an index.
    /// </summary>
    Dictionary<int, CrystalsPopUpItem> items = new Dictionary<int, CrystalsPopUpItem>();

    public override bool Init()
    {
        if(base.Init())
        {
            for(int i = 0; i < set1Items.Length; i++)
            {
                CrystalData[] crystalData = CrystalManager.Instance.GetCrystalDataByType(CrystalManager.CrystalType.Amethyst);
                set1Items[i].Init();
                items.Add(crystalData[i].crystalIndex, set1Items[i]);
            }
            for(int i = 0; i < set2Items.Length; i++)
            {
                CrystalData[] crystalData = CrystalManager.Instance.GetCrystalDataByType(CrystalManager.CrystalType.Emerald);
                set2Items[i].Init();
                items.Add(crystalData[i].crystalIndex, set2Items[i]);
            }
            for(int i = 0; i < set3Items.Length; i++)
            {
                CrystalData[] crystalData = CrystalManager.Instance.GetCrystalDataByType(CrystalManager.CrystalType.Garnet);
                set3Items[i].Init();
                items.Add(crystalData[i].crystalIndex, set3Items[i]);
            }

            UpdateDisplay();

            CrystalManager.Instance.OnCrystalAcquired += CrystalAcquiredHandler;

            // Activating and then deactivating runs Unity's activation callbacks, such as Awake
            // and OnEnable, on this object and its children, and leaves the pop-up hidden.
            gameObject.SetActive(true);
            gameObject.SetActive(false);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the slot's alert on for a new crystal and off otherwise. The index must be one
    /// registered in Init, or the lookup throws KeyNotFoundException.
    /// </summary>
    void CrystalAcquiredHandler(CrystalData crystalData)
    {
        if(crystalData.isNewCrystal)
        {
            items[crystalData.crystalIndex].SetAlertIconActive(true);
        }
        else
        {
            items[crystalData.crystalIndex].SetAlertIconActive(false);
        }
    }

    /// <summary>
    /// The base hide runs first. Then the manager's new flags are cleared and every slot's alert is
    /// switched off, so the next UpdateDisplay shows no alerts until new crystals arrive.
    /// </summary>
    public override void HidePopUp(bool isSilent = false)
    {
        base.HidePopUp(isSilent);

        CrystalManager.Instance.UnsetAllNewCrystals();

        for(int i = 0; i < set1Items.Length; i++)
        {
            set1Items[i].SetAlertIconActive(false);
        }
        for(int i = 0; i < set2Items.Length; i++)
        {
            set2Items[i].SetAlertIconActive(false);
        }
        for(int i = 0; i < set3Items.Length; i++)
        {
            set3Items[i].SetAlertIconActive(false);
        }
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        UpdateDisplay();
    }

    /// <summary>
    /// Draws the three family sets, each with its family name key and its UI colour code for text
    /// markup, then the full-set lines.
    /// </summary>
    void UpdateDisplay()
    {
        UpdateSetDisplay(CrystalManager.CrystalType.Amethyst, 
                         set1Items, 
                         set1SetProgressText,
                         set1CrystalEffectText,
                         set1SetEffectText,
                         "ui_text_family1",
                         ColorSettingManager.Instance.GetUiTextCrabFamilyColor(Creature.Family.Krill).ToTk2dTextColorCode());
        UpdateSetDisplay(CrystalManager.CrystalType.Emerald, 
                         set2Items, 
                         set2SetProgressText,
                         set2CrystalEffectText,
                         set2SetEffectText,
                        "ui_text_family2",
                         ColorSettingManager.Instance.GetUiTextCrabFamilyColor(Creature.Family.Crab).ToTk2dTextColorCode());
        UpdateSetDisplay(CrystalManager.CrystalType.Garnet, 
                         set3Items, 
                         set3SetProgressText,
                         set3CrystalEffectText,
                         set3SetEffectText,
                        "ui_text_family3",
                         ColorSettingManager.Instance.GetUiTextCrabFamilyColor(Creature.Family.Lobster).ToTk2dTextColorCode());

        int setCount = CrystalManager.Instance.GetCrystalFullSetCount();
        // Clamped to at least 1, so with no full sets the current multiplier reads 1. The second
        // value passed below is the multiplier that setCount + 1 sets would give.
        int setDamageMultiplier = Mathf.Max(CrystalManager.Instance.GetCrystalFullSetDamageMultiplier(), 1);

        fullSetProgressText.SetText(string.Format(Evmevan.Language.Get("ui_popup_crystals_textformat_fullsetprogress", "Game"), 
                                                  setCount,
                                                  ColorSettingManager.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                                                  Color.white.ToTk2dTextColorCode()), 
                                    true);
        fullSetEffectText.SetText(string.Format(Evmevan.Language.Get("ui_popup_crystals_textformat_fullseteffect", "Game"), 
                                                setDamageMultiplier,
                                                CrystalManager.Instance.GetCrystalFullSetDamageMultiplier((setCount + 1)),
                                                ColorSettingManager.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(),
                                                Color.white.ToTk2dTextColorCode()), 
                                  true);
    }

    /// <summary>
    /// Redraws one family. Each slot shows its count, has its icon toggle disabled when the count
    /// is 0, and shows its alert when flagged new.
    /// </summary>
    void UpdateSetDisplay(CrystalManager.CrystalType crystalType, 
                          CrystalsPopUpItem[] setItems, 
                          tk2dTextMesh setProgressText, 
                          tk2dTextMesh crystalEffectText, 
                          tk2dTextMesh setEffectText,
                          string familyNameKey,
                          string familyColorCode)
    {
        CrystalData[] crystalData = CrystalManager.Instance.GetCrystalDataByType(crystalType);
        for(int i = 0; i < setItems.Length; i++)
        {
            setItems[i].SetAmount(crystalData[i].crystalCount);
            if(crystalData[i].crystalCount > 0)
            {
                setItems[i].SetActive(true);
            }
            else
            {
                setItems[i].SetActive(false);
            }
            if(crystalData[i].isNewCrystal)
            {
                setItems[i].SetAlertIconActive(true);
            }
            else
            {
                setItems[i].SetAlertIconActive(false);
            }
        }

        int setCount = CrystalManager.Instance.GetCrystalSetCount(crystalType);
        int damageStatAmount = CrystalManager.Instance.GetCrystalBonusDamageStatAmount(crystalType);
        // Clamped to at least 1, as in the full-set line. The next-level lookup below is called
        // with only the count, setCount + 1, and no crystal type.
        int setDamageMultiplier = Mathf.Max(CrystalManager.Instance.GetCrystalSetDamageMultiplier(crystalType), 1);

        // The format strings take values by position, so the argument order must match the
        // placeholders in the localized text.
        setProgressText.SetText(string.Format(Evmevan.Language.Get("ui_popup_crystals_textformat_setprogress", "Game"), 
                                              Evmevan.Language.Get(familyNameKey, "Game"), 
                                              setCount,
                                              familyColorCode,
                                              ColorSettingManager.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                                              Color.white.ToTk2dTextColorCode()), 
                                true);
        setEffectText.SetText(string.Format(Evmevan.Language.Get("ui_popup_crystals_textformat_seteffect", "Game"), 
                                            setDamageMultiplier,
                                            CrystalManager.Instance.GetCrystalSetDamageMultiplier((setCount + 1)),
                                            ColorSettingManager.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(),
                                            Color.white.ToTk2dTextColorCode()), 
                              true);
        crystalEffectText.SetText(string.Format(Evmevan.Language.Get("ui_popup_crystals_textformat_crystaleffect", "Game"), 
                                                damageStatAmount,
                                                Evmevan.Language.Get(familyNameKey, "Game"), 
                                                ColorSettingManager.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                                                Color.white.ToTk2dTextColorCode(),
                                                familyColorCode), 
                                  true);
    }
}
