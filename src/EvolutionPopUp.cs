/*
 * Shows creature evolution progress in tabs, one per gem group, with per-family evolution counts,
 * damage bonuses and a detail panel for a tapped creature. Init subscribes the tab, share, item,
 * panel and scroll events. It also hangs each group's item alert icons under a group icon, which
 * sits under the menu popup's evolution button icon. PrepareBeforeShowPopUp rebuilds the family
 * texts from EvolutionManager, scrolls every list to the top and hides the panel. The panel opens
 * on an item click and closes through HideEvolutionDataInfo, whose flag makes the first non-forced
 * close after opening only clear the flag.
 */
using UnityEngine;
using DG.Tweening;
using Evmevan;

public class EvolutionPopUp : PopUp {
    public MenuTabButton[] tabButtons;
    public Transform[] tabs;
    public tk2dTextMesh[] familyCountText;
    public tk2dTextMesh[] familyBonusDamageText;

    public SpriteButton facebookShareButton;

    public EvolutionPopUpItem[] items;

    public AlertIcon amethystAlertIcon;
    public AlertIcon emeraldAlertIcon;
    public AlertIcon garnetAlertIcon;

    public EvolutionPopUpItem[] amethystItems;
    public EvolutionPopUpItem[] emeraldItems;
    public EvolutionPopUpItem[] garnetItems;

    public GameObject evolutionDataInfoObject;
    public tk2dUIItem evolutionDataInfoUiItem;
    public tk2dBaseSprite evolutionDataInfoSprite;
    public tk2dTextMesh evolutionDataInfoNameText;
    public tk2dTextMesh[] evolutionDataInfoStatsText;
    public tk2dTextMesh evolutionDataInfoGildLevelText;
    public GameObject evolutionDataInfoGildLevelIconObject;

    public tk2dUIScrollableArea[] scrollableAreas;

    private bool isShowingEvolutionDataInfo;

    public override bool Init()
    {
        if (base.Init())
        {
            for (int i = 0; i < tabButtons.Length; ++i)
            {
                tabButtons[i].OnClickUIItem += TabButtonClickHandler;
            }

            facebookShareButton.OnClick += FacebookShareClickHandler;

            // The MENU popup must be a MenuPopUp, since the explicit cast throws otherwise; the
            // three group icons become children of its evolution button icon.
            var menuPopUp = (MenuPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.MENU);
            menuPopUp.evolutionButtonAlertIcon.AddChild(amethystAlertIcon);
            menuPopUp.evolutionButtonAlertIcon.AddChild(emeraldAlertIcon);
            menuPopUp.evolutionButtonAlertIcon.AddChild(garnetAlertIcon);

            for (int i = 0; i < this.amethystItems.Length; i++) {
                // Each item is initialised before its alert icon is linked and its click is
                // subscribed.
                amethystItems[i].Init();
                amethystAlertIcon.AddChild(amethystItems[i].alertIcon);
                amethystItems[i].OnEvolutionItemClicked += EvolutionItemClickedHandler;
            }

            for (int i = 0; i < this.emeraldItems.Length; i++) {
                emeraldItems[i].Init();
                emeraldAlertIcon.AddChild(emeraldItems[i].alertIcon);
                emeraldItems[i].OnEvolutionItemClicked += EvolutionItemClickedHandler;
            }

            for (int i = 0; i < this.garnetItems.Length; i++) {
                garnetItems[i].Init();
                garnetAlertIcon.AddChild(garnetItems[i].alertIcon);
                garnetItems[i].OnEvolutionItemClicked += EvolutionItemClickedHandler;
            }

            // Turning the popup and every tab on, then the popup off again, leaves each tab
            // active-self before the first tab is selected below.
            gameObject.SetActive(true);
            for (int i = 0; i < this.tabs.Length; i++) {                
                this.tabs[i].gameObject.SetActive(true);
            }
            gameObject.SetActive(false);

            // Selecting the first tab hides all the others and force-closes the panel.
            this.TabButtonClickHandler(tabButtons[0].GetUIItem());

            evolutionDataInfoUiItem.OnClick += EvolutionDataInfoUiItemClickHandler;

            for (int i = 0; i < scrollableAreas.Length; i++) {
                scrollableAreas[i].OnScroll += ScrollableAreaScrolledHandler;
            }

            return true;
        }
        return false;
    }

    public override void HidePopUp(bool isSilent = false) {
        // New-evolution markers on every item are cleared after the base hide, on every close.
        base.HidePopUp(isSilent);

        for (int i = 0; i < amethystItems.Length; i++) {
            amethystItems[i].ClearNewEvolution();
        }
        for (int i = 0; i < emeraldItems.Length; i++) {
            emeraldItems[i].ClearNewEvolution();
        }
        for (int i = 0; i < garnetItems.Length; i++) {
            garnetItems[i].ClearNewEvolution();
        }
    }

    private void ScrollableAreaScrolledHandler(tk2dUIScrollableArea scrollableArea) {
        HideEvolutionDataInfo(false);
    }

