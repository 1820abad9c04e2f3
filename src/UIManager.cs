using System.Collections.Generic;
using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// The HUD over the game world: the gold, the relics, the distance, the monster's health and a boss's time; the
/// buttons that open the menu and the skill tree; the upgrade menu with its crab, queen, power-up, artifact and shop tabs; the monster
/// gold boost, offer and side buttons; the queen unlock banner and details, the tutorial's sliding messages, the
/// offline gold and progress, offer and general message pop-ups; the reward effects; and the numbers and words that
/// float up from hits.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    private const float floatingTextRise = 100f;
    private const float floatingTextDuration = 1f;
    // Seconds a reward's particles take to burst out and land.
    private const float rewardEffectDuration = 2f;

    public SpriteButton menuButton;
    public tk2dTextMesh goldText;
    public tk2dTextMesh relicsText;
    public tk2dTextMesh gemText;
    public tk2dTextMesh progressText;
    public tk2dTextMesh monsterHealthText;
    public tk2dTextMesh bossTimerText;
    public SpriteButton fightBossButton;
    public SpriteButton tournamentSideButton;
    public SpriteButton tournamentMissionButton;
    public CoopSideButton coopButton;
    public AlertIcon newCreaturePartAlertIcon;
    public SpriteButton collectionTabButton;
    public CollectionTabUI collectionTab;
    public SpriteButton dailyDungeonButton;
    public SpriteButton openUpgradeMenuButton;
    public SpriteButton openSkillTreeButton;
    public AlertIcon skillTreeAlertIcon;
    public GameObject upgradeMenu;
    public SpriteButton openCrabTabButton;
    public SpriteButton openQueenTabButton;
    public AlertIcon queenTabAlertIcon;
    public GameObject uiPlayerCreatureList;
    public GameObject uiAutoCreatureList;
    public SpriteButton artifactsTabButton;
    public GameObject uiArtifactList;
    public BuyButton buyArtifactButton;
    public SpriteButton openPowerUpTabButton;
    public GameObject uiPowerUpList;
    public SpriteButton openShopTabButton;
    public GameObject uiShop;
    public GameObject processingOverlay;
    public OfferButton superBundleOfferButton;
    public OfferButton pearlValuePackOfferButton;
    public VipSubscriptionOfferButton vipSubscriptionOfferButton;
    public AlertIcon vipSubscriptionAlertIcon;
    public SuperBundleOfferPopUp superBundleOfferPopUp;
    public PearlValuePackOfferPopUp pearlValuePackOfferPopUp;
    public VipSubscriptionOfferPopUp vipSubscriptionOfferPopUp;
    public ClaimAchievementGemEffect receiveGemEffect;
    public ClaimMissionGemEffect receiveRewardGravityEffect;
    public CrystalExplosionEffect crystalExplosionEffect;
    public ConchExplosionEffect conchExplosionEffect;
    public ParticleSystem skillPointExplosionEffect;
    public MonsterGoldBoostButton monsterGoldBoostButton;
    public AncientScarabButton ancientScarabButton;
    public MonsterGoldBoostPopUp monsterGoldBoostPopUp;
    public OfflineGoldPopUp offlineGoldPopUp;
    public OfflineProgressPopUp offlineProgressPopUp;
    public GeneralMessagePopUp generalMessagePopUp;
    public AutoCreatureDetailsPopUp autoCreatureDetailsPopUp;
    public SpecialCreatureDetailsPopUp specialCreatureDetailsPopUp;
    public CrabUnlockedMessage crabUnlockedMessage;
    public ButterflyEventButton butterflyEventButton;
    public BonusDisplayText bonusDisplayText;
    /// <summary>The screen's left and right edges, where pop-ups must stay inside.</summary>
    public Transform leftCameraAnchor;
    public Transform rightCameraAnchor;
    public SlidingMessage slidingMessage;
    /// <summary>A second sliding message, in front of the pop-ups.</summary>
    public SlidingMessage slidingMessage2;

    private bool isButterflyEventButtonHidden;

    /// <summary>Off while a tutorial step or an animation must not be left by the device's back button.</summary>
    public bool IsBackButtonEnabled { get; set; } = true;

    protected override void init()
    {
        base.init();

        menuButton.OnClick += ShowMenuPopUp;
        fightBossButton.OnClick += MonsterSystem.Instance.FightBoss;
        openUpgradeMenuButton.OnClick += ToggleMenu;
        openSkillTreeButton.OnClick += () => MonoSingleton<SkillTreeManager>.Instance.ShowTree();
        openCrabTabButton.OnClick += ShowPlayerCreatureUpgradeList;
        openQueenTabButton.OnClick += ShowAutoCreatureUpgradeList;
        artifactsTabButton.OnClick += ShowArtifactUpgradeList;
        openPowerUpTabButton.OnClick += ShowPowerUpUpgradeList;
        openShopTabButton.OnClick += ShowShopList;
        vipSubscriptionOfferButton.OnClick += ShowVipSubscriptionOfferPopUp;
        buyArtifactButton.OnClick += BuyArtifact;
        ancientScarabButton.OnClick += ShowAncientScarabPopUp;
        tournamentSideButton.OnClick += ShowTournamentPopUp;
        tournamentMissionButton.OnClick += ShowTournamentMissionPopUp;
        coopButton.OnClick += ShowCoopMainPopUp;
        collectionTabButton.OnClick += ToggleCollectionTab;
        butterflyEventButton.OnClick += ShowButterflyMilestoneEventPopUp;
        PlayerSystem.Instance.OnDisplayedRelicsUpdated += UpdateBuyArtifactButton;
        ShowPlayerCreatureUpgradeList();
    }

    private void LateUpdate()
    {
        goldText.SetText(PlayerSystem.Instance.DisplayedGold.ToGameDisplayString());
        gemText.SetText(PlayerSystem.Instance.DisplayedGems.ToString("N0"));
        relicsText.SetText(string.Format(Language.Get("ui_textformat_relics"), PlayerSystem.Instance.DisplayedRelics.ToGameDisplayString()));
        progressText.SetText(string.Format(Language.Get("ui_textformat_distance"), (int)PlayerSystem.Instance.Progress));
        Monster monster = MonsterSystem.Instance.ActiveMonster;
        monsterHealthText.SetText(monster == null ? string.Empty : string.Format("{0}/{1}", monster.health.ToGameDisplayString(), monster.maxHealth.ToGameDisplayString()));
        bossTimerText.SetText(monster == null || monster.type != Monster.Type.Boss ? string.Empty : MonsterSystem.Instance.BossTimeLeft.ToString("0.0"));
        fightBossButton.gameObject.SetActiveWithCheck(MonsterSystem.Instance.IsBossFailed);
        butterflyEventButton.gameObject.SetActiveWithCheck(!isButterflyEventButtonHidden && MonoSingleton<EventsManager>.Instance.CheckIsEventActive("CARNIVAL2019_BFLY"));
        ancientScarabButton.gameObject.SetActiveWithCheck(MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY"));
        tournamentMissionButton.gameObject.SetActiveWithCheck(MonoSingleton<MissionManager>.Instance.TournamentMission != null);
    }

    private void ShowMenuPopUp()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.MENU);
    }

    /// <summary>Before the monthly event unlocks, says when it does.</summary>
    private void ShowAncientScarabPopUp()
    {
        EventsManager.Event monthlyEvent = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY");
        if (!monthlyEvent.CheckIsUnlocked((int)PlayerSystem.Instance.Progress, PlayerSystem.Instance.PrestigeCount))
        {
            UnlockAtPopup popUp = (UnlockAtPopup)MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.UNLOCKAT);
            popUp.SetMessageTextId("ui_textformat_unlockbyprogress", "Game", monthlyEvent.eventData.unlockProgressRequirement);
            return;
        }
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.ANCIENT_SCARAB_POPUP);
    }

    /// <summary>The tournament pop-up; while a newer tournament is open for joining, the result of the ended one the
    /// player is still in is offered first, by the claim-old pop-up.</summary>
    private void ShowTournamentPopUp()
    {
        TournamentManager tournament = MonoSingleton<TournamentManager>.Instance;
        bool hasOldResult = tournament.HasTournamentRoomId && tournament.HasTournamentEnded && tournament.IsTournamentAvailableForJoin;
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(hasOldResult ? PopUpManager.PopUpType.TOURNAMENT_CLAIM_OLD : PopUpManager.PopUpType.TOURNAMENT);
    }

    private void ShowTournamentMissionPopUp()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.TOURNAMENT_MISSION);
    }

    private void ShowCoopMainPopUp()
    {
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.COOP_MAIN);
    }

    /// <summary>Opens or closes the custom creature collection; closing it counts what is new in it as seen.</summary>
    private void ToggleCollectionTab()
    {
        if (collectionTab.gameObject.activeSelf)
        {
            collectionTab.HidePopUp();
            collectionTab.gameObject.SetActive(false);
        }
        else
        {
            collectionTab.HasTabOpen = true;
            collectionTab.gameObject.SetActive(true);
            collectionTab.PrepareBeforeShowPopUp();
        }
    }

    private void ShowButterflyMilestoneEventPopUp()
    {
        MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.BUTTERFLY_MILESTONE_EVENT).ShowPopUpWithEffect();
    }

    /// <summary>The butterfly event's button stays hidden for the rest of the session, even while the event runs.</summary>
    public void HideButterflyEventButton(bool immediately)
    {
        isButterflyEventButtonHidden = true;
        butterflyEventButton.gameObject.SetActive(false);
    }

    /// <summary>Opens that many event chests in turn; the handler gets the reward index once the last is open.</summary>
    public void ShowEventInstantChestPopup(int chestCount, System.Action<int> completedCallback, int rewardIndex)
    {
        EventInstantChestPopUp popUp = (EventInstantChestPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.EVENT_INSTANT_CHEST);
        popUp.Setup(chestCount, completedCallback, rewardIndex);
        popUp.ShowPopUp();
    }

    /// <summary>Offers the reward's choices; the handler gets the reward index once one is given.</summary>
    public void ShowDynamicRewardPopup(SelectableRewardItemData rewardItemData, System.Action<int> completedCallback, int rewardIndex)
    {
        DynamicRewardPopUp popUp = (DynamicRewardPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.DYNAMIC_REWARD);
        popUp.Setup(rewardItemData, completedCallback, rewardIndex);
        popUp.ShowPopUp();
    }

    /// <summary>Opens the upgrade menu.</summary>
    public void ShowMenu()
    {
        upgradeMenu.SetActive(true);
    }

    public void HideMenu()
    {
        upgradeMenu.SetActive(false);
    }

    public bool CheckIsMenuOpen()
    {
        return upgradeMenu.activeSelf;
    }

    private void ToggleMenu()
    {
        upgradeMenu.SetActive(!upgradeMenu.activeSelf);
    }

    public void ShowPlayerCreatureUpgradeList()
    {
        ShowList(uiPlayerCreatureList);
    }

    public void ShowAutoCreatureUpgradeList()
    {
        ShowList(uiAutoCreatureList);
    }

    public void ShowArtifactUpgradeList()
    {
        ShowList(uiArtifactList);
    }

    public void ShowPowerUpUpgradeList()
    {
        ShowList(uiPowerUpList);
    }

    public void ShowShopList()
    {
        ShowList(uiShop);
    }

    /// <summary>The upgrade menu's tab shows that list and no other.</summary>
    private void ShowList(GameObject list)
    {
        uiPlayerCreatureList.SetActive(list == uiPlayerCreatureList);
        uiAutoCreatureList.SetActive(list == uiAutoCreatureList);
        uiArtifactList.SetActive(list == uiArtifactList);
        uiPowerUpList.SetActive(list == uiPowerUpList);
        uiShop.SetActive(list == uiShop);
    }

    /// <summary>Covers the screen while the store works on a purchase.</summary>
    public void ShowProcessingOverlay()
    {
        processingOverlay.SetActive(true);
    }

    public void HideProcessingOverlay()
    {
        processingOverlay.SetActive(false);
    }

    /// <summary>An error's message, with its code; a title or text left empty takes the general error's.</summary>
    public void DisplayErrorCodePopUp(string title, string description, int errorCode)
    {
        DisplayGeneralMessagePopUp(string.IsNullOrEmpty(title) ? Language.Get("ui_text_genericerror_title") : title,
            string.Format(Language.Get("ui_textformat_errorcode"), string.IsNullOrEmpty(description) ? Language.Get("ui_text_genericerror_desc") : description, errorCode),
            MonoSingleton<SpriteSettingManager>.Instance.internetRequiredSprite);
    }

    /// <summary>The gem packs that would cover a price of gemsNeeded.</summary>
    public void ShowNotEnoughGemPopUp(int gemsNeeded)
    {
        NotEnoughGemPopUp popUp = (NotEnoughGemPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.NOT_ENOUGH_GEM);
        popUp.UpdateListItems(gemsNeeded);
        popUp.ShowPopUp();
    }

    public void ShowVipSubscriptionOfferPopUp()
    {
        vipSubscriptionOfferPopUp.ShowPopUp();
    }

    public void HideSuperBundleOfferButton(bool immediately)
    {
        superBundleOfferButton.gameObject.SetActive(false);
    }

    public void HidePearlValuePackOfferButton(bool immediately)
    {
        pearlValuePackOfferButton.gameObject.SetActive(false);
    }

    public void ShowVipSubscriptionOfferButton(bool immediately)
    {
        vipSubscriptionOfferButton.gameObject.SetActive(true);
    }

    public void HideVipSubscriptionOfferButton(bool immediately)
    {
        vipSubscriptionOfferButton.gameObject.SetActive(false);
    }

    /// <summary>Shows the Ancient Scarab (jade) side button.</summary>
    public void ShowJadeButton(bool immediately)
    {
        ancientScarabButton.gameObject.SetActive(true);
    }

    /// <summary>The HUD's camera shows the same frame as the game's, so a point of the world is the same point on it.</summary>
    public Vector3 GameWorldToUiPosition(Vector3 position)
    {
        return position;
    }

    /// <summary>Gems that fly from the HUD's middle to the gem counter, which shows them as they land.</summary>
    public void ShowReceiveGemEffect(int gemAmount, int particleCount)
    {
        ShowGemExplosionEffect(gemAmount, particleCount, null, null);
    }

    public void ShowGemExplosionEffect(int gemAmount, int particleCount, Vector3? position, float? z)
    {
        receiveGemEffect.gemAmount = gemAmount;
        receiveGemEffect.gemCount = particleCount;
        PlayExplosionAt(receiveGemEffect, position, z);
    }

    public void ShowCrystalExplosionEffect(List<CrystalData> crystals, Vector3? position, float? z)
    {
        crystalExplosionEffect.crystalDataList = crystals;
        PlayExplosionAt(crystalExplosionEffect, position, z);
    }

    public void ShowConchExplosionEffect(int conchAmount, bool isLegendary, Vector3? position, float? z)
    {
        conchExplosionEffect.conchAmount = conchAmount;
        conchExplosionEffect.isLegendary = isLegendary;
        PlayExplosionAt(conchExplosionEffect, position, z);
    }

    /// <summary>A burst for skill points won; they are already the player's.</summary>
    public void ShowSkillPointExplosionEffect(int skillPoints, Vector3? position, float? z)
    {
        skillPointExplosionEffect.transform.position = position ?? skillPointExplosionEffect.transform.position;
        skillPointExplosionEffect.Play();
    }

    /// <summary>A reward's gems and crystals flying to the HUD, then its skill points and conches; onComplete runs once
    /// they have landed.</summary>
    public void ShowReceiveTournamentRewardEffect(int gemAmount, int gemParticleCount, List<CrystalData> crystals, int skillPoints, int conches, System.Action onComplete = null)
    {
        if (onComplete != null)
        {
            DOVirtual.DelayedCall(rewardEffectDuration, () => onComplete());
        }
        ShowGemExplosionEffect(gemAmount, gemParticleCount, null, null);
        ShowCrystalExplosionEffect(crystals, null, null);
        if (skillPoints > 0)
        {
            ShowSkillPointExplosionEffect(skillPoints, null, null);
        }
        if (conches > 0)
        {
            ShowConchExplosionEffect(conches, false, null, null);
        }
    }

    /// <summary>A reward that bursts from the position and falls away: its gems, crystals, skill points, trophies and
    /// chests, each gem landing on the displayed gems; its event chests burst as legendary conches. onComplete when
    /// the effect ends.</summary>
    public void ShowReceiveRewardGravityEffect(int gemAmount, int gemCount, List<CrystalData> crystals, int skillPoints, int trophies, int chests, System.Action onComplete, Vector3 position = default(Vector3), int eventChests = 0)
    {
        receiveRewardGravityEffect.gemAmount = gemAmount;
        receiveRewardGravityEffect.gemCount = gemCount;
        receiveRewardGravityEffect.crystalDataList = crystals;
        receiveRewardGravityEffect.skillPointAmount = skillPoints;
        receiveRewardGravityEffect.trophyAmount = trophies;
        receiveRewardGravityEffect.chestAmount = chests;
        receiveRewardGravityEffect.transform.position = position;
        receiveRewardGravityEffect.PlayEffect(onComplete, null);
        if (eventChests > 0)
        {
            ShowConchExplosionEffect(eventChests, true, position, null);
        }
    }

    private void PlayExplosionAt(VisualEffect effect, Vector3? position, float? z)
    {
        Vector3 at = position ?? effect.transform.position;
        effect.transform.position = new Vector3(at.x, at.y, z ?? at.z);
        effect.PlayEffect(null, null);
    }

    public void DisplayGeneralMessagePopUp(string title, string description, tk2dSpriteData icon)
    {
        generalMessagePopUp.Show(title, description, icon);
    }

    /// <summary>Slides the message in; with autoHide it slides out by itself after a while, else when hidden.</summary>
    public SlidingMessage ShowSlidingMessage(string message, tk2dSpriteData icon, bool autoHide = false)
    {
        slidingMessage.Show(message, icon, autoHide);
        return slidingMessage;
    }

    public void HideSlidingMessage()
    {
        slidingMessage.Hide();
    }

    public void ShowSlidingMessage2(string message, tk2dSpriteData icon)
    {
        slidingMessage2.Show(message, icon, false);
    }

    public void HideSlidingMessage2()
    {
        slidingMessage2.Hide();
    }

    /// <summary>The next artifact's price in relics; the button works while one is left to buy and the relics cover it.</summary>
    public void UpdateBuyArtifactButton()
    {
        ArtifactManager artifacts = MonoSingleton<ArtifactManager>.Instance;
        int cost = FormulaCalculations.CalculateBuyArtifactCost(artifacts.ArtifactsCount);
        buyArtifactButton.UpdateCostText(cost);
        buyArtifactButton.IsEnabled = artifacts.ArtifactsCount < artifacts.TotalArtifactsCount && PlayerSystem.Instance.DisplayedRelics >= cost;
    }

    private void BuyArtifact()
    {
        int cost = FormulaCalculations.CalculateBuyArtifactCost(MonoSingleton<ArtifactManager>.Instance.ArtifactsCount);
        if (PlayerSystem.Instance.Relics < cost)
        {
            return;
        }
        PlayerSystem.Instance.AddRelics(-cost);
        PlayerSystem.Instance.SyncDisplayedRelics();
        MonoSingleton<ArtifactManager>.Instance.BuyArtifact(cost);
    }

    /// <summary>A premium fairy's bonus, offered for a video; watching runs the handler.</summary>
    public void ShowFairyAdPopUp(Fairy.Bonus bonus, System.Action watchAdHandler)
    {
        ((FairyAdPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.FAIRY_AD)).ShowBonus(bonus, watchAdHandler);
    }

    /// <summary>The fairy's video was watched: its pop-up offers to collect the bonus, which runs the handler.</summary>
    public void ShowFairyCollectPopUp(System.Action collectHandler)
    {
        ((FairyAdPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.FAIRY_AD)).ShowCollect(collectHandler);
    }

    /// <summary>An offer fairy's offer, in the pop-up of that type.</summary>
    public void ShowFairyOfferPopUp(Fairy.Offer offer, PopUpManager.PopUpType popUpType)
    {
        ((FairyOfferPopUp)MonoSingleton<PopUpManager>.Instance.GetPopUp(popUpType)).ShowOffer(offer);
    }

    /// <summary>Tells of a bonus just given; one that lasts shows the time it has left.</summary>
    public void ShowDisplayText(string text, tk2dSpriteData icon, System.Func<float> remainingDurationProvider)
    {
        bonusDisplayText.Show(text, icon, remainingDurationProvider);
    }

    public void ShowAutoCreatureDetailsPopUp(AutoCreatureSlot slot)
    {
        autoCreatureDetailsPopUp.Show(slot);
    }

    public void ShowSpecialCreatureDetailsPopUp(SpecialCreatureSlot slot)
    {
        specialCreatureDetailsPopUp.SetCreatureSlot(slot);
        specialCreatureDetailsPopUp.ShowPopUp();
    }

    public void DisplayDamageNumber(BigNumber damage, Vector3 position, bool isCritical)
    {
        DisplayFloatingText(isCritical ? "CriticalDamageText" : "DamageText", position).SetText(damage.ToGameDisplayString());
    }

    public void DisplayDodgeText(Vector3 position)
    {
        DisplayFloatingText("DodgeText", position);
    }

    public void DisplayBlockText(Vector3 position)
    {
        DisplayFloatingText("BlockText", position);
    }

    /// <summary>A text from the pool of that name, shown at the position; it floats up and goes after a second.</summary>
    private tk2dTextMesh DisplayFloatingText(string poolName, Vector3 position)
    {
        GameObject textObject = MonoSingleton<ObjectPoolManager>.Instance.GetPool(poolName).RequestObject();
        textObject.transform.position = position;
        textObject.SetActive(true);
        DOTween.To(() => textObject.transform.position, value => textObject.transform.position = value, position + Vector3.up * floatingTextRise, floatingTextDuration)
            .OnComplete(() => textObject.SetActive(false))
            .SetTarget(textObject.transform);
        return textObject.GetComponent<tk2dTextMesh>();
    }
}
