/*
 * Runs the game's one-time guided prompts. Each prompt has a saved Has… flag, a check handler that
 * tests its condition, and a coroutine that shows a sliding message, darkens the screen and points
 * a bouncing arrow at the control the player must tap. Load subscribes a check handler for each
 * event-driven prompt not yet done, and PostLoadChecking drops the handlers for flags the save
 * data restored as true. Each subscribed handler also removes itself on the first event after its
 * flag is set. The private isTutorialRunning field acts as a lock so blocking prompts do not
 * overlap, and the coroutines wait on taps through the nested WaitForClick enumerator, optionally
 * with a timeout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Evmevan;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Newtonsoft.Json;
using UnityEngine;

public class TutorialManager : MonoSingleton<TutorialManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Z that BringToFront writes to a control's world position so the control sits in front of
    /// tutorialOverlay. The previous z is returned so the caller can restore it.
    /// </summary>
    public const float INFRONTOVERLAYZ = -110;

    /// <summary>
    /// Z used by BringToFrontOfPopUps, more negative than INFRONTOVERLAYZ, for elements that must
    /// sit above popups and tutorialOverlay2. Callers may add an offset: for example, 20 gives
    /// -445.
    /// </summary>
    public const float INFRONTPOPUPZ = -465;

    // Any child sheets will use this same LOCALIZATION_SHEET_NAME
    private const string LOCALIZATION_SHEET_NAME = "Tutorial";

    /// <summary>
    /// Primary arrow. ShowTutorialArrow reparents it onto the target and HideTutorialArrow detaches
    /// it again, so it marks one control at a time.
    /// </summary>
    public Transform tutorialArrowTransform;
    /// <summary>
    /// Second arrow. It is used where two controls are marked at once (the two evolution choices)
    /// or where a prompt must leave the first arrow free, such as popup buttons marked after the
    /// main sequence ends.
    /// </summary>
    public Transform tutorialArrowTransform2;
    /// <summary>
    /// Darkening layer shown behind controls that BringToFront raises. tutorialOverlay2 plays the
    /// same role inside popups.
    /// </summary>
    public GameObject tutorialOverlay;
    /// <summary>
    /// Also the tap target in StartTutorial_CoopTierStart, which reads the tk2dUIItem on this
    /// object.
    /// </summary>
    public GameObject tutorialOverlay2;

    /// <summary>
    /// Icons passed to ShowSlidingMessage beside each prompt's text. Some prompts reuse another's
    /// icon: the daily dungeon message shows tutorialBossTimerPopUpIcon, and the after-prestige
    /// steps reuse the prestige and relic icons.
    /// </summary>
    public tk2dSpriteData tutorialFirstCrabPopUpIcon;
    public tk2dSpriteData tutorialFirstQueenPopUpIcon;
    public tk2dSpriteData tutorialFirstPowerUpPopUpIcon;
    public tk2dSpriteData tutorialBossTimerPopUpIcon;
    public tk2dSpriteData tutorialRelicPopUpIcon;
    public tk2dSpriteData tutorialFairyPopUpIcon;
    public tk2dSpriteData tutorialPrestigePopUpIcon;
    public tk2dSpriteData tutorialFirstEvolutionPopUpIcon;
    public tk2dSpriteData tutorialFirstTalentPopUpIcon;
    public tk2dSpriteData tutorialGiftMassiveGoldPopUpIcon;
    public tk2dSpriteData tutorialFirstSkillPointPopUpIcon;
    public tk2dSpriteData tutorialFirstCrystalPopUpIcon;
    public tk2dSpriteData tutorialTournamentPopUpIcon;
    public tk2dSpriteData tutorialCoopPopUpIcon;
    public tk2dSpriteData tutorialCoopTierUp;

    /// <summary>
    /// Jade icons for StartTutorial_FirstMonthlyEvent: 1 for the scarab button step, 2 for both
    /// bingo steps, and 3 for the new-item step.
    /// </summary>
    [Space(1)]
    [Header("Jade")]
    public tk2dSpriteData tutorialJadePopUpIcon1;
    public tk2dSpriteData tutorialJadePopUpIcon2;
    public tk2dSpriteData tutorialJadePopUpIcon3;

    [Space(1)]
    public WaitForTapEffect waitForTapEffect;

    /// <summary>
    /// Controls the arrow is pinned to. Each one is raised in front of the overlay and its
    /// tk2dUIItem component is awaited, so each needs that component. openUpgradeMenuButton also
    /// needs a tk2dUILayout, whose width sets the arrow offset.
    /// </summary>
    public Transform openSettingsMenuButton;
    public Transform openUpgradeMenuButton;
    public Transform openSkillTreeButton;
    /// <summary>
    /// Its ParentUIItem.registerPressFromChildren is turned off while the first-crab prompt waits
    /// on it, so this item must have a parent item.
    /// </summary>
    public tk2dUIItem upgradeFirstCrabButtonUiItem;
    public Transform openQueenTabButton;
    public Transform openPowerUpTabButton;
    public tk2dUIItem prestigeButton;
    public Transform openShopTabButton;
    public Transform artifactsTabButton;
    public Transform tournamentSideButton;

    /// <summary>
    /// Lock shared by the check handlers and the coroutines. Most checks start nothing while it is
    /// set, and the blocking prompts set it on entry and clear it at the end. Several prompts clear
    /// it before a final timed arrow, so the next prompt may begin while that arrow is still shown.
    /// </summary>
    private bool isTutorialRunning;
    /// <summary>
    /// Set by Trigger and reset by WaitForTrigger. Only StartTutorial_FirstCrystal waits on it.
    /// </summary>
    private bool isTriggered;

    public bool IsTutorialRunning
    {
        get { return isTutorialRunning; }
    }

    /// <summary>
    /// Each Has… property records that a prompt has finished or was marked done. A true value makes
    /// the matching handler unsubscribe itself on its next call, and GetSaveGameData persists the
    /// value.
    /// </summary>
    public bool HasStartedGame { get; private set; }

    public bool HasUpgradedFirstCrab { get; private set; }

    public bool HasUpgradedTenCrab { get; private set; }

    public bool HasUnlockedFirstQueen { get; private set; }

    public bool HasUnlockedFirstPowerUp { get; private set; }

    public bool HasFirstBossTimerExpired { get; private set; }

    public bool HasFirstRelic { get; private set; }

    public bool HasFirstFairy { get; private set; }

    public bool HasFirstPrestige { get; private set; }

    public bool HasFirstPrestigeCompleted { get; private set; }

    public bool HasFirstEvolution { get; private set; }

    public bool HasFirstTalent { get; private set; }

    public bool HasGiftedMassiveGold { get; private set; }

    public bool HasFirstCrystal { get; private set; }

    public bool HasEnteredSkillTree { get; private set; }

    public bool HasFirstTournamentAvailable { get; private set; }

    public bool HasFirstTournamentJoined { get; private set; }

    /// <summary>
    /// Set without a prompt by RemoveVipSubscriptionTutorial and cleared by
    /// ResetVipSubscriptionTutorial. Load attaches no event handler for it.
    /// </summary>
    public bool HasRemindVipSubscription { get; private set; }

    /// <summary>
    /// No handler here subscribes for this flag. It is tested only when CheckGeneLabUnlocked is
    /// called.
    /// </summary>
    public bool HasGeneLabUnlocked { get; private set; }

    public bool HasCoopUnlocked { get; private set; }

    public bool HasDailyDungeonUnlocked { get; private set; }

    public bool HasFirstDailyDungeon { get; private set; }

    /// <summary>
    /// Set partway through StartTutorial_FirstMonthlyEvent, once the bingo screen is ready, not at
    /// its end.
    /// </summary>
    public bool HasFirstMonthlyEventAvailable { get; private set; }

    /// <summary>
    /// base.init is called first; then both arrows and both overlays are hidden before any prompt
    /// runs.
    /// </summary>
    protected override void init()
    {
        base.init();

        tutorialArrowTransform.gameObject.SetActive(false);
        tutorialArrowTransform2.gameObject.SetActive(false);
        tutorialOverlay.SetActive(false);
        tutorialOverlay2.SetActive(false);
    }

    /// <summary>
    /// Registers this object for saving and subscribes the check handler of each event-driven
    /// prompt whose flag is still false. When save data is applied afterwards, PostLoadChecking
    /// removes the handlers for flags that came back true.
    /// </summary>
    public void Load()
    {
        // The localization sheet name doubles as the save key here.
        SaveGameSystem.Instance.RegisterSaveGameData(LOCALIZATION_SHEET_NAME, this);

        if (!HasStartedGame)
        {
            MonoSingleton<GameManager>.Instance.OnIntroComplete += CheckHasStartedGame;
        }

        if (!HasUpgradedFirstCrab)
        {
            PlayerSystem.Instance.OnDisplayedGoldUpdated += CheckUpgradedFirstCrabCondition;
        }

        if (!HasUpgradedTenCrab)
        {
            PlayerSystem.Instance.OnProgressUpdated += CheckUpgradedTenCrabCondition;
        }

        if (!HasUnlockedFirstQueen)
        {
            PlayerSystem.Instance.OnDisplayedGoldUpdated += CheckUnlockedFirstQueenCondition;
        }

        if (!HasUnlockedFirstPowerUp)
        {
            // Either a level-up or a gold change can complete the power-up condition, so both
            // events drive the same handler.
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded += CheckUnlockedFirstPowerUpCondition;
            PlayerSystem.Instance.OnDisplayedGoldUpdated += CheckUnlockedFirstPowerUpCondition;
        }

        if (!HasFirstBossTimerExpired)
        {
            MonsterSystem.Instance.OnBossTimerExpired += CheckFirstBossTimeExpired;
        }

        if (!HasFirstRelic)
        {
            PlayerSystem.Instance.OnDisplayedRelicsUpdated += CheckFirstRelic;
        }

        if (!HasFirstPrestige)
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded += CheckFirstPrestige;
        }

        if (!HasFirstEvolution)
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded += CheckFirstEvolutionCondition;
        }

        if (!HasFirstTalent)
        {
            // Each power up raises its own OnUpgraded, so the talent check is attached to every
            // entry of powerUps. The array must already be filled when Load runs.
            for (int i = 0; i < MonoSingleton<PowerUpManager>.Instance.powerUps.Length; i++)
            {
                MonoSingleton<PowerUpManager>.Instance.powerUps[i].OnUpgraded += CheckFirstTalentCondition;
            }
        }

        if (!HasGiftedMassiveGold)
        {
            MonoSingleton<GameManager>.Instance.OnLeaveBoss += CheckGiftedMassiveGoldCondition;
        }

        if (!HasFirstCrystal)
        {
            MonoSingleton<CrystalManager>.Instance.OnCrystalAcquired += CheckFirstCrystal;
        }

        if (!HasEnteredSkillTree)
        {
            MonoSingleton<SkillTreeManager>.Instance.OnShown += CheckEnteredSkillTree;
        }

        if (!HasFirstTournamentAvailable)
        {
            MonoSingleton<TournamentManager>.Instance.OnTournamentTimeUpdated += CheckFirstTournamentAvailable;
        }

        if (!HasFirstTournamentJoined)
        {
            MonoSingleton<TournamentManager>.Instance.OnJoinTournament += CheckFirstTournamentJoined;
        }

        if (!HasCoopUnlocked)
        {
            PlayerSystem.Instance.OnProgressUpdated += CheckCoopModeUnlocked;
        }

        if (!HasDailyDungeonUnlocked)
        {
            PlayerSystem.Instance.OnProgressUpdated += CheckDailyDungeonUnlocked;
        }

        if (!HasFirstDailyDungeon)
        {
            MonoSingleton<DailyDungeonManager>.Instance.OnComplete += CheckFirstDailyDungeon;
        }

        if (!HasFirstMonthlyEventAvailable)
        {
            PlayerSystem.Instance.OnProgressUpdated += CheckFirstMonthlyEvent;
            // Tapping the scarab button also re-runs the check, so the jade prompt can start from
            // that tap as well as from progress.
            MonoSingleton<UIManager>.Instance.ancientScarabButton.OnClick += CheckFirstMonthlyEvent;
        }
    }

    /// <summary>
    /// Runs the checks whose conditions may already hold when play begins; otherwise they would
    /// wait for the next gold or progress event. It also sets the skill tree alert: shown when the
    /// player has prestiged at least once but has not opened the skill tree yet, hidden otherwise.
    /// </summary>
    public void StartGameCheck()
    {
        if (!HasUpgradedFirstCrab)
        {
            CheckUpgradedFirstCrabCondition();
        }

        if (!HasUnlockedFirstQueen)
        {
            CheckUnlockedFirstQueenCondition();
        }

        if (!HasEnteredSkillTree && PlayerSystem.Instance.PrestigeCount > 0)
        {
            MonoSingleton<UIManager>.Instance.skillTreeAlertIcon.SetActive(true);
        }
        else
        {
            MonoSingleton<UIManager>.Instance.skillTreeAlertIcon.SetActive(false);
        }

        if (!HasCoopUnlocked)
        {
            CheckCoopModeUnlocked();
        }

        if (!HasFirstMonthlyEventAvailable)
        {
            CheckFirstMonthlyEvent();
        }
    }

    /// <summary>
    /// Marks every saved prompt as done without showing any. Handlers still subscribed see their
    /// flag set on their next event and unsubscribe themselves.
    /// </summary>
    public void SkipTutorial()
    {
        HasStartedGame = true;
        HasUpgradedFirstCrab = true;
        HasUpgradedTenCrab = true;
        HasUnlockedFirstQueen = true;
        HasUnlockedFirstPowerUp = true;
        HasFirstBossTimerExpired = true;
        HasFirstRelic = true;
        HasFirstFairy = true;
        HasFirstPrestige = true;
        HasFirstEvolution = true;
        HasFirstTalent = true;
        HasGiftedMassiveGold = true;
        if (!HasGiftedMassiveGold)
        {
            MonoSingleton<GameManager>.Instance.OnLeaveBoss += CheckGiftedMassiveGoldCondition;
        }
        HasFirstCrystal = true;
        HasEnteredSkillTree = true;
        HasFirstTournamentAvailable = true;
        HasFirstTournamentJoined = true;
        HasRemindVipSubscription = true;
        HasGeneLabUnlocked = true;
        HasCoopUnlocked = true;
        HasDailyDungeonUnlocked = true;
        HasFirstDailyDungeon = true;
        HasFirstMonthlyEventAvailable = true;
    }

    /// <summary>
    /// Mirror of Load that unsubscribes the handlers whose flags are already true; LoadSaveGameData
    /// runs it last. Removing a delegate that is not subscribed leaves a C# event unchanged, so
    /// flags that were true from the start cause no harm here.
    /// </summary>
    private void PostLoadChecking()
    {
        if (HasStartedGame)
        {
            MonoSingleton<GameManager>.Instance.OnIntroComplete -= CheckHasStartedGame;
        }

        if (HasUpgradedFirstCrab)
        {
            PlayerSystem.Instance.OnDisplayedGoldUpdated -= CheckUpgradedFirstCrabCondition;
        }

        if (HasUpgradedTenCrab)
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckUpgradedTenCrabCondition;
        }

        if (HasUnlockedFirstQueen)
        {
            PlayerSystem.Instance.OnDisplayedGoldUpdated -= CheckUnlockedFirstQueenCondition;
        }

        if (HasUnlockedFirstPowerUp)
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckUnlockedFirstPowerUpCondition;
            PlayerSystem.Instance.OnDisplayedGoldUpdated -= CheckUnlockedFirstPowerUpCondition;
        }

        if (HasFirstBossTimerExpired)
        {
            MonsterSystem.Instance.OnBossTimerExpired -= CheckFirstBossTimeExpired;
        }

        if (HasFirstRelic)
        {
            PlayerSystem.Instance.OnDisplayedRelicsUpdated -= CheckFirstRelic;
        }

        if (HasFirstPrestige)
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckFirstPrestige;
        }

        if (HasFirstEvolution)
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckFirstEvolutionCondition;
        }

        if (HasFirstTalent)
        {
            for (int i = 0; i < MonoSingleton<PowerUpManager>.Instance.powerUps.Length; i++)
            {
                MonoSingleton<PowerUpManager>.Instance.powerUps[i].OnUpgraded -= CheckFirstTalentCondition;
            }
        }

        if (HasGiftedMassiveGold)
        {
            MonoSingleton<GameManager>.Instance.OnLeaveBoss -= CheckGiftedMassiveGoldCondition;
        }

        if (HasFirstCrystal)
        {
            MonoSingleton<CrystalManager>.Instance.OnCrystalAcquired -= CheckFirstCrystal;
        }

        if (HasEnteredSkillTree)
        {
            MonoSingleton<SkillTreeManager>.Instance.OnShown -= CheckEnteredSkillTree;
        }

        if (HasFirstTournamentAvailable)
        {
            MonoSingleton<TournamentManager>.Instance.OnTournamentTimeUpdated -= CheckFirstTournamentAvailable;
        }

        if (HasFirstTournamentJoined)
        {
            MonoSingleton<TournamentManager>.Instance.OnJoinTournament -= CheckFirstTournamentJoined;
        }

        if (HasCoopUnlocked)
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckCoopModeUnlocked;
        }

        if (HasDailyDungeonUnlocked)
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckDailyDungeonUnlocked;
        }

        if (HasFirstDailyDungeon)
        {
            MonoSingleton<DailyDungeonManager>.Instance.OnComplete -= CheckFirstDailyDungeon;
        }

        if (HasFirstMonthlyEventAvailable)
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckFirstMonthlyEvent;
            MonoSingleton<UIManager>.Instance.ancientScarabButton.OnClick -= CheckFirstMonthlyEvent;
        }
    }

    /// <summary>
    /// Parent - arrow has the same parent as in scene hierarchy. Parent.position + targetPosition = position where arrow points
    /// </summary>
    private void ShowTutorialArrow(Transform parent, Vector3 targetPosition, float angle, float endDistance, bool flip = false)
    {
        // Drives tutorialArrowTransform. ShowTutorialArrow2 does the same for the second arrow.
        ShowTutorialArrow(tutorialArrowTransform, parent, targetPosition, angle, endDistance, flip);
    }

    private void ShowTutorialArrow2(Transform parent, Vector3 targetPosition, float angle, float endDistance, bool flip = false)
    {
        ShowTutorialArrow(tutorialArrowTransform2, parent, targetPosition, angle, endDistance, flip);
    }

    /// <summary>
    /// Pins arrowTransform under parent at the local targetPosition, rotated by angle about the
    /// back axis and mirrored on x when flip is set, then starts an endless 0.2 s yoyo. The end
    /// point lies endDistance along the arrow's own down axis, and the start lies 20 units further
    /// along that axis. With a unit-scale parent, angle 0 and endDistance 0, the arrow starts 20
    /// units below the target and bobs up to it. Angle 180 turns the down axis upward, so the arrow
    /// bobs from above.
    /// </summary>
    private void ShowTutorialArrow(Transform arrowTransform, Transform parent, Vector3 targetPosition, float angle, float endDistance, bool flip = false)
    {
        arrowTransform.SetParent(parent); // make it parent
        arrowTransform.localPosition = targetPosition; // match position
        arrowTransform.rotation = Quaternion.AngleAxis(angle, Vector3.back); // match rotation
        arrowTransform.localScale = new Vector3(flip ? -1f : 1f, 1, 1); // flip

        // Bounce animation
        arrowTransform.position = arrowTransform.TransformPoint(Vector3.down * endDistance);

        Vector3 endPosition = arrowTransform.position;

        arrowTransform.position = arrowTransform.TransformPoint(Vector3.down * 20f);

        // Kills any bounce left from an earlier use of the same arrow, so tweens do not stack when
        // the arrow is moved to a new target.
        arrowTransform.DOKill();

        // The tween moves by the end-minus-start difference relative to the current local
        // position. With InOutQuad easing and -1 loops in Yoyo mode, it runs until
        // HideTutorialArrow kills it.
        arrowTransform.DOLocalMove(endPosition - arrowTransform.position, 0.2f).SetRelative().SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo).SetId(arrowTransform);

        // Show

        arrowTransform.gameObject.SetActive(true);
    }

    private void HideTutorialArrow()
    {
        HideTutorialArrow(tutorialArrowTransform);
    }

    private void HideTutorialArrow2()
    {
        HideTutorialArrow(tutorialArrowTransform2);
    }

    /// <summary>
    /// Detaches the arrow while keeping its world position, stops the bounce and hides it.
    /// StartTutorial_FirstPrestige compares the arrow's parent with the prestige button, so
    /// detaching here also tells it the arrow has left that button.
    /// </summary>
    private void HideTutorialArrow(Transform arrowTransform)
    {
        // Detach
        arrowTransform.SetParent(null, true);

        // DOKill
        arrowTransform.DOKill();

        // Hide
        arrowTransform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handler for the intro-complete event. It starts the welcome prompt unless another prompt is
    /// running, and once HasStartedGame is true its next call only unsubscribes. It takes no lock
    /// itself; the coroutine sets isTutorialRunning on its first line, which runs before
    /// StartCoroutine returns.
    /// </summary>
    private void CheckHasStartedGame()
    {
        if (!HasStartedGame)
        {
            if (!isTutorialRunning)
            {
                StartCoroutine(StartTutorial_StartedGame());
            }
        }
        else
        {
            MonoSingleton<GameManager>.Instance.OnIntroComplete -= CheckHasStartedGame;
        }
    }

    /// <summary>
    /// Starts the first-crab prompt when crab slot 0 can afford one level. Both DisplayedGold and
    /// Gold must reach the cost, so the prompt waits for whichever is lower. For example, with cost
    /// 10, Gold 12 and DisplayedGold 8, it waits for a later displayed-gold update. The lock is
    /// taken here as well as inside the coroutine.
    /// </summary>
    private void CheckUpgradedFirstCrabCondition()
    {
        if (!HasUpgradedFirstCrab)
        {
            if (!isTutorialRunning)
            {
                BigNumber firstCrabCostFor1Level = FormulaCalculations.CalculatePlayerCreatureUpgradeCost(PlayerCreatureSystem.Instance.CreatureSlots[0], 1);
                if (PlayerSystem.Instance.DisplayedGold >= firstCrabCostFor1Level && PlayerSystem.Instance.Gold >= firstCrabCostFor1Level)
                {
                    isTutorialRunning = true;
                    StartCoroutine(StartTutorial_UpgradedFirstCrab());
                }
            }
        }
        else
        {
            PlayerSystem.Instance.OnDisplayedGoldUpdated -= CheckUpgradedFirstCrabCondition;
        }
    }

    /// <summary>
    /// Shows the level-ten reminder once Progress reaches 50 while crab slot 0 is still below level
    /// 10. For example, progress 50 with level 9 fires, but level 10 does not. There is no lock
    /// check; the coroutine sets HasUpgradedTenCrab before returning, so later progress events only
    /// unsubscribe.
    /// </summary>
    private void CheckUpgradedTenCrabCondition()
    {
        if (!HasUpgradedTenCrab)
        {
            if (PlayerSystem.Instance.Progress >= 50 && PlayerCreatureSystem.Instance.CreatureSlots[0].Level < 10)
            {
                StartCoroutine(StartTutorial_UpgradedTenCrab());
            }
        }
        else
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckUpgradedTenCrabCondition;
        }
    }

    /// <summary>
    /// Same pattern as the first-crab check. The price comes from CalculateAutoCreatureUpgradeCost
    /// for auto creature slot 0 with 0 as the level argument. The first-crab prompt also calls this
    /// check directly when it ends, because the lock made the check skip while that prompt ran.
    /// </summary>
    private void CheckUnlockedFirstQueenCondition()
    {
        if (!HasUnlockedFirstQueen)
        {
            if (!isTutorialRunning)
            {
                BigNumber autoCreaturePurchasePrice = FormulaCalculations.CalculateAutoCreatureUpgradeCost(AutoCreatureSystem.Instance.CreatureSlots[0], 0);
                if (PlayerSystem.Instance.DisplayedGold >= autoCreaturePurchasePrice && PlayerSystem.Instance.Gold >= autoCreaturePurchasePrice)
                {
                    isTutorialRunning = true;
                    StartCoroutine(StartTutorial_UnlockedFirstQueen());
                }
            }
        }
        else
        {
            PlayerSystem.Instance.OnDisplayedGoldUpdated -= CheckUnlockedFirstQueenCondition;
        }
    }

    /// <summary>
    /// Needs crab slot 0 at or above the unlock level of powerUps[0], plus gold for one level of
    /// that power up. For example, with unlock level 10 and crab level 9, it waits whatever the
    /// gold; this is why a level-up event also runs this check.
    /// </summary>
    private void CheckUnlockedFirstPowerUpCondition()
    {
        if (!HasUnlockedFirstPowerUp)
        {
            if (!isTutorialRunning)
            {
                if (PlayerCreatureSystem.Instance.CreatureSlots[0].Level >= MonoSingleton<PowerUpManager>.Instance.powerUps[0].powerUpData.unlockLevelRequirement)
                {
                    BigNumber powerUpSkillCostFor1Level = FormulaCalculations.CalculatePowerUpUpgradeCost(MonoSingleton<PowerUpManager>.Instance.powerUps[0], 1);
                    if (PlayerSystem.Instance.DisplayedGold >= powerUpSkillCostFor1Level && PlayerSystem.Instance.Gold >= powerUpSkillCostFor1Level)
                    {
                        isTutorialRunning = true;
                        StartCoroutine(StartTutorial_UnlockedFirstPowerUp());
                    }
                }
            }
        }
        else
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckUnlockedFirstPowerUpCondition;
            PlayerSystem.Instance.OnDisplayedGoldUpdated -= CheckUnlockedFirstPowerUpCondition;
        }
    }

    /// <summary>
    /// Fires on the first expired boss timer and ignores the Monster argument. With no lock check,
    /// it can overlap a running prompt. The coroutine sets the flag before its first wait, so later
    /// expiries only unsubscribe.
    /// </summary>
    private void CheckFirstBossTimeExpired(Monster monster)
    {
        if (!HasFirstBossTimerExpired)
        {
            StartCoroutine(StartTutorial_FirstBossTimerExpired());
        }
        else
        {
            MonsterSystem.Instance.OnBossTimerExpired -= CheckFirstBossTimeExpired;
        }
    }

    /// <summary>
    /// Requires both DisplayedRelics and Relics above zero, so the prompt also waits for the
    /// displayed count to show a relic.
    /// </summary>
    private void CheckFirstRelic()
    {
        if (!HasFirstRelic)
        {
            if (PlayerSystem.Instance.DisplayedRelics > 0 && PlayerSystem.Instance.Relics > 0)
            {
                StartCoroutine(StartTutorial_FirstRelic());
            }
        }
        else
        {
            PlayerSystem.Instance.OnDisplayedRelicsUpdated -= CheckFirstRelic;
        }
    }

    /// <summary>
    /// Compares GetCrabUpgradeLevel with prestigeLevelRequirement on each level-up and ignores the
    /// lock. The coroutine sets HasFirstPrestige before its wait, so the prompt fires once.
    /// </summary>
    private void CheckFirstPrestige()
    {
        if (!HasFirstPrestige)
        {
            if (PlayerCreatureSystem.Instance.GetCrabUpgradeLevel() >= FormulaSettings.Instance.gameVars.prestigeLevelRequirement)
            {
                StartCoroutine(StartTutorial_FirstPrestige());
            }
        }
        else
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckFirstPrestige;
        }
    }

    /// <summary>
    /// If crab slot 0 already has an evolution chosen, the flag is set and the handler removed
    /// without showing anything. Otherwise the prompt starts once the crab level reaches the first
    /// evolution tier's requirement. The slot is cast to PlayerCreatureSlot, so it must be one.
    /// </summary>
    private void CheckFirstEvolutionCondition()
    {
        if (!HasFirstEvolution)
        {
            if (!isTutorialRunning)
            {
                PlayerCreatureSlot crabSlot = (PlayerCreatureSlot) PlayerCreatureSystem.Instance.CreatureSlots[0];
                if (crabSlot.EvolutionSelections.Count > 0)
                {
                    HasFirstEvolution = true;
                    PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckFirstEvolutionCondition;
                }
                else if (PlayerCreatureSystem.Instance.GetCrabUpgradeLevel() >= crabSlot.BaseSetting.evolutions.tiers[0].levelRequirement)
                {
                    isTutorialRunning = true;
                    StartCoroutine(StartTutorial_FirstEvolution());
                }
            }
        }
        else
        {
            PlayerCreatureSystem.Instance.OnCreatureLevelUpgraded -= CheckFirstEvolutionCondition;
        }
    }

    /// <summary>
    /// Starts the talent prompt as soon as any power up meets its talent requirement; the loop
    /// stops at the first match. The coroutine sets the flag at once, and the later call detaches
    /// from every power up.
    /// </summary>
    private void CheckFirstTalentCondition()
    {
        if (!HasFirstTalent)
        {
            bool anyTalentReqMet = false;
            for (int i = 0; i < MonoSingleton<PowerUpManager>.Instance.powerUps.Length; i++)
            {
                if (MonoSingleton<PowerUpManager>.Instance.powerUps[i].IsTalentRequirementMet)
                {
                    anyTalentReqMet = true;
                    break;
                }
            }
            if (anyTalentReqMet)
            {
                StartCoroutine(StartTutorial_FirstTalent());
            }
        }
        else
        {
            for (int i = 0; i < MonoSingleton<PowerUpManager>.Instance.powerUps.Length; i++)
            {
                MonoSingleton<PowerUpManager>.Instance.powerUps[i].OnUpgraded -= CheckFirstTalentCondition;
            }
        }
    }

    /// <summary>
    /// Runs on leaving a boss. It starts the golden ray prompt once Progress reaches
    /// massiveGoldPowerUpProgressRequirement; for example, a requirement of 100 fires at exactly
    /// 100, because the comparison is &gt;=.
    /// </summary>
    private void CheckGiftedMassiveGoldCondition()
    {
        if (!HasGiftedMassiveGold)
        {
            if (!isTutorialRunning)
            {
                if (PlayerSystem.Instance.Progress >= FormulaSettings.Instance.gameVars.massiveGoldPowerUpProgressRequirement)
                {
                    isTutorialRunning = true;

                    StartCoroutine(StartTutorial_GiftedMassiveGold());
                }
            }
        }
        else
        {
            MonoSingleton<GameManager>.Instance.OnLeaveBoss -= CheckGiftedMassiveGoldCondition;
        }
    }

    private void CheckUnlockedDiggingCondition(AutoCreatureSlot creatureSlot)
    {
    }

    private void CheckFirstDiggingCompleteCondition(AutoCreatureSlot creatureSlot)
    {
    }

    /// <summary>
    /// Ignores the crystal argument; TotalCrystalCount decides. The lock is taken only here,
    /// because StartTutorial_FirstCrystal does not set it, and it stays held while that coroutine
    /// waits for Trigger.
    /// </summary>
    private void CheckFirstCrystal(CrystalData crystalData)
    {
        if (!HasFirstCrystal)
        {
            if (!isTutorialRunning)
            {
                if (MonoSingleton<CrystalManager>.Instance.TotalCrystalCount > 0)
                {
                    isTutorialRunning = true;
                    StartCoroutine(StartTutorial_FirstCrystal());
                }
            }
        }
        else
        {
            MonoSingleton<CrystalManager>.Instance.OnCrystalAcquired -= CheckFirstCrystal;
        }
    }

    /// <summary>
    /// Runs when the skill tree is shown and starts the skill tree prompt only for a player who has
    /// prestiged at least once. The coroutine sets HasEnteredSkillTree before its first wait.
    /// </summary>
    private void CheckEnteredSkillTree()
    {
        if (!HasEnteredSkillTree)
        {
            if (!isTutorialRunning)
            {
                if (PlayerSystem.Instance.PrestigeCount > 0)
                {
                    StartCoroutine(StartTutorial_EnteredSkillTree());
                }
            }
        }
        else
        {
            MonoSingleton<SkillTreeManager>.Instance.OnShown -= CheckEnteredSkillTree;
        }
    }

    /// <summary>
    /// Runs on each tournament time update. It needs a prestige, a tournament open for joining, and
    /// the player's status set to Away. The after-first-prestige prompt also calls it once that
    /// prompt has released the lock.
    /// </summary>
    private void CheckFirstTournamentAvailable()
    {
        if (!HasFirstTournamentAvailable)
        {
            if (!isTutorialRunning)
            {
                if (PlayerSystem.Instance.PrestigeCount > 0)
                {
                    if (MonoSingleton<TournamentManager>.Instance.IsTournamentAvailableForJoin && MonoSingleton<TournamentManager>.Instance.CurrentPlayerStatus == TournamentManager.PlayerStatus.Away)
                    {
                        StartCoroutine(StartTutorial_FirstTournamentAvailable());
                    }
                }
            }
        }
        else
        {
            MonoSingleton<TournamentManager>.Instance.OnTournamentTimeUpdated -= CheckFirstTournamentAvailable;
        }
    }

    /// <summary>
    /// Starts the joined message on the first join event. With no lock check, the message may
    /// appear while another prompt runs.
    /// </summary>
    private void CheckFirstTournamentJoined()
    {
        if (!HasFirstTournamentJoined)
        {
            StartCoroutine(StartTutorial_FirstTournamentJoined());
        }
        else
        {
            MonoSingleton<TournamentManager>.Instance.OnJoinTournament -= CheckFirstTournamentJoined;
        }
    }

    /// <summary>
    /// Public entry with no event behind it. Once AccumulatedSkillPointsCollected reaches 50, it
    /// opens the skill tree and starts the gene lab prompt; StartTutorial_EnteredSkillTree adds 3
    /// to this statistic. There is no lock check here.
    /// </summary>
    public void CheckGeneLabUnlocked()
    {
        if (!HasGeneLabUnlocked)
        {
            if (MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedSkillPointsCollected) >= 50)
            {
                MonoSingleton<SkillTreeManager>.Instance.ShowTree();
                StartCoroutine(StartTutorial_GeneLabUnlocked());
            }
        }
    }

    /// <summary>
    /// Uses a strict comparison: with coopUnlockProgressRequirement 100, progress 100 does not
    /// unlock but 101 does. Any prestige unlocks regardless of progress.
    /// </summary>
    public void CheckCoopModeUnlocked()
    {
        if (!HasCoopUnlocked)
        {
            if (!isTutorialRunning)
            {
                if (PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.coopUnlockProgressRequirement || PlayerSystem.Instance.PrestigeCount > 0)
                {
                    isTutorialRunning = true;
                    StartCoroutine(StartTutorial_CoopMode());
                }
            }
        }
        else
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckCoopModeUnlocked;
        }
    }

    /// <summary>
    /// Same rule as the coop check, compared against dailyDungeonProgressRequirement. It skips the
    /// lock, so the short pointer prompt can show alongside another prompt.
    /// </summary>
    public void CheckDailyDungeonUnlocked()
    {
        if (!HasDailyDungeonUnlocked)
        {
            if (PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.dailyDungeonProgressRequirement || PlayerSystem.Instance.PrestigeCount > 0)
            {
                StartCoroutine(StartTutorial_DailyDungeonUnlocked());
            }
        }
        else
        {
            PlayerSystem.Instance.OnProgressUpdated -= CheckDailyDungeonUnlocked;
        }
    }

    public void CheckFirstDailyDungeon()
    {
        if (!HasFirstDailyDungeon)
        {
            StartCoroutine(StartTutorial_FirstDailyDungeon());
        }
        else
        {
            MonoSingleton<DailyDungeonManager>.Instance.OnComplete -= CheckFirstDailyDungeon;
        }
    }

    /// <summary>
    /// Four conditions must all hold: a prestige, progress past
    /// monthlyEventUnlockProgressRequirement, and both the "MONTHLY" and "MONTHLY_GENE" events
    /// active. After the flag is set, the next call also detaches from the scarab button, not only
    /// from progress.
    /// </summary>
    public void CheckFirstMonthlyEvent()
    {
        if (!HasFirstMonthlyEventAvailable)
        {
            if (!isTutorialRunning)
            {
                if (PlayerSystem.Instance.PrestigeCount > 0 &&
                    PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.monthlyEventUnlockProgressRequirement &&
                    MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY", true) &&
                    MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY_GENE", true))
                {
                    isTutorialRunning = true;
                    StartCoroutine(StartTutorial_FirstMonthlyEvent());
                }
            }
        }
        else
        {
            // one of the first things after finishing the jade tutorial, autospawn
            MonoSingleton<EventBugManager>.Instance.IsAutoSpawnEnabled = true;
            PlayerSystem.Instance.OnProgressUpdated -= CheckFirstMonthlyEvent;
            MonoSingleton<UIManager>.Instance.ancientScarabButton.OnClick -= CheckFirstMonthlyEvent;
        }
    }

    /// <summary>
    /// Starts the coop tier message with no flag or lock check. The callback runs after the player
    /// taps the overlay.
    /// </summary>
    public void CheckCoopTierStart(Action callback)
    {
        StartCoroutine(StartTutorial_CoopTierStart(callback));
    }

    #region Tutorial Game Event Coroutines

    /// <summary>
    /// Blocks the back button and shows the welcome popup, then waits with no timeout for its close
    /// button. After that it plays the tap effect and marks the game as started.
    /// </summary>
    private IEnumerator StartTutorial_StartedGame()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Show Welcome Message Pop Up Window
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.WELCOME_MESSAGE, false, false);
        // Wait for exit pop up button click
        PopUp welcomePopUp = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.WELCOME_MESSAGE);

        // Starting the WaitForClick as a coroutine makes this coroutine resume only after that
        // click.
        yield return StartCoroutine(new WaitForClick(welcomePopUp.closeButton));

        waitForTapEffect.PlayEffect();

        isTutorialRunning = false;
        HasStartedGame = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    /// <summary>
    /// Guides the player to the upgrade menu, skipping that step when a menu is already open, and
    /// then to crab slot 0's upgrade button. Each raised control gets its old z back after its
    /// click. At the end it checks the queen condition again.
    /// </summary>
    private IEnumerator StartTutorial_UpgradedFirstCrab()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firstcrab", LOCALIZATION_SHEET_NAME), tutorialFirstCrabPopUpIcon);

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show player creature list
        MonoSingleton<UIManager>.Instance.ShowPlayerCreatureUpgradeList();
        // Scrolls the crab list to its start so the first crab's button is in view.
        MonoSingleton<UIManager>.Instance.uiPlayerCreatureList.GetComponent<PlayerCreatureUpgradeList>().scrollableArea.Value = 0;

        // Crab tab button
        if (!MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            float previousZ = BringToFront(openUpgradeMenuButton);
            // Anchors the arrow near the right edge of the button: the layout width minus 100
            // across, 50 down and 1 toward the front. Angle 180 reverses the bounce direction.
            Vector3 offset = new Vector3(openUpgradeMenuButton.GetComponent<tk2dUILayout>().GetBoundsWidth() - 100, -50, -1);
            ShowTutorialArrow(openUpgradeMenuButton, offset, 180, 0);

            yield return StartCoroutine(new WaitForClick(openUpgradeMenuButton.GetComponent<tk2dUIItem>()));

            openUpgradeMenuButton.SetPositionZ(previousZ);
        }

        // First crab upgrade button
        {
            float previousZ = BringToFront(upgradeFirstCrabButtonUiItem.transform);
            ShowTutorialArrow(upgradeFirstCrabButtonUiItem.transform, new Vector3(50, -50, -1), 0, 0, true);

            // Prevent pressing button
            upgradeFirstCrabButtonUiItem.ParentUIItem.registerPressFromChildren = false;

            yield return StartCoroutine(new WaitForClick(upgradeFirstCrabButtonUiItem));

            upgradeFirstCrabButtonUiItem.ParentUIItem.registerPressFromChildren = true;
            upgradeFirstCrabButtonUiItem.transform.SetPositionZ(previousZ);
        }

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Restore screen
        tutorialOverlay.SetActive(false);

        // The lock is released before CheckUnlockedFirstQueenCondition runs, because that check
        // starts its prompt only when the lock is free.
        isTutorialRunning = false;
        HasUpgradedFirstCrab = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;

        // See for the first queen unlock
        CheckUnlockedFirstQueenCondition();
    }

    /// <summary>
    /// Non-blocking prompt: it shows a reminder message with the third ShowSlidingMessage argument
    /// set to true, like the other non-blocking messages, and ends in the same frame, so the lock
    /// is held only across these lines.
    /// </summary>
    private IEnumerator StartTutorial_UpgradedTenCrab()
    {
        isTutorialRunning = true;

        HasUpgradedTenCrab = true;

        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_upgradecrabreminder", LOCALIZATION_SHEET_NAME), tutorialFirstCrabPopUpIcon, true);

        isTutorialRunning = false;

        yield break;
    }

    /// <summary>
    /// Same shape as the first-crab prompt, with an extra step that opens the queen tab when its
    /// list is inactive. The first queen's button is taken from the first layout item of the auto
    /// creature list, so that list must already be built.
    /// </summary>
    private IEnumerator StartTutorial_UnlockedFirstQueen()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firstqueen", LOCALIZATION_SHEET_NAME), tutorialFirstQueenPopUpIcon);

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show first queen
        MonoSingleton<UIManager>.Instance.uiAutoCreatureList.GetComponent<AutoCreatureUpgradeList>().scrollableArea.Value = 0;

        // Trident tab button
        if (!MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            float previousZ = BringToFront(openUpgradeMenuButton);
            Vector3 offset = new Vector3(openUpgradeMenuButton.GetComponent<tk2dUILayout>().GetBoundsWidth() - 100, -50, -1);
            ShowTutorialArrow(openUpgradeMenuButton, offset, 180, 0);

            yield return StartCoroutine(new WaitForClick(openUpgradeMenuButton.GetComponent<tk2dUIItem>()));

            openUpgradeMenuButton.SetPositionZ(previousZ);
        }

        // Skipped when the queen list is already showing.
        if (!MonoSingleton<UIManager>.Instance.uiAutoCreatureList.activeSelf)
        {
            float previousZ = BringToFront(openQueenTabButton);
            ShowTutorialArrow(openQueenTabButton, new Vector3(120, -70, -1), 0, 0);

            yield return StartCoroutine(new WaitForClick(openQueenTabButton.GetComponent<tk2dUIItem>()));

            openQueenTabButton.SetPositionZ(previousZ);
        }

        // First queen upgrade button
        tk2dUIItem firstQueenUpgradeUiItem = MonoSingleton<UIManager>.Instance.uiAutoCreatureList.GetComponent<AutoCreatureUpgradeList>().scrollableArea.ContentLayoutContainer.layoutItems[0].gameObj.GetComponent<AutoCreatureUpgradeListItem>().upgradeButton.GetUIItem();

        {
            float previousZ = BringToFront(firstQueenUpgradeUiItem.transform);
            ShowTutorialArrow(firstQueenUpgradeUiItem.transform, new Vector3(50, -50, -1), 0, 0, true);

            // Prevent pressing button
            firstQueenUpgradeUiItem.ParentUIItem.registerPressFromChildren = false;

            yield return StartCoroutine(new WaitForClick(firstQueenUpgradeUiItem));

            firstQueenUpgradeUiItem.ParentUIItem.registerPressFromChildren = true;
            firstQueenUpgradeUiItem.transform.SetPositionZ(previousZ);
        }

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Restore screen
        tutorialOverlay.SetActive(false);

        isTutorialRunning = false;
        HasUnlockedFirstQueen = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    /// <summary>
    /// Sets HasUnlockedFirstPowerUp before any wait, so the prompt counts as done even if it is
    /// interrupted. After the upgrade click it releases the lock and the back button, then points
    /// at the first skill button for up to 10 s.
    /// </summary>
    private IEnumerator StartTutorial_UnlockedFirstPowerUp()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        HasUnlockedFirstPowerUp = true;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firstability", LOCALIZATION_SHEET_NAME), tutorialFirstPowerUpPopUpIcon);

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show power up list
        MonoSingleton<UIManager>.Instance.uiPowerUpList.GetComponent<PowerUpUpgradeList>().scrollableArea.Value = 0;

        // Trident tab button
        if (!MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            float previousZ = BringToFront(openUpgradeMenuButton);
            Vector3 offset = new Vector3(openUpgradeMenuButton.GetComponent<tk2dUILayout>().GetBoundsWidth() - 100, -50, -1);
            ShowTutorialArrow(openUpgradeMenuButton, offset, 180, 0);

            yield return StartCoroutine(new WaitForClick(openUpgradeMenuButton.GetComponent<tk2dUIItem>()));

            openUpgradeMenuButton.SetPositionZ(previousZ);
        }

        // Skipped when the power-up list is already showing.
        if (!MonoSingleton<UIManager>.Instance.uiPowerUpList.activeSelf)
        {
            float previousZ = BringToFront(openPowerUpTabButton);
            ShowTutorialArrow(openPowerUpTabButton, new Vector3(120, -70, -1), 0, 0);

            yield return StartCoroutine(new WaitForClick(openPowerUpTabButton.GetComponent<tk2dUIItem>()));

            openPowerUpTabButton.SetPositionZ(previousZ);
        }

        // First power up upgrade button
        tk2dUIItem firstPowerUpUpgradeUiItem = MonoSingleton<UIManager>.Instance.uiPowerUpList.GetComponent<PowerUpUpgradeList>().scrollableArea.ContentLayoutContainer.layoutItems[0].gameObj.GetComponent<PowerUpUpgradeListItem>().upgradeButton.GetUIItem();

        {
            float previousZ = BringToFront(firstPowerUpUpgradeUiItem.transform);
            ShowTutorialArrow(firstPowerUpUpgradeUiItem.transform, new Vector3(50, -50, -1), 0, 0, true);

            // Prevent pressing button
            firstPowerUpUpgradeUiItem.ParentUIItem.registerPressFromChildren = false;

            yield return StartCoroutine(new WaitForClick(firstPowerUpUpgradeUiItem));

            firstPowerUpUpgradeUiItem.ParentUIItem.registerPressFromChildren = true;
            firstPowerUpUpgradeUiItem.transform.SetPositionZ(previousZ);
        }

        // Restore screen
        tutorialOverlay.SetActive(false);

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        isTutorialRunning = false;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;

        // Point at the first skill button
        ShowTutorialArrow(MonoSingleton<PowerUpManager>.Instance.skillButtons[0].transform, new Vector3(75, -100, -1), 0, 0);

        // With a timeout of 10, the wait ends on a click or after 10 real seconds, whichever comes
        // first.
        yield return StartCoroutine(new WaitForClick(MonoSingleton<PowerUpManager>.Instance.skillButtons[0].GetUIItem(), 10));

        HideTutorialArrow();
    }

    /// <summary>
    /// The lock is held only until the flag is set, before any wait. The arrow then stays on the
    /// fight boss button for up to 10 s.
    /// </summary>
    private IEnumerator StartTutorial_FirstBossTimerExpired()
    {
        isTutorialRunning = true;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_bosstimer", LOCALIZATION_SHEET_NAME), tutorialBossTimerPopUpIcon, true);

        isTutorialRunning = false;
        HasFirstBossTimerExpired = true;

        // Point at the fight boss button
        ShowTutorialArrow(MonoSingleton<UIManager>.Instance.fightBossButton.transform, new Vector3(100, -70, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(MonoSingleton<UIManager>.Instance.fightBossButton.GetComponent<tk2dUIItem>(), 10));

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();
    }

    /// <summary>
    /// Opens the menu if needed and switches to the artifact list, then points at the buy button
    /// for up to 10 s; the lock is already released by then.
    /// </summary>
    private IEnumerator StartTutorial_FirstRelic()
    {
        isTutorialRunning = true;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_relic", LOCALIZATION_SHEET_NAME), tutorialRelicPopUpIcon, true);

        isTutorialRunning = false;
        HasFirstRelic = true;

        // Open artifacts tab
        if (!MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            MonoSingleton<UIManager>.Instance.ShowMenu();
        }
        MonoSingleton<UIManager>.Instance.ShowArtifactUpgradeList();

        // Point at the buy artifact button
        ShowTutorialArrow(MonoSingleton<UIManager>.Instance.buyArtifactButton.transform, new Vector3(750, -50, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(MonoSingleton<UIManager>.Instance.buyArtifactButton.GetComponent<tk2dUIItem>(), 10));

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();
    }

    /// <summary>
    /// Called through TriggerFirstAdvancedFairyTutorial with no flag check. It gives a
    /// Skill_AutoSpawn fairy bonus with a null first argument and shows the message, without
    /// touching the lock.
    /// </summary>
    private IEnumerator StartTutorial_FirstFairy()
    {
        HasFirstFairy = true;

        // Give one fairy
        MonoSingleton<FairyManager>.Instance.GiveFairyBonus(null, Fairy.Bonus.Skill_AutoSpawn);

        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_fairy", LOCALIZATION_SHEET_NAME), tutorialFairyPopUpIcon, true);

        yield break;
    }

    /// <summary>
    /// Scrolls the crab list to its end (Value 1) and points at the prestige button for up to 10 s.
    /// The flag and the lock are settled before the wait.
    /// </summary>
    private IEnumerator StartTutorial_FirstPrestige()
    {
        isTutorialRunning = true;

        HasFirstPrestige = true;

        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_prestige", LOCALIZATION_SHEET_NAME), tutorialPrestigePopUpIcon, true);

        isTutorialRunning = false;

        // Show player creature list
        MonoSingleton<UIManager>.Instance.ShowPlayerCreatureUpgradeList();
        MonoSingleton<UIManager>.Instance.uiPlayerCreatureList.GetComponent<PlayerCreatureUpgradeList>().scrollableArea.Value = 1;

        // Point at the prestige button
        ShowTutorialArrow(prestigeButton.transform, new Vector3(50, -50, -1), 180, 0);

        yield return StartCoroutine(new WaitForClick(prestigeButton, 10));

        // The ecdysis may have started the next steps within the click, moving the arrow; their message and arrow stay.
        if (tutorialArrowTransform.parent == prestigeButton.transform)
        {
            MonoSingleton<UIManager>.Instance.HideSlidingMessage();

            HideTutorialArrow();
        }
    }

    /// <summary>
    /// Runs in two stages: the crab's evolve button first, then the evolution choices. The evolve
    /// click is taken while the parent item ignores child presses. Then every choice is raised with
    /// its parent blocked the same way, and the wait ends on a click on any choice.
    /// </summary>
    private IEnumerator StartTutorial_FirstEvolution()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firstevolution", LOCALIZATION_SHEET_NAME), tutorialFirstEvolutionPopUpIcon);

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show player creature list
        MonoSingleton<UIManager>.Instance.ShowPlayerCreatureUpgradeList();

        // Evolve button
        PlayerCreatureUpgradeListItem listItem = MonoSingleton<UIManager>.Instance.uiPlayerCreatureList.GetComponent<PlayerCreatureUpgradeList>().layoutContainerSizer.layoutItems[0].gameObj.GetComponent<PlayerCreatureUpgradeListItem>();
        // listItem is layout item 0 of the crab list's layoutContainerSizer, so the list must be
        // built by now.
        tk2dUIItem firstCrabEvolveUiItem = listItem.evolveButton.GetUIItem();
        float previousZ = BringToFront(firstCrabEvolveUiItem.transform);
        ShowTutorialArrow(firstCrabEvolveUiItem.transform, new Vector3(50, -50, -1), 0, 0, true);

        // Prevent pressing button
        firstCrabEvolveUiItem.ParentUIItem.registerPressFromChildren = false;

        yield return StartCoroutine(new WaitForClick(firstCrabEvolveUiItem));

        firstCrabEvolveUiItem.ParentUIItem.registerPressFromChildren = true;
        firstCrabEvolveUiItem.transform.SetPositionZ(previousZ);

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        // Evolution selection
        tk2dUIItem[] uiItemList = new tk2dUIItem[listItem.evolutionChoices.Length];

        for (int i = 0; i < uiItemList.Length; i++)
        {
            uiItemList[i] = listItem.evolutionChoices[i].uiItem;
            uiItemList[i].ParentUIItem.registerPressFromChildren = false;
            previousZ = BringToFront(listItem.evolutionChoices[i].transform);
        }

        // The second message appears only after slidingMessage.tweenDuration, which gives the
        // first message time to slide out. The sequence is killed after the choice click, so the
        // message is not shown late if the click comes first.
        Sequence sequence = DOTween.Sequence();

        sequence.AppendInterval(MonoSingleton<UIManager>.Instance.slidingMessage.tweenDuration);
        sequence.AppendCallback(() => MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firstevolution2", LOCALIZATION_SHEET_NAME), tutorialFirstEvolutionPopUpIcon));

        // The arrows are placed after 0.3 s, one on choice 0 and one on choice 1, so the list item
        // must hold at least two choices.
        DOTween.Sequence().AppendInterval(0.3f).AppendCallback(() =>
        {
            ShowTutorialArrow(uiItemList[0].transform, new Vector3(92, -35, -1), 0, 0, true);
            ShowTutorialArrow2(uiItemList[1].transform, new Vector3(92, -35, -1), 0, 0, true);
        });

        // WaitForClick with an array subscribes to every item and finishes on the first click on
        // any of them.
        yield return StartCoroutine(new WaitForClick(uiItemList));

        for (int i = 0; i < uiItemList.Length; i++)
        {
            listItem.evolutionChoices[i].transform.SetPositionZ(previousZ);
            uiItemList[i].ParentUIItem.registerPressFromChildren = true;
        }

        sequence.Kill();
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();
        HideTutorialArrow2();

        // Restore screen
        tutorialOverlay.SetActive(false);

        isTutorialRunning = false;
        HasFirstEvolution = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    /// <summary>
    /// Points at the talent button of the first power up whose talent requirement is met, falling
    /// back to index 0 if none is. The same index is used for powerUps and for the list's layout
    /// items.
    /// </summary>
    private IEnumerator StartTutorial_FirstTalent()
    {
        isTutorialRunning = true;
        HasFirstTalent = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firsttalent", LOCALIZATION_SHEET_NAME), tutorialFirstTalentPopUpIcon);

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show power up list
        MonoSingleton<UIManager>.Instance.ShowPowerUpUpgradeList();

        // Find Power up that is upgradable
        int powerUpIndex = 0;
        for (int i = 0; i < MonoSingleton<PowerUpManager>.Instance.powerUps.Length; i++)
        {
            if (MonoSingleton<PowerUpManager>.Instance.powerUps[i].IsTalentRequirementMet)
            {
                powerUpIndex = i;
                break;
            }
        }

        tk2dUIItem powerUpTalentUiItem = MonoSingleton<UIManager>.Instance.uiPowerUpList.GetComponent<PowerUpUpgradeList>().scrollableArea.ContentLayoutContainer.layoutItems[powerUpIndex].gameObj.GetComponent<PowerUpUpgradeListItem>().talentButton.GetUIItem();
        float previousZ = BringToFront(powerUpTalentUiItem.transform);
        ShowTutorialArrow(powerUpTalentUiItem.transform, new Vector3(50, -50, -1), 0, 0, true);

        yield return StartCoroutine(new WaitForClick(powerUpTalentUiItem));

        powerUpTalentUiItem.transform.SetPositionZ(previousZ);

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Restore screen
        tutorialOverlay.SetActive(false);

        isTutorialRunning = false;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    /// <summary>
    /// Makes the first shop item free for this prompt. Its price is saved and set to 0,
    /// allowFreeItem lets the golden ray row offer it, and UpdateStatInfo refreshes the row. After
    /// the buy click, the price and allowFreeItem are put back and the row is refreshed again.
    /// </summary>
    private IEnumerator StartTutorial_GiftedMassiveGold()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_giftgoldenray", LOCALIZATION_SHEET_NAME), tutorialGiftMassiveGoldPopUpIcon);

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Scroll shop list
        MonoSingleton<UIManager>.Instance.uiShop.GetComponent<ShopMenuList>().scrollableArea.Value = 0.042f;

        // Make golden ray free if necessary
        double prevItemPrice = (double) MonoSingleton<ShopManager>.Instance.Items[0].price;
        MonoSingleton<ShopManager>.Instance.Items[0].price = 0d;

        ShopMenuListItemWithDesc goldenRayItem = MonoSingleton<UIManager>.Instance.uiShop.GetComponent<ShopMenuList>().perksListItemTemplate[0].GetComponent<ShopMenuListItemWithDesc>();
        goldenRayItem.allowFreeItem = true;
        goldenRayItem.UpdateStatInfo();

        // Open menu
        if (!MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            float previousZ = BringToFront(openUpgradeMenuButton);
            Vector3 offset = new Vector3(openUpgradeMenuButton.GetComponent<tk2dUILayout>().GetBoundsWidth() - 100, -50, -1);
            ShowTutorialArrow(openUpgradeMenuButton, offset, 180, 0);

            yield return StartCoroutine(new WaitForClick(openUpgradeMenuButton.GetComponent<tk2dUIItem>()));

            openUpgradeMenuButton.SetPositionZ(previousZ);
        }

        // Skipped when the shop list is already showing.
        if (!MonoSingleton<UIManager>.Instance.uiShop.activeSelf)
        {
            float previousZ = BringToFront(openShopTabButton);
            ShowTutorialArrow(openShopTabButton, new Vector3(120, -70, -1), 0, 0);

            yield return StartCoroutine(new WaitForClick(openShopTabButton.GetComponent<tk2dUIItem>()));

            openShopTabButton.SetPositionZ(previousZ);
        }

        // Golden ray buy button
        tk2dUIItem buyGoldenRayButtonUiItem = goldenRayItem.buyWithGemButton.GetUIItem();
        // The arrow is parented to the button's toggle sprite, while the button's tk2dUIItem is
        // the item that is raised and awaited.
        tk2dBaseSprite buttonBg = buyGoldenRayButtonUiItem.GetComponent<BuyButton>().buttonToggleSprite.GetComponent<tk2dBaseSprite>();
        {
            float previousZ = BringToFront(buyGoldenRayButtonUiItem.transform);
            ShowTutorialArrow(buttonBg.transform, new Vector3(70, 25, -1), 0, 0);

            // Prevent pressing button
            buyGoldenRayButtonUiItem.ParentUIItem.registerPressFromChildren = false;

            yield return StartCoroutine(new WaitForClick(buyGoldenRayButtonUiItem));

            buyGoldenRayButtonUiItem.ParentUIItem.registerPressFromChildren = true;
            buyGoldenRayButtonUiItem.transform.SetPositionZ(previousZ);
        }

        // Change price back
        MonoSingleton<ShopManager>.Instance.Items[0].price = prevItemPrice;
        goldenRayItem.allowFreeItem = false;
        goldenRayItem.UpdateStatInfo();

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Restore screen
        tutorialOverlay.SetActive(false);

        isTutorialRunning = false;

        HasGiftedMassiveGold = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    /// <summary>
    /// The lock was taken by CheckFirstCrystal. Nothing is shown until Trigger is called. Then the
    /// player is pointed at the settings button, and inside the menu popup the crystals button is
    /// raised to popup depth over tutorialOverlay2 and marked with the second arrow.
    /// </summary>
    private IEnumerator StartTutorial_FirstCrystal()
    {
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Every step below waits for Trigger, and the back button is already blocked during that
        // wait.
        yield return StartCoroutine(WaitForTrigger());

        // Lights down!
        tutorialOverlay.SetActive(true);

        // Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_firstcrystal", LOCALIZATION_SHEET_NAME), tutorialFirstCrystalPopUpIcon);

        // Open Settings
        float settingsPrevZ = BringToFront(openSettingsMenuButton);
        ShowTutorialArrow(openSettingsMenuButton, Vector3.zero, 0, 0, true);
        yield return StartCoroutine(new WaitForClick(openSettingsMenuButton.GetComponent<tk2dUIItem>()));
        openSettingsMenuButton.SetPositionZ(settingsPrevZ);

        // Hide message
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // We need to bring Overlay to front because it's in different popup view
        MenuPopUp menuPopUp = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.MENU) as MenuPopUp;

        // Lights down! (Again)
        tutorialOverlay2.SetActive(true);

        // Open Crystals
        float crystalsPrevZ = BringToFrontOfPopUps(menuPopUp.crystalsButton.transform, 0);

        ShowTutorialArrow2(menuPopUp.crystalsButton.transform, new Vector3(-20, -20, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(menuPopUp.crystalsButton.GetComponent<tk2dUIItem>()));

        menuPopUp.crystalsButton.transform.SetPositionZ(crystalsPrevZ);

        HideTutorialArrow2();

        // Restore screen
        tutorialOverlay2.SetActive(false);
        // Both overlays are cleared at the end, since both were shown during this prompt.
        tutorialOverlay.SetActive(false);

        isTutorialRunning = false;
        HasFirstCrystal = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    /// <summary>
    /// Started by TriggerAfterFirstPrestigeTutorial, which has already taken the lock. It opens the
    /// menu and the artifacts tab, then releases the lock and the back button before a 10 s pointer
    /// at the buy artifact button. After a further 2 s it runs the tournament check, so that prompt
    /// can follow straight on.
    /// </summary>
    private IEnumerator StartTutorial_AfterFirstPrestige()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Tutorial message - Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_afterfirstprestige1", LOCALIZATION_SHEET_NAME), tutorialPrestigePopUpIcon);

        // Open relic tab
        if (!MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            float previousZ = BringToFront(openUpgradeMenuButton);
            Vector3 offset = new Vector3(openUpgradeMenuButton.GetComponent<tk2dUILayout>().GetBoundsWidth() - 100, -50, -1);
            ShowTutorialArrow(openUpgradeMenuButton, offset, 180, 0);

            yield return StartCoroutine(new WaitForClick(openUpgradeMenuButton.GetComponent<tk2dUIItem>()));

            openUpgradeMenuButton.SetPositionZ(previousZ);
        }

        // Skipped when the artifact list is already showing.
        if (!MonoSingleton<UIManager>.Instance.uiArtifactList.activeSelf)
        {
            float previousZ = BringToFront(artifactsTabButton);
            ShowTutorialArrow(artifactsTabButton, new Vector3(120, -70, -1), 0, 0);

            yield return StartCoroutine(new WaitForClick(artifactsTabButton.GetComponent<tk2dUIItem>()));

            artifactsTabButton.SetPositionZ(previousZ);
        }

        tutorialOverlay.SetActive(false);
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
        isTutorialRunning = false;

        // Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_afterfirstprestige2", LOCALIZATION_SHEET_NAME), tutorialRelicPopUpIcon, true);

        MonoSingleton<UIManager>.Instance.uiArtifactList.GetComponent<ArtifactUpgradeList>().scrollableArea.Value = 0;

        // Point at the buy artifact button
        ShowTutorialArrow(MonoSingleton<UIManager>.Instance.buyArtifactButton.transform, new Vector3(750, -50, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(MonoSingleton<UIManager>.Instance.buyArtifactButton, 10));

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Show next tutorial
        yield return new WaitForSeconds(2);

        CheckFirstTournamentAvailable();
    }

    /// <summary>
    /// Grants 3 skill points and records them in AccumulatedSkillPointsCollected, the statistic
    /// that CheckGeneLabUnlocked compares with 50. After the first popup is closed, it gives the
    /// free points, waits 3 s and shows the second popup.
    /// </summary>
    private IEnumerator StartTutorial_EnteredSkillTree()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        HasEnteredSkillTree = true;

        // Give player some skill points
        MonoSingleton<SkillManager>.Instance.AddSkillPoints(3);
        MonoSingleton<StatisticsManager>.Instance.UpdateStatistic(StatisticsManager.AllTimeStatisticsType.AccumulatedSkillPointsCollected, 3);

        // Hide alert icon
        MonoSingleton<UIManager>.Instance.skillTreeAlertIcon.SetActive(false);

        // Tutorial pop up
        MonoSingleton<SkillTreeManager>.Instance.ShowTutorialPopUp1();

        // Wait for exit pop up button click
        yield return StartCoroutine(new WaitForClick(MonoSingleton<SkillTreeManager>.Instance.skillTreeTutorialPopUp.closeButton));

        // Give first play skill points
        MonoSingleton<SkillTreeManager>.Instance.GiveFreeSkillPoints();

        yield return new WaitForSeconds(3);

        MonoSingleton<SkillTreeManager>.Instance.ShowTutorialPopUp2();

        tutorialOverlay.SetActive(false);

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;

        isTutorialRunning = false;
    }

    /// <summary>
    /// Uses the primary arrow for the side button. After releasing the lock, it uses the second
    /// arrow on the tournament popup's join button for up to 10 s.
    /// </summary>
    private IEnumerator StartTutorial_FirstTournamentAvailable()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        HasFirstTournamentAvailable = true;

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_tournament1", LOCALIZATION_SHEET_NAME), tutorialTournamentPopUpIcon);

        // Open tournament tab
        float previousZ = BringToFront(tournamentSideButton);
        ShowTutorialArrow(tournamentSideButton.transform, new Vector3(100, -50, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(tournamentSideButton.GetComponent<tk2dUIItem>()));

        tournamentSideButton.SetPositionZ(previousZ);

        // Hide message
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Restore screen
        tutorialOverlay.SetActive(false);

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;

        isTutorialRunning = false;

        // Join button
        TournamentPopUp popUp = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.TOURNAMENT) as TournamentPopUp;
        // GetPopUp's result is cast with as, which gives null when the popup is not a
        // TournamentPopUp.
        ShowTutorialArrow2(popUp.joinButton.transform, new Vector3(100, -75, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(popUp.joinButton.GetComponent<tk2dUIItem>(), 10));

        HideTutorialArrow2();
    }

    /// <summary>
    /// Sets the flag at once and points at the tournament side button for up to 10 s, without
    /// taking the lock.
    /// </summary>
    private IEnumerator StartTutorial_FirstTournamentJoined()
    {
        HasFirstTournamentJoined = true;

        // Join first tournament
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_tournament2", LOCALIZATION_SHEET_NAME), tutorialTournamentPopUpIcon, true);

        // Point at the tournament button
        ShowTutorialArrow(tournamentSideButton.transform, new Vector3(100, -50, -1), 0, 0);

        yield return StartCoroutine(new WaitForClick(tournamentSideButton.GetComponent<tk2dUIItem>(), 10));

        HideTutorialArrow();
    }

    /// <summary>
    /// Message only, with no flag and no lock.
    /// </summary>
    private IEnumerator StartTutorial_EvmevanCrabXmasSkin()
    { 
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_evmevancrabskin", LOCALIZATION_SHEET_NAME), tutorialFirstCrabPopUpIcon, true);

        yield break;
    }

    /// <summary>
    /// Replaces the offer button with the alert icon. HideVipSubscriptionOfferButton is called with
    /// true.
    /// </summary>
    private IEnumerator StartTutorial_RemindVipSubscription()
    {
        HasRemindVipSubscription = true;

        // Hide offer
        MonoSingleton<UIManager>.Instance.HideVipSubscriptionOfferButton(true);

        // Alert icon
        MonoSingleton<UIManager>.Instance.vipSubscriptionAlertIcon.SetActive(true);

        yield break;
    }

    /// <summary>
    /// Disables the tree and close buttons while the lab prompt runs, so the lab button is the way
    /// forward; the wait has no timeout. The arrow is SkillTreeManager's own, placed under
    /// skillTreeObject at the lab button's world position offset by (132, -44, -0.1).
    /// </summary>
    private IEnumerator StartTutorial_GeneLabUnlocked()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        HasGeneLabUnlocked = true;

        // Show tutorial pop up
        MonoSingleton<SkillTreeManager>.Instance.ShowGeneLabTutorialPopUp();

        // Disable interactions
        MonoSingleton<SkillTreeManager>.Instance.treeButton.IsEnabled = false;
        MonoSingleton<SkillTreeManager>.Instance.closeButton.IsEnabled = false;

        // Point at the lab button
        ShowTutorialArrow(MonoSingleton<SkillTreeManager>.Instance.tutorialArrowTransform, MonoSingleton<SkillTreeManager>.Instance.skillTreeObject.transform, MonoSingleton<SkillTreeManager>.Instance.labButton.transform.position + new Vector3(132f, -44f, -0.1f), 0, 0);

        // Wait for tutorial finish click
        yield return StartCoroutine(new WaitForClick(MonoSingleton<SkillTreeManager>.Instance.labButton));

        HideTutorialArrow(MonoSingleton<SkillTreeManager>.Instance.tutorialArrowTransform);

        MonoSingleton<SkillTreeManager>.Instance.treeButton.IsEnabled = true;
        MonoSingleton<SkillTreeManager>.Instance.closeButton.IsEnabled = true;

        MonoSingleton<SkillTreeManager>.Instance.HideGeneLabTutorialPopUp();

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;

        isTutorialRunning = false;
    }

    /// <summary>
    /// Releases the lock right after showing the message, so it does not block other prompts while
    /// waiting for the tap on tutorialOverlay2. The message joins two Game-sheet strings, and the
    /// second is formatted with the highest coop tier; for example, tier 3 fills {0} with 3.
    /// </summary>
    private IEnumerator StartTutorial_CoopTierStart(Action callback)
    {
        isTutorialRunning = true;

        // Darken screen
        tutorialOverlay2.SetActive(true);

        // Show message
        int highestCoopTier = Convert.ToInt32(MonoSingleton<StatisticsManager>.Instance.GetStatistic(StatisticsManager.AllTimeStatisticsType.HighestCoopTier));
        string msg = Language.Get("ui_popup_leagueupdate_desc", "Game") + " " + string.Format(Language.Get("ui_popup_coopreptile_textformat_tier", "Game"), highestCoopTier);
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage2(msg, tutorialCoopTierUp);

        isTutorialRunning = false;

        // Wait for a tap on the overlay
        yield return StartCoroutine(new WaitForClick(tutorialOverlay2.GetComponent<tk2dUIItem>()));

        // Restore screen
        tutorialOverlay2.SetActive(false);

        MonoSingleton<UIManager>.Instance.HideSlidingMessage2();

        // The callback is optional and may be null.
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// After the coop side button click, it runs CoopGameManager's tutorial coroutine to
    /// completion, waits 1 s, shows the coop main popup and unlocks the custom creature, then waits
    /// until that creature's popup is closed. Only then does it place the second arrow on the fight
    /// button, set the flag and release the lock, ending with a 10 s pointer wait.
    /// </summary>
    public IEnumerator StartTutorial_CoopMode()
    {
        isTutorialRunning = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

        // Darken screen
        tutorialOverlay.SetActive(true);

        // Show message
        SpriteButton coopSideButton = MonoSingleton<UIManager>.Instance.coopButton;
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_coop1", LOCALIZATION_SHEET_NAME), tutorialCoopPopUpIcon);

        // Open coop tab
        {
            float previousZ = BringToFront(coopSideButton.transform);
            ShowTutorialArrow(coopSideButton.transform, new Vector3(100, -50, -1), 0, 0);

            yield return StartCoroutine(new WaitForClick(coopSideButton));

            coopSideButton.transform.SetPositionZ(previousZ);
        }

        // Hide message
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        // Restore screen
        tutorialOverlay.SetActive(false);

        // The popup steps below begin only once this coroutine has finished.
        yield return StartCoroutine(MonoSingleton<CoopGameManager>.Instance.EnterCoopTutorialCoroutine());

        // Wait for the coop main info pop up to be shown
        yield return new WaitForSeconds(1);

        // Fight button
        CoopMainPopUp coopMainPopUp = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.COOP_MAIN) as CoopMainPopUp;
        MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.COOP_MAIN, false, false);
        MonoSingleton<CustomCreatureManager>.Instance.UnlockPlayerCustomCreature();
        PopUp popUp = MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.CUSTOM_CREATURE_UNLOCKED, false, false);
        // Waits until the custom creature popup has closed, so the fight button arrow is placed
        // after it.
        yield return popUp.WaitUntilStateClosed();
        ShowTutorialArrow2(coopMainPopUp.fightButton.transform, new Vector3(0f, 0f, -5f), 180, 0);

        HasCoopUnlocked = true;

        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;

        isTutorialRunning = false;

        // The lock and the back button are already released, so other prompts may start during
        // this 10 s wait.
        yield return StartCoroutine(new WaitForClick(coopMainPopUp.fightButton, 10));

        HideTutorialArrow2();
    }

    /// <summary>
    /// Sets the flag before any wait, then points at the daily dungeon button, with angle 180, for
    /// up to 10 s.
    /// </summary>
    public IEnumerator StartTutorial_DailyDungeonUnlocked()
    {
        HasDailyDungeonUnlocked = true;

        // Show message
        MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_dailydungeon", LOCALIZATION_SHEET_NAME), tutorialBossTimerPopUpIcon, true);

        // Show Arrow
        ShowTutorialArrow(MonoSingleton<UIManager>.Instance.dailyDungeonButton.transform, new Vector3(90, -70, -1), 180, 0);

        yield return StartCoroutine(new WaitForClick(MonoSingleton<UIManager>.Instance.dailyDungeonButton.GetComponent<tk2dUIItem>(), 10));

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        HideTutorialArrow();

        yield break;
    }

    /// <summary>
    /// Only records the flag and shows nothing.
    /// </summary>
    public IEnumerator StartTutorial_FirstDailyDungeon()
    {
        HasFirstDailyDungeon = true;

        yield break;
    }

    /// <summary>
    /// The lock was taken by CheckFirstMonthlyEvent. The prompt leads the player through the scarab
    /// button, the bingo screen, a bingo item and its new-item effect, the back button and the
    /// close button, then points at a spawned bug for 5 s. For depth, the overlay moves to -445
    /// (popup depth plus 20), and raised buttons and messages go to -465, in front of it.
    /// </summary>
    public IEnumerator StartTutorial_FirstMonthlyEvent()
    {
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;
        tutorialOverlay.SetActive(true);

        // Jade Click
        SpriteButton targetButton = MonoSingleton<UIManager>.Instance.ancientScarabButton;

        // Closes an open menu before the scarab step.
        if (MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
        {
            MonoSingleton<UIManager>.Instance.HideMenu();
        }

        if (!MonoSingleton<UIManager>.Instance.ancientScarabButton.gameObject.activeSelf)
        {
            MonoSingleton<UIManager>.Instance.ShowJadeButton(true);
        }

        // Give first jade
        if (MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints < 1)
        {
            // Grants one jade only while MonthlyCollectedSkillPoints is below 1. The design event
            // name ends with the count padded to three digits ("D3"), so 1 becomes 001.
            MonoSingleton<MonthlySkillManager>.Instance.AddSkillPoints(1);
            MonoSingleton<UIManager>.Instance.ancientScarabButton.UpdateAlertText();
            AnalyticsManager.SendDesignEvent(string.Format("Events:{0}:Collected:{1}", MonoSingleton<MonthlySkillManager>.Instance.CurrentUniqueEventCode, MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints.ToString("D3")), 1f);
        }

        AncientScarabPopup popup = MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.ANCIENT_SCARAB_POPUP).GetComponent<AncientScarabPopup>();

        // The scarab step is skipped when the popup is already open. Its message is lowered 300
        // units while the arrow is on the scarab button and then put back. That click also reaches
        // CheckFirstMonthlyEvent through OnClick, which starts nothing because the lock is held.
        if (!popup.isActiveAndEnabled)
        {
            SlidingMessage tempMessage = MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_monthly1", LOCALIZATION_SHEET_NAME), tutorialJadePopUpIcon1);

            float tempPreviousSlidingY = tempMessage.transform.position.y;
            tempMessage.transform.SetPositionY(tempPreviousSlidingY - 300);

            // The lambda runs inside ClickActionRoutine before the wait, after the button has been
            // raised to -110, so the captured targetButton is still the scarab button.
            yield return ClickActionRoutine(targetButton, () =>
            {
                ShowTutorialArrow(targetButton.transform, new Vector3(0, 0, -5), 0, 0);
            });

            MonoSingleton<UIManager>.Instance.HideSlidingMessage();

            tempMessage.transform.SetPositionY(tempPreviousSlidingY);

            HideTutorialArrow();
        }

        // Bring overlay to front of all popups
        float overlayPrevZ = BringToFrontOfPopUps(tutorialOverlay.transform, 20);

        // Wait for popup animation
        yield return new WaitUntil(() => popup.IsPopupReady);

        // Bingo Intro

        SlidingMessage message = MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_monthly2", LOCALIZATION_SHEET_NAME), tutorialJadePopUpIcon2);

        float previousSlidingY = message.transform.position.y;
        float previousSlidingZ = BringToFrontOfPopUps(message.transform);
        message.transform.SetPositionY(previousSlidingY + 200);

        targetButton = popup.enterBingoButton;
        float previousCenterPieceZ = popup.centerPieceParent.transform.position.z;
        // The center piece goes to the overlay's z minus 0.1 (for example -445.1), just in front
        // of the overlay.
        popup.centerPieceParent.transform.SetPositionZ(tutorialOverlay.transform.position.z - 0.1f);

        // BringToFrontOfPopUps is evaluated before the call: it raises the button to -465 and
        // passes the old z, so ClickActionRoutine restores that z after the click instead of
        // raising the button again.
        yield return ClickActionRoutine(targetButton, () =>
        {
            ShowTutorialArrow(targetButton.transform, new Vector3(0, 0, -5), 0, 0);
        }, BringToFrontOfPopUps(targetButton.transform));

        HideTutorialArrow();

        popup.centerPieceParent.transform.SetPositionZ(previousCenterPieceZ);
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        message.transform.SetPositionZ(previousSlidingZ);
        message.transform.SetPositionY(previousSlidingY);

        // Waits for the popup to settle after the bingo screen opens, before the flag is set and
        // the next message is shown.
        yield return new WaitUntil(() => popup.IsPopupReady);
        HasFirstMonthlyEventAvailable = true;

        // Bingo Item intro

        message = MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_monthly3", LOCALIZATION_SHEET_NAME), tutorialJadePopUpIcon2);

        previousSlidingY = message.transform.position.y;
        previousSlidingZ = BringToFrontOfPopUps(message.transform);
        message.transform.SetPositionY(previousSlidingY + 200);

        targetButton = popup.bingoContent.bingoButton;

        yield return ClickActionRoutine(targetButton, () =>
        {
            ShowTutorialArrow(targetButton.transform, new Vector3(0, 0, -5), 0, 0, true);
        }, BringToFrontOfPopUps(targetButton.transform));

        HideTutorialArrow();

        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        message.transform.SetPositionZ(previousSlidingZ);
        message.transform.SetPositionY(previousSlidingY);

        message = MonoSingleton<UIManager>.Instance.ShowSlidingMessage(Language.Get("tutorial_monthly4", LOCALIZATION_SHEET_NAME), tutorialJadePopUpIcon3);

        previousSlidingY = message.transform.position.y;
        previousSlidingZ = BringToFrontOfPopUps(message.transform);
        message.transform.SetPositionY(previousSlidingY + 200);
        // A fixed z of -490.01, further forward than the -465 used for the other messages in this
        // prompt.
        message.transform.SetPositionZ(-490.01f);

        // Wait until new bingo item effect is shown    

        NewBingoItemEffect effect = MonoSingleton<EffectsManager>.Instance.GetSceneEffect(EffectsManager.Effects.NewBingoItem) as NewBingoItemEffect;

        // No timeout: the wait ends only when the effect's Overlay item is clicked.
        yield return new WaitForClick(effect.Overlay);
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();

        message.transform.SetPositionZ(previousSlidingZ);
        message.transform.SetPositionY(previousSlidingY);

        // A one-second pause after the effect tap, before the back button step.
        yield return new WaitForSeconds(1);

        // Back
        targetButton = popup.bingoContent.backButton;

        yield return ClickActionRoutine(targetButton, () =>
        {
            ShowTutorialArrow(targetButton.transform, new Vector3(0, 0, -5), 0, 0);
        }, BringToFrontOfPopUps(targetButton.transform));

        HideTutorialArrow();

        // ShowStoryInfoContent runs only once the popup is ready again after the back click.
        yield return new WaitUntil(() => popup.IsPopupReady);
        popup.ShowStoryInfoContent();

        // Close handling

        tutorialOverlay.SetActive(false);
        // The overlay's z is restored here because it was moved to -445 earlier in this prompt.
        tutorialOverlay.transform.SetPositionZ(overlayPrevZ);

        // No arrow and no timeout: the wait ends on the close button click, and the prompt then
        // waits for the popup to settle.
        yield return new WaitForClick(popup.closeButton);
        yield return new WaitUntil(() => popup.IsPopupReady);
        MonoSingleton<UIManager>.Instance.HideSlidingMessage();
        message.transform.SetPositionZ(previousSlidingZ);
        message.transform.SetPositionY(previousSlidingY);

        // Show Jade after Bingo UI
        EventBug eventBug = MonoSingleton<EventBugManager>.Instance.SpawnBug(EventBug.Types.NORMAL);

        // The arrow's first child moves to the Drops layer for the 5 s it points at the bug and
        // back to UI afterwards, so the arrow must have at least one child.
        ShowTutorialArrow(eventBug.transform, new Vector3(10, 0, -5), 0, 0);
        tutorialArrowTransform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("Drops");

        // Ticking for Tutorial
        yield return new WaitForSeconds(5);

        HideTutorialArrow();
        tutorialArrowTransform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");

        // Finish
        isTutorialRunning = false;

        yield break;
    }

    #endregion //Tutorial Game Event Coroutines

    #region private

    /// <summary>
    /// Raises the button to -110 unless the caller passes its previous z because it has already
    /// raised the button. It then runs onBeforeClick, waits for a click with no timeout and
    /// restores the z. The nullable type lets 0 count as a real previous z.
    /// </summary>
    private IEnumerator ClickActionRoutine(SpriteButton button, Action onBeforeClick = null, float? previousZ = null)
    {
        if (!previousZ.HasValue)
        {
            previousZ = BringToFront(button.transform);
        }

        if (onBeforeClick != null)
            onBeforeClick();

        yield return new WaitForClick(button);
        button.transform.SetPositionZ(previousZ.Value);
    }

    /// <summary>
    /// Returns the old world z; the caller must write it back with SetPositionZ when the step ends.
    /// </summary>
    private float BringToFront(Transform target)
    {
        float previousZ = target.position.z;
        target.SetPositionZ(INFRONTOVERLAYZ);
        return previousZ;
    }
    /// <summary>
    /// Like BringToFront, but at INFRONTPOPUPZ plus offset. A positive offset moves the target back
    /// from -465; for example, 20 gives -445.
    /// </summary>
    private float BringToFrontOfPopUps(Transform target, float offset = 0)
    {
        float previousZ = target.position.z;
        target.SetPositionZ(INFRONTPOPUPZ + offset);
        return previousZ;
    }

    /// <summary>
    /// Clears isTriggered first, so a Trigger call made before this wait starts has no effect. It
    /// then yields one frame at a time until Trigger sets the flag.
    /// </summary>
    private IEnumerator WaitForTrigger()
    {
        isTriggered = false;
        while (!isTriggered)
        {
            yield return null;
        }
    }

    #endregion

    /// <summary>
    /// Sets the flag that WaitForTrigger polls. A call made while no wait is pending is cleared
    /// when the next wait starts.
    /// </summary>
    public void Trigger()
    {
        if (!isTriggered)
        {
            isTriggered = true;
        }
    }

    /// <summary>
    /// Custom yield instruction for Unity coroutines. It subscribes to the items' OnClick when
    /// constructed. Until a click arrives or the timeout passes, MoveNext returns true and Current
    /// hands Unity a WaitForEndOfFrame. The timer starts at construction, not at the first yield.
    /// </summary>
    public class WaitForClick : IEnumerator
    {
        private tk2dUIItem[] uiItemList;
        /// <summary>
        /// Seconds of real time; a value of 0 or less means no limit.
        /// </summary>
        private float timeOut;

        private bool hasClicked;
        private float startTime;

        public WaitForClick(tk2dUIItem uiItem, float timeOut = 0)
        {
            Initialize(new tk2dUIItem[] { uiItem }, timeOut);
        }
        public WaitForClick(SpriteButton button, float timeOut = 0)
        {
            Initialize(new tk2dUIItem[] { button.GetUIItem() }, timeOut);
        }
        public WaitForClick(tk2dUIItem[] uiItemList, float timeOut = 0)
        {
            Initialize(uiItemList, timeOut);
        }
        public WaitForClick(SpriteButton[] buttonList, float timeOut = 0)
        {
            tk2dUIItem[] uiList = new tk2dUIItem[buttonList.Length];
            for (int i = 0; i < buttonList.Length; i++)
            {
                uiList[i] = buttonList[i].GetUIItem();
            }
            Initialize(uiList, timeOut);
        }

        /// <summary>
        /// Every constructor routes here. Subscription happens at once, so a click between
        /// construction and the first yield still counts.
        /// </summary>
        private void Initialize(tk2dUIItem[] uiItemList, float timeOut = 0)
        {
            this.uiItemList = uiItemList;
            this.timeOut = timeOut;

            startTime = Time.realtimeSinceStartup;

            for (int i = 0; i < this.uiItemList.Length; i++)
            {
                this.uiItemList[i].OnClick += UiItemClickHandler;
            }
        }

        public bool MoveNext()
        {
            return !hasClicked && !HasTimeRunOut();
        }

        /// <summary>
        /// Clears only the click flag; the start time and the subscriptions stay as they are.
        /// </summary>
        public void Reset()
        {
            hasClicked = false;
        }

        public object Current
        {
            get
            {
                return (!hasClicked && !HasTimeRunOut()) ? new WaitForEndOfFrame() : null;
            }
        }

        /// <summary>
        /// Unsubscribes from every item at the first click, so later clicks no longer reach this
        /// instance.
        /// </summary>
        private void UiItemClickHandler()
        {
            hasClicked = true;
            for (int i = 0; i < uiItemList.Length; i++)
            {
                uiItemList[i].OnClick -= UiItemClickHandler;
            }
        }

        /// <summary>
        /// Uses realtimeSinceStartup, so pausing or scaling game time does not stretch the timeout.
        /// For example, a timeOut of 10 ends 10 real seconds after construction.
        /// </summary>
        private bool HasTimeRunOut()
        {
            return (timeOut > 0 && (Time.realtimeSinceStartup - startTime) > timeOut);
        }
    }

    /// <summary>
    /// The skill tree alert is shown even when the prompt cannot start because another prompt holds
    /// the lock.
    /// </summary>
    public void TriggerAfterFirstPrestigeTutorial()
    {
        // Start tutorial
        if (!isTutorialRunning)
        {
            isTutorialRunning = true;

            StartCoroutine(StartTutorial_AfterFirstPrestige());
        }

        // Show alert icon
        MonoSingleton<UIManager>.Instance.skillTreeAlertIcon.SetActive(true);
    }

    /// <summary>
    /// Starts the fairy prompt with no flag or lock check, so each call gives another fairy bonus.
    /// </summary>
    public void TriggerFirstAdvancedFairyTutorial()
    {
        StartCoroutine(StartTutorial_FirstFairy());
    }

    public void TriggerEvmevanCrabNewSkinTutorial()
    {
        StartCoroutine(StartTutorial_EvmevanCrabXmasSkin());
    }

    /// <summary>
    /// Needs progress of at least 301 or any prestige, and only runs while the reminder has not
    /// happened yet.
    /// </summary>
    public void TriggerVipSubscriptionTutorial()
    {
        if (!HasRemindVipSubscription)
        {
            if (PlayerSystem.Instance.Progress >= 301 || PlayerSystem.Instance.PrestigeCount > 0)
            {
                StartCoroutine(StartTutorial_RemindVipSubscription());
            }
        }
    }

    /// <summary>
    /// Marks the reminder as done and hides the offer button, without the alert icon that the
    /// reminder shows.
    /// </summary>
    public void RemoveVipSubscriptionTutorial()
    {
        if (!HasRemindVipSubscription)
        {
            HasRemindVipSubscription = true;

            MonoSingleton<UIManager>.Instance.HideVipSubscriptionOfferButton(true);
        }
    }

    /// <summary>
    /// Clears the flag and brings the offer button back, so TriggerVipSubscriptionTutorial can run
    /// again.
    /// </summary>
    public void ResetVipSubscriptionTutorial()
    {
        if (HasRemindVipSubscription)
        {
            HasRemindVipSubscription = false;

            MonoSingleton<UIManager>.Instance.ShowVipSubscriptionOfferButton(true);
        }
    }

    #region ISaveGameDataHandler Methods

    /// <summary>
    /// Copies every saved flag into TutorialManagerSaveData and serializes it with Json.NET. Its
    /// short field names pair with the ones LoadSaveGameData reads back.
    /// </summary>
    public string GetSaveGameData()
    {
        TutorialManagerSaveData saveData = new TutorialManagerSaveData();

        saveData.StartedGame = HasStartedGame;
        saveData.FirstCrab = HasUpgradedFirstCrab;
        saveData.TenCrab = HasUpgradedTenCrab;
        saveData.FirstQueen = HasUnlockedFirstQueen;
        saveData.FirstPowerUp = HasUnlockedFirstPowerUp;
        saveData.FirstBossExpired = HasFirstBossTimerExpired;
        saveData.FirstRelic = HasFirstRelic;
        saveData.FirstFairy = HasFirstFairy;
        saveData.FirstPrestige = HasFirstPrestige;
        saveData.FirstEvolution = HasFirstEvolution;
        saveData.FirstTalent = HasFirstTalent;
        saveData.GiftedGold = HasGiftedMassiveGold;
        saveData.FirstCrystal = HasFirstCrystal;
        saveData.SkillTree = HasEnteredSkillTree;
        saveData.FirstTournamentAvailable = HasFirstTournamentAvailable;
        saveData.FirstTournamentJoin = HasFirstTournamentJoined;
        saveData.RemindVipSubscription = HasRemindVipSubscription;
        saveData.GeneLabUnlock = HasGeneLabUnlocked;
        saveData.CoopUnlock = HasCoopUnlocked;
        saveData.DgnUnlock = HasDailyDungeonUnlocked;
        saveData.FirstDgn = HasFirstDailyDungeon;
        saveData.FirstJade = HasFirstMonthlyEventAvailable;

        return JsonConvert.SerializeObject(saveData);
    }

    /// <summary>
    /// Restores the flags from JSON, then adjusts them from live game state and from versionNumber
    /// before unsubscribing the finished handlers. The adjustments read PowerUpManager,
    /// CrystalManager and PlayerSystem, so those must hold their loaded values when this runs.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        TutorialManagerSaveData saveData = JsonConvert.DeserializeObject<TutorialManagerSaveData>(dataString);

        HasStartedGame = saveData.StartedGame;
        HasUpgradedFirstCrab = saveData.FirstCrab;
        // A saved evolution means the level-ten reminder is treated as done, whatever TenCrab
        // says.
        if (!saveData.FirstEvolution)
        {
            HasUpgradedTenCrab = saveData.TenCrab;
        }
        else
        {
            HasUpgradedTenCrab = true;
        }
        HasUnlockedFirstQueen = saveData.FirstQueen;
        HasUnlockedFirstPowerUp = saveData.FirstPowerUp;
        HasFirstBossTimerExpired = saveData.FirstBossExpired;
        HasFirstRelic = saveData.FirstRelic;
        HasFirstFairy = saveData.FirstFairy;
        HasFirstPrestige = saveData.FirstPrestige;
        HasFirstEvolution = saveData.FirstEvolution;
        HasFirstTalent = saveData.FirstTalent;
        HasGiftedMassiveGold = saveData.GiftedGold;
        HasFirstCrystal = saveData.FirstCrystal;
        HasEnteredSkillTree = saveData.SkillTree;
        HasFirstTournamentAvailable = saveData.FirstTournamentAvailable;
        HasFirstTournamentJoined = saveData.FirstTournamentJoin;
        HasRemindVipSubscription = saveData.RemindVipSubscription;
        HasGeneLabUnlocked = saveData.GeneLabUnlock;
        HasCoopUnlocked = saveData.CoopUnlock;
        HasDailyDungeonUnlocked = saveData.DgnUnlock;
        HasFirstDailyDungeon = saveData.FirstDgn;
        HasFirstMonthlyEventAvailable = saveData.FirstJade;

        // A power up already levelled or a crystal already owned counts as seen, even if its flag
        // was saved as false.
        if (!HasUnlockedFirstPowerUp && MonoSingleton<PowerUpManager>.Instance.powerUps[0].level > 0)
        {
            HasUnlockedFirstPowerUp = true;
        }
        if (!HasFirstCrystal && MonoSingleton<CrystalManager>.Instance.TotalCrystalCount > 0)
        {
            HasFirstCrystal = true;
        }
        // Saves with a version below 6 clear the skill tree flag, and below 27 the coop flag, so
        // those prompts can show again.
        if (versionNumber < 6)
        {
            HasEnteredSkillTree = false;
        }
        if (versionNumber < 11)
        {
            // Skip fairy tutorial if fairy has already been probed before
            HasFirstFairy = true;
        }
        if (versionNumber < 27)
        {
            HasCoopUnlocked = false;
        }
        // For versions below 40, players already prestiged or past the daily dungeon requirement
        // get it marked unlocked without the pointer prompt.
        if (versionNumber < 40)
        {
            if (PlayerSystem.Instance.PrestigeCount > 0 || PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.dailyDungeonProgressRequirement)
            {
                HasDailyDungeonUnlocked = true;
            }
        }

        // Runs last, so the unsubscribing sees every adjustment above.
        PostLoadChecking();
    }

    #endregion

    #region Debug Mod
    /// <summary>
    /// Debug helper that clears the jade flag and subscribes both sources again. The guard prevents
    /// a second subscription while the flag is already false.
    /// </summary>
    public void ResetFirstMonthlyEventTutorial()
    {
        if (HasFirstMonthlyEventAvailable)
        {
            HasFirstMonthlyEventAvailable = false;

            PlayerSystem.Instance.OnProgressUpdated += CheckFirstMonthlyEvent;
            MonoSingleton<UIManager>.Instance.ancientScarabButton.OnClick += CheckFirstMonthlyEvent;
        }
    }
    #endregion
}