    private void TabButtonClickHandler(tk2dUIItem uiItem)
    {
        // uiItem must carry a MenuTabButton that is in tabButtons, and tabs must line up with
        // tabButtons by index. The chosen button is disabled so it reads as selected while all
        // others are enabled.
        MenuTabButton tabButton = uiItem.GetComponent<MenuTabButton>();

        int index = System.Array.IndexOf(tabButtons, tabButton);
        for (int i = 0; i < tabButtons.Length; i++)
        {
            tabButtons[i].IsEnabled = true;
        }
        for (int i = 0; i < tabs.Length; i++)
        {
            tabs[i].gameObject.SetActive(false);
        }

        tabButton.IsEnabled = false;
        tabs[index].gameObject.SetActive(true);

        // Forced, so a panel left from the previous tab always closes, without changing the flag.
        HideEvolutionDataInfo(true);
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();
        
        for (int i = 0; i < familyCountText.Length; i++)
        {            
            // The same i indexes CreatureSlots and familyBonusDamageText, so both need at least as
            // many entries as familyCountText.
            PlayerCreatureSlot slot = (PlayerCreatureSlot)PlayerCreatureSystem.Instance.CreatureSlots[i];

            int count = MonoSingleton<EvolutionManager>.Instance.GetSlotEvolutionCount(i);
            int totalCount = MonoSingleton<EvolutionManager>.Instance.GetSlotTotalEvolutionCount(i);
            // The next threshold, whose bonus is quoted while the family is still incomplete.
            int nextEvolutionCount = MonoSingleton<EvolutionManager>.Instance.GetNextCount(count);

            familyCountText[i].SetText(
                string.Format(Language.Get("ui_popup_evolution_textformat_count", "Game"),
                    slot.CreatureFamilyName,
                    count,
                    totalCount,
                    MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                    Color.white.ToTk2dTextColorCode()));

            string damageBonus = string.Format(Language.Get("ui_popup_evolution_textformat_damagebonus", "Game"),
                MonoSingleton<EvolutionManager>.Instance.GetStatAmount(count),
                MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(),
                Color.white.ToTk2dTextColorCode()
            );
            string damageBonusDetails = string.Empty;

            // Below the total, the details name the next threshold and its bonus; at or above it,
            // the completed text is used.
            if (count < totalCount) {
                damageBonusDetails = string.Format(Language.Get("ui_popup_evolution_textformat_damagebonus_incompleted", "Game"),
                    nextEvolutionCount,
                    MonoSingleton<EvolutionManager>.Instance.GetStatAmount(nextEvolutionCount),
                    MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
                    MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode(),
                    Color.white.ToTk2dTextColorCode());
            } else {
                damageBonusDetails = Language.Get("ui_popup_evolution_text_damagebonus_completed", "Game");
            }          
            
            // The second line joins the current bonus with those details.
            string resultString = string.Format(Language.Get("ui_popup_evolution_textformat_count_line2", "Game"), damageBonus, damageBonusDetails);
            familyBonusDamageText[i].SetText(resultString);
        }    

        for (int i = 0; i < scrollableAreas.Length; i++) {
            // Every list is scrolled back to the top on each show.
            scrollableAreas[i].Value = 0;
        }

        evolutionDataInfoObject.SetActiveWithCheck(false);
    }
    
    private void FacebookShareClickHandler() {
        MonoSingleton<GameManager>.Instance.ShareFacebookStats();
    }

    private void EvolutionDataInfoUiItemClickHandler() {
        HideEvolutionDataInfo(false);
    }

    private void EvolutionItemClickedHandler(EvolutionData evolutionData) {
        // A click while the panel is showing is ignored, so the panel must close before another
        // creature can be shown.
        if (!evolutionDataInfoObject.activeSelf) {
            ShowEvolutionDataInfo(evolutionData);
            isShowingEvolutionDataInfo = true;
        } 
    }

    private void ShowEvolutionDataInfo(EvolutionData evolutionData) {
        evolutionDataInfoSprite.SetSprite(evolutionData.creatureData.upgradeThumbnail);
        evolutionDataInfoNameText.SetText(evolutionData.CreatureName);
        for (int i = 0; i < this.evolutionDataInfoStatsText.Length; i++) {
            if (evolutionData.statBonus.Length > i) {
                this.evolutionDataInfoStatsText[i].gameObject.SetActive(true);
                this.evolutionDataInfoStatsText[i].SetText(evolutionData.statBonus[i].GetDescription(true));
            } else {
                this.evolutionDataInfoStatsText[i].gameObject.SetActive(false);
            }
        }

        int gildLevel = MonoSingleton<EvolutionManager>.Instance.GetEvolutionCreatureInfo(evolutionData.creatureData.shortKey).gildLevel;
        // The gild level number and its icon appear only when the level is above zero.
        if (gildLevel > 0) {
            this.evolutionDataInfoGildLevelText.SetText(gildLevel.ToString());
            this.evolutionDataInfoGildLevelText.gameObject.SetActiveWithCheck(true);
            this.evolutionDataInfoGildLevelIconObject.SetActiveWithCheck(true);
        } else {
            this.evolutionDataInfoGildLevelText.gameObject.SetActiveWithCheck(false);
            this.evolutionDataInfoGildLevelIconObject.SetActiveWithCheck(false);
        }

        evolutionDataInfoObject.SetActiveWithCheck(true);
    }

    private void HideEvolutionDataInfo(bool force) {
        // Example: an item click shows the panel and sets the flag. The next scroll or panel tap
        // only clears the flag, and the one after hides the panel. A forced call from a tab change
        // hides it at once.
        if (force || !isShowingEvolutionDataInfo) {
            if (evolutionDataInfoObject.activeSelf) {
                evolutionDataInfoObject.SetActiveWithCheck(false);
            }            
        } else {
            isShowingEvolutionDataInfo = false;
        }
    }
}
