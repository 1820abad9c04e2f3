using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's custom creature with its stats, and for each place on it (body, legs, left claw, right claw) a row of
/// the collection's parts that fit there: a tapped part the player has goes on the creature; a locked one can't be
/// tapped.
/// </summary>
public class CustomCreatureDetailsPopUp : PopUp
{
    /// <summary>The slot of the parts that fit each place on the creature, in the order of its parts.</summary>
    private static readonly CustomCreaturePartSettings.Slot[] PlaceSlots = { CustomCreaturePartSettings.Slot.Body, CustomCreaturePartSettings.Slot.Legs, CustomCreaturePartSettings.Slot.Claw, CustomCreaturePartSettings.Slot.Claw };

    public CustomCreatureUI customCreatureUI;
    public tk2dTextMesh damageText;
    public tk2dTextMesh critRateText;
    public tk2dTextMesh critDamageText;
    public tk2dTextMesh dodgeText;
    public tk2dTextMesh speedText;
    /// <summary>One row of parts for each place on the creature.</summary>
    public Transform[] partRows;
    public CustomCreaturePartUI partUIPrefab;
    public float partUIWidth = 200f;

    private readonly List<CustomCreaturePartUI> partUIs = new List<CustomCreaturePartUI>();

    public override bool Init()
    {
        if (base.Init())
        {
            CustomCreaturePartSettings[] parts = MonoSingleton<CustomCreatureManager>.Instance.setData.parts;
            Dictionary<string, CustomCreaturePartData> partData = MonoSingleton<CustomCreatureManager>.Instance.GetAllPartsDictionary();
            for (int i = 0; i < partRows.Length; i++)
            {
                int place = i;
                CustomCreaturePartSettings[] fitting = Array.FindAll(parts, part => part.slot == PlaceSlots[place]);
                for (int j = 0; j < fitting.Length; j++)
                {
                    CustomCreaturePartUI partUI = Instantiate(partUIPrefab, partRows[i]);
                    partUI.transform.localPosition = new Vector3(partUIWidth * j, 0f, 0f);
                    partUI.AssignPartData(partData[fitting[j].shortKey]);
                    partUI.OnClick = clicked => PartUIClickHandler(place, clicked);
                    partUIs.Add(partUI);
                }
            }
            return true;
        }
        return false;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        Dictionary<string, CustomCreaturePartData> partData = MonoSingleton<CustomCreatureManager>.Instance.GetAllPartsDictionary();
        foreach (CustomCreaturePartUI partUI in partUIs)
        {
            partUI.AssignPartData(partData[partUI.AssignedCustomCreaturePartData.PartSettings.shortKey]);
        }
        UpdateCreature();
    }

    private void PartUIClickHandler(int place, CustomCreaturePartUI partUI)
    {
        MonoSingleton<CustomCreatureManager>.Instance.ChangePlayerCustomCreaturePart(place, partUI.AssignedCustomCreaturePartData.PartSettings);
        UpdateCreature();
    }

    private void UpdateCreature()
    {
        customCreatureUI.AssembleCustomCreatureUI(MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureData);

        CustomCreatureSlot slot = MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureSlot;
        damageText.SetLanguageFormatText("ui_textformat_damage_colored", "Game", slot.FinalDamage.ToGameDisplayString(), MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2, Color.white);
        critRateText.SetText(string.Format("{0}%", slot.FinalCriticalChance), true);
        critDamageText.SetText(string.Format("x{0}", slot.FinalCriticalDamageMultiplier), true);
        dodgeText.SetText(string.Format("{0}%", slot.FinalDodgeChance), true);
        speedText.SetText(Mathf.RoundToInt(slot.FinalSpeed).ToString(), true);
    }
}
