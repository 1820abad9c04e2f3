/*
 * Creates each pop-up on first request and caches it by type, then shows and hides it through that
 * cache. GetPopUp is the single entry point: on a miss it builds an inactive child object, adds
 * the component class that GetPopUpClass picks, stores it and calls Init. ShowPopUp and HidePopUp
 * both go through GetPopUp, so either call can be the one that creates a pop-up. The dictionary is
 * the only shared state, and it only ever grows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows and hides the game's pop-ups by type. Each pop-up is made on first use, under this object, from the
/// class its type names.
/// </summary>
public class PopUpManager : MonoSingleton<PopUpManager>
{
    /// <summary>
    /// Adding a member also needs a case in GetPopUpClass; without one, the new type falls to the
    /// default and gets a plain PopUp.
    /// </summary>
    public enum PopUpType
    {
        ANCIENT_SCARAB_POPUP,
        BUTTERFLY_MILESTONE_EVENT,
        BUY_SKIN,
        CHANGE_NAME,
        CHEATER,
        COOP2_EVENT,
        COOP_ALLIES,
        COOP_CHEST,
        COOP_EVENTCHEST,
        COOP_EVENTCHEST_ENDED,
        COOP_MAIN,
        COOP_REPTILE,
        CUSTOM_CREATURE_DETAILS,
        CUSTOM_CREATURE_UNLOCKED,
        DYNAMIC_REWARD,
        ERROR,
        EVENTBUG_BURSTSPAWN,
        EVENTBUG_REWARD,
        EVENT_INSTANT_CHEST,
        EVENT_NOTICE,
        EVMEVAN_CRAB_REQUIRED,
        FAIRY_AD,
        FAIRY_OFFER,
        INTERNET_REQUIRED,
        LOGIN_EXIST_ERROR,
        MENU,
        NOT_ENOUGH_GEM,
        RATE_APP,
        RESTART,
        SNOWFLAKE_AD,
        TOURNAMENT,
        TOURNAMENT_CLAIM_OLD,
        TOURNAMENT_INTERNET_REQUIRED,
        TOURNAMENT_LEAVE_CONFIRM,
        TOURNAMENT_MISSION,
        TOURNAMENT_PRESTIGE,
        TOURNAMENT_TIER_INFO,
        TOURNAMENT_TIER_PROMOTION,
        TOURNAMENT_TIER_UPDATE,
        UNLOCKAT,
        VIP_PACK_CLAIM,
        WELCOME_MESSAGE
    }

    /// <summary>
    /// Holds only the pop-ups made so far, so hideOthers in ShowPopUp reaches only these, whether
    /// or not they are showing.
    /// </summary>
    private Dictionary<PopUpType, PopUp> popUps = new Dictionary<PopUpType, PopUp>();

    public PopUp GetPopUp(PopUpType type)
    {
        PopUp popUp;
        if (!popUps.TryGetValue(type, out popUp))
        {
            // The object is named after the enum member, for example "RATE_APP", and stays
            // inactive until the pop-up's own ShowPopUp activates it.
            GameObject popUpObject = new GameObject(type.ToString());
            popUpObject.SetActive(false);
            // Passing false keeps the object's local position, rotation and scale rather than its
            // world ones, placing it relative to this manager.
            popUpObject.transform.SetParent(transform, false);
            // The cast throws if the class from GetPopUpClass is not a PopUp.
            popUp = (PopUp)popUpObject.AddComponent(GetPopUpClass(type));
            // Kept before Init, so that what Init sets up can find this pop-up.
            popUps.Add(type, popUp);
            // For a new component Init returns true and hooks the close button; later calls return
            // false and do nothing.
            popUp.Init();
        }
        return popUp;
    }

    /// <summary>Shows the pop-up, with its sound unless silent, and gives it; hideOthers first closes every other one
    /// shown.</summary>
    public PopUp ShowPopUp(PopUpType type, bool isSilent = false, bool hideOthers = false)
    {
        if (hideOthers)
        {
            // The requested pop-up is hidden here too if it already exists, then shown again
            // below, so its PrepareBeforeShowPopUp and button delay run afresh.
            foreach (PopUp popUp in popUps.Values)
            {
                popUp.HidePopUp(true);
            }
        }
        if (!isSilent)
        {
            // isSilent only decides this sound; the pop-up's own ShowPopUp is called with its
            // default.
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.POPUP_SHOW);
        }
        // A pop-up created here comes after the hiding loop, so it is never hidden by it.
        PopUp shown = GetPopUp(type);
        shown.ShowPopUp();
        return shown;
    }

    public void HidePopUp(PopUpType type, bool isSilent = false)
    {
        // Hiding a type that was never shown still creates and initialises its pop-up first.
        GetPopUp(type).HidePopUp(isSilent);
    }

    private static Type GetPopUpClass(PopUpType type)
    {
        // Every named PopUpType has a case, so the default is reached only by an integer cast to
        // PopUpType that names no member.
        switch (type)
        {
            case PopUpType.ANCIENT_SCARAB_POPUP:
                return typeof(AncientScarabPopup);
            case PopUpType.EVENTBUG_BURSTSPAWN:
                return typeof(EventBugBurstSpawnPopUp);
            case PopUpType.UNLOCKAT:
                return typeof(UnlockAtPopup);
            case PopUpType.MENU:
                return typeof(MenuPopUp);
            case PopUpType.NOT_ENOUGH_GEM:
                return typeof(NotEnoughGemPopUp);
            case PopUpType.BUY_SKIN:
                return typeof(BuySkinPopUp);
            case PopUpType.VIP_PACK_CLAIM:
                return typeof(VipPackClaimPopUp);
            case PopUpType.CHANGE_NAME:
                return typeof(ChangeNamePopUp);
            case PopUpType.COOP_MAIN:
                return typeof(CoopMainPopUp);
            case PopUpType.COOP_REPTILE:
                return typeof(CoopReptilePopUp);
            case PopUpType.COOP_CHEST:
                return typeof(CoopChestPopUp);
            case PopUpType.COOP_EVENTCHEST:
                return typeof(CoopEventChestPopUp);
            case PopUpType.COOP_ALLIES:
                return typeof(CoopAlliesPopUp);
            case PopUpType.CUSTOM_CREATURE_DETAILS:
                return typeof(CustomCreatureDetailsPopUp);
            case PopUpType.COOP_EVENTCHEST_ENDED:
            // Types that share a class still get separate instances, because the cache is keyed by
            // type, not by class.
            case PopUpType.COOP2_EVENT:
                return typeof(MessagePopUp);
            case PopUpType.TOURNAMENT:
                return typeof(TournamentPopUp);
            case PopUpType.TOURNAMENT_CLAIM_OLD:
                return typeof(TournamentClaimOldPopUp);
            case PopUpType.TOURNAMENT_LEAVE_CONFIRM:
                return typeof(TournamentLeaveConfirmPopUp);
            case PopUpType.TOURNAMENT_MISSION:
                return typeof(TournamentMissionPopUp);
            case PopUpType.TOURNAMENT_PRESTIGE:
                return typeof(TournamentPrestigePopUp);
            case PopUpType.FAIRY_AD:
                return typeof(FairyAdPopUp);
            case PopUpType.FAIRY_OFFER:
                return typeof(FairyOfferPopUp);
            case PopUpType.SNOWFLAKE_AD:
                return typeof(EventFairyRewardPopUp);
            case PopUpType.RATE_APP:
                return typeof(RateAppPopUp);
            case PopUpType.BUTTERFLY_MILESTONE_EVENT:
                return typeof(ButterflyMilestoneEventPopUp);
            case PopUpType.EVENT_INSTANT_CHEST:
                return typeof(EventInstantChestPopUp);
            case PopUpType.DYNAMIC_REWARD:
                return typeof(DynamicRewardPopUp);
            case PopUpType.EVENTBUG_REWARD:
                return typeof(EventBugRewardPopup);
            case PopUpType.EVENT_NOTICE:
                return typeof(EventNoticePopup);
            case PopUpType.CHEATER:
            case PopUpType.CUSTOM_CREATURE_UNLOCKED:
            case PopUpType.ERROR:
            case PopUpType.EVMEVAN_CRAB_REQUIRED:
            case PopUpType.INTERNET_REQUIRED:
            case PopUpType.LOGIN_EXIST_ERROR:
            case PopUpType.RESTART:
            case PopUpType.TOURNAMENT_INTERNET_REQUIRED:
            case PopUpType.TOURNAMENT_TIER_INFO:
            case PopUpType.TOURNAMENT_TIER_PROMOTION:
            case PopUpType.TOURNAMENT_TIER_UPDATE:
            case PopUpType.WELCOME_MESSAGE:
                return typeof(MessagePopUp);
            default:
                return typeof(PopUp);
        }
    }
}
