/*
 * A slot showing one creature part in one of three states: no data, a locked part, or an unlocked
 * part. Clicks from the tk2d item are passed on through OnClick with this slot. Only unlocked
 * parts leave the item enabled to receive them.
 */
using System;
using UnityEngine;

public class CustomCreaturePartUI : MonoBehaviour
{
    public Action<CustomCreaturePartUI> OnClick;

    public tk2dUIItem uiItem;

    public tk2dBaseSprite partSprite;

    public ToggleSprite frameToggleSprite;

    public tk2dBaseSprite raritySprite;

    public AlertIcon newAlertIcon;

    /// <summary>
    /// Set only through AssignPartData; it may be null.
    /// </summary>
    private CustomCreaturePartData assignedCustomCreaturePartData;

    public CustomCreaturePartData AssignedCustomCreaturePartData {
        get {
            return this.assignedCustomCreaturePartData;
        }
    }
    
    private void Awake() {
        this.uiItem.OnClick += this.UiItemClickHandler;
    }

    private void UiItemClickHandler() {
        if(this.OnClick != null) {
            this.OnClick(this);
        }
    }

    /// <summary>
    /// UpdatePartUI can also be called on its own to redraw after the part's unlocked or new flags
    /// change.
    /// </summary>
    public void AssignPartData(CustomCreaturePartData partData) {
        this.assignedCustomCreaturePartData = partData;
        this.UpdatePartUI();
    }

    public void UpdatePartUI() {
        // An unlocked part shows its icon, a rarity badge and a new alert taken from IsNew.
        if (this.assignedCustomCreaturePartData != null)
        {
            if (this.assignedCustomCreaturePartData.IsUnlocked)
            {
                this.frameToggleSprite.IsEnabled = true;
                this.partSprite.SetSprite(this.assignedCustomCreaturePartData.PartSettings.uiIconSprite);
                this.raritySprite.SetSprite(MonoSingleton<SpriteSettingManager>.Instance.GetCustomCreaturePartRaritySprite(this.assignedCustomCreaturePartData.PartSettings.rarity));
                this.raritySprite.gameObject.SetActiveWithCheck(true);
                this.newAlertIcon.SetActive(this.assignedCustomCreaturePartData.IsNew);
                this.uiItem.enabled = true;
            }
            else
            {
                // A locked part shows the locked sprite for its slot, with no badge or alert, and
                // ignores clicks.
                this.frameToggleSprite.IsEnabled = false;
                this.partSprite.SetSprite(MonoSingleton<SpriteSettingManager>.Instance.GetLockedCustomCreatureBodyPartSprite(this.assignedCustomCreaturePartData.PartSettings.slot));
                this.raritySprite.gameObject.SetActiveWithCheck(false);
                this.newAlertIcon.SetActive(false);
                this.uiItem.enabled = false;
            }
        }
        else
        {
            // With no data, a generic locked sprite is shown, since there is no slot to pick one
            // by.
            this.frameToggleSprite.IsEnabled = false;
            this.partSprite.SetSprite(MonoSingleton<SpriteSettingManager>.Instance.lockedCustomCreatureBodyPartSprite);
            this.raritySprite.gameObject.SetActiveWithCheck(false);
            this.newAlertIcon.SetActive(false);
            this.uiItem.enabled = false;
        }
    }
}
