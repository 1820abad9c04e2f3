/*
 * Runs a monthly-event popup with two screens: a jade scarab screen and a bingo board behind
 * sliding doors. ShowPopUp starts EnterJadeScreenRoutine, which slides the board up, brings the
 * king mount into the UI and pauses the game. PrepareBeforeShowPopUp picks PREPARE or WAR from
 * event state, then sets texts, timers and tutorial prompts, and Update counts the phase time down
 * each frame. The door sequences switch screens. HidePopUp waits for any animation, then
 * LeavePopupRoutine reverses the entry and resumes the game. The isRunningAnimation flag is shared
 * by all of these and gates the close, back and enter-bingo buttons.
 */
using Evmevan;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class AncientScarabPopup : PopUp
{
    /// <summary>
    /// Root of the jade screen; Init switches it on as the default screen.
    /// </summary>
    [Header("AncientJadeUi")] [Space(1f)] public GameObject ancientJadeContent;

    public tk2dSprite silhouette;
    public tk2dTextMesh infoTextTitle;
    public tk2dTextMesh infoTextDesc;

    public ParticleExplosionEffect effect;
    public Transform framePieceCenterHolderTransform;
    public ParticleSystem summonScarabEffect;
    public SpriteButton scarabTriggerButton;
    public tk2dTextMesh instructionText;

    [Space(5f)] [Header("Button")] public SpriteButton enterBingoButton;

    public tk2dTextMesh pointsText;
    public GameObject waitForTapEffectObject;
    public AncientJadeProgressBarUi jadeProgressBarUi;
    public Transform effectTransform;

    [Space(5f)] public GameObject containerForAnim;

    public GameObject centerPieceParent;
    public tk2dTiledSprite doorLeft;
    public tk2dTiledSprite doorRight;
    public SpriteRenderer jadeShadow;
    /// <summary>
    /// Serialized, but UpdatePhaseState overwrites it before each show. Nearly every text, timer
    /// and tutorial branch reads it.
    /// </summary>
    [SerializeField] private Phase currentPhase;

    [Header("PhaseUi")] public tk2dTextMesh phaseText;

    //This is 2nd phasetext that is below canvas used for BingoBoardOnly
    [FormerlySerializedAs("phaseText2")] public tk2dTextMesh phaseTimeBingoBoard;

    public tk2dTextMesh timeleftText;
    /// <summary>
    /// Colours for the phase label: color_phase1 in PREPARE, color_phase2 in WAR.
    /// </summary>
    public Color color_phase1;
    public Color color_phase2;

    [Header("Info")] public ToggleSpriteButton infoButton;

    public GameObject infoContent;
    public ToggleSpriteButton storyInfoButton;
    public GameObject storyInfoContent;
    public SpriteButton storyCloseButton;

    [Space(1f)] public SpriteButton buyScarabButton;


    /// <summary>
    /// Tracks which screen is in front. LeavePopupRoutine reads it to decide whether the doors must
    /// close before the board leaves.
    /// </summary>
    private AncientScarabPopup.Screen _uiScreen;

    private AncientScarabPopup.Screen UiScreen
    {
        get { return _uiScreen; }
        // Every assignment also pushes the mini popup option to the bingo content, so it is on
        // only while the bingo screen is in front.
        set
        {
            this.SetMiniPopupOption(value == Screen.BINGO);


            this._uiScreen = value;
        }
    }

    [Space(10f)] [Header("BingoContent")] public GameObject ancientBingoContent;

    public AncientBingoUI bingoContent;
    public SpriteRenderer bingoShadow;

    [Header("Common")] public GameObject block;

    public GameObject animateContainer;

    [Header("Shadow")] public tk2dSlicedSprite shadowSliceOverlay;

    /// <summary>
    /// Faded together by ToggleShadow. ToggleJadeTopTile also moves element 1 in depth, so the
    /// array needs at least two entries.
    /// </summary>
    public SpriteRenderer[] shadowRenderers;

    [Header("TopTiles")] public tk2dTiledSprite jadeTopTile;

    public tk2dTiledSprite bingoTopTile;

    [Header("MemoryRune")] public tk2dSprite burstRuneSprite;

    /// <summary>
    /// MemoryRuneSequence reassigns this field to shuffled results, so its order changes each time
    /// the sequence is built.
    /// </summary>
    public tk2dSprite[] burstRuneSprites;

    /// <summary>
    /// Slide times for the board. UpdatePhaseObjects replaces them: 0.4 s both ways in PREPARE, 0.6
    /// s in and 0.5 s out in WAR.
    /// </summary>
    private float enterBoardTime = 0.6f;
    private float leaveBoardTime = 0.5f;

    /// <summary>
    /// False while any enter, leave or door sequence is playing.
    /// </summary>
    public bool IsPopupReady
    {
        get { return !this.isRunningAnimation; }
    }

    private void SetMiniPopupOption(bool isEnabled)
    {
        this.bingoContent.SetMiniPopupOption(isEnabled);
    }

    /// <summary>
    /// Seconds until the current phase's event ends. UpdateRemainingTime sets it from server time
    /// and Update lowers it by the frame delta.
    /// </summary>
    private double timeRemaining = 0d;
    private bool isUpdating = false;
    /// <summary>
    /// Set at the start of every enter, leave and door sequence and cleared in their completions.
    /// While it is set, close, back and enter-bingo clicks are ignored and HidePopUp waits.
    /// </summary>
    private bool isRunningAnimation;
    /// <summary>
    /// Result of CheckIfEligible. It chooses between the war texts and the locked texts and decides
    /// whether the summon prompt appears.
    /// </summary>
    private bool hasJoinedEvent = false;

    private bool isInfoContentOpen = false;
    private bool isStoryInfoContentOpen = false;

    /// <summary>
    /// Used for every door tween and as the WAR board entry time.
    /// </summary>
    private const float OPENCLOSEDOORDURATION = 0.6f;

    private const string TEXTID_PHASE1 = "ui_text_ancient_phase_collection";
    private const string TEXTID_INFOTITLE_PHASE1 = "ui_text_ancient_collection_info_title";
    private const string TEXTID_INFODESC_PHASE1 = "ui_text_ancient_collection_info_desc";

    private const string TEXTID_PHASE2 = "ui_text_ancient_phase_war";
    private const string TEXTID_INFOTITLE_PHASE2 = "ui_text_ancient_war_info_title";
    private const string TEXTID_INFODESC_PHASE2 = "ui_text_ancient_war_info_desc";

    private const string TEXTID_TIMELEFT_PHASE1_WORDS = "ui_text_ancient_timeleft_collection_words";
    private const string TEXTID_TIMELEFT_PHASE1_NUMBERS = "ui_text_ancient_timeleft_collection_number";
    private const string TEXTID_TIMELEFT_PHASE2_WORDS = "ui_text_ancient_timeleft_war_words";
    private const string TEXTID_TIMELEFT_PHASE2_NUMBERS = "ui_text_ancient_timeleft_war_number";

    private const string TEXTID_INFOTITLE_LOCKED = "ui_text_ancient_locked_info_title";
    private const string TEXTID_INFODESC_LOCKED = "ui_text_ancient_locked_info_desc";
    private const string TEXTID_TIMELEFT_LOCKED_WORDS = "ui_text_ancient_timeleft_locked_words";
    private const string TEXTID_TIMELEFT_LOCKED_NUMBERS = "ui_text_ancient_timeleft_locked_number";

    /// <summary>
    /// Filled on first use by ToggleBuyScarabPopup and reused afterwards.
    /// </summary>
    private PopUp buyPopupRef;

    /// <summary>
    /// Nothing is wired when the base Init fails; in that case false is returned and no handler is
    /// attached.
    /// </summary>
    public override bool Init()
    {
        if (base.Init())
        {
            //init jade ui as default
            ancientJadeContent.SetActiveWithCheck(true);


            infoButton.OnClick += InfoButtonHandler;
            storyInfoButton.OnClick += StoryInfoButtonHandler;
            storyCloseButton.OnClick += CloseStoryInfo;
            buyScarabButton.OnClick += OpenBuyScarabPopup;
            scarabTriggerButton.OnClick += ScarabTriggerButtonClickHandler;
            enterBingoButton.OnClick += EnterBingoScreenButtonHandler;

            bingoContent.backButton.OnClick += BackToJadeButtonHandler;

            // Keeps the points label current whenever the skill manager reports a change, even
            // outside the popup's own flows.
            MonoSingleton<MonthlySkillManager>.Instance.OnSkillPointsUpdated += this.UpdatePointsText;

            // Closes both info panels so each panel, its toggle sprite and its open flag agree
            // from the start.
            ToggleAllInfo(false);

            //jade progress bar
            this.bingoContent.Init();

            this.jadeProgressBarUi.InitProgressBar();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Summons only when the player has joined the war phase without a mount. HasKingMount is set
    /// before the sequence starts, so the condition already fails while the animation plays. The
    /// completion restores the jade UI, refreshes the phase texts and re-evaluates the instruction
    /// text.
    /// </summary>
    private void ScarabTriggerButtonClickHandler()
    {
        //summon jade beetle automatically. Click anywhere
        if (this.hasJoinedEvent && !MonoSingleton<KingMountManager>.Instance.HasKingMount)
        {
            MonoSingleton<KingMountManager>.Instance.HasKingMount = true;
            this.PlaySummonJadeBeetleSequence(() => { this.ToggleJadeUIComponents(true); this.UpdatePhaseDependencies(); this.PrepareBeforeSummonOrSeal(); });
        }

        // The trigger is hidden and the back button comes back whether or not a summon started,
        // undoing what UpdatePhaseUi set.
        this.scarabTriggerButton.gameObject.SetActiveWithCheck(false);
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
    }

    protected override void PrepareBeforeShowPopUp()
    {
        base.PrepareBeforeShowPopUp();

        // Must run before PrepareBeforeSummonOrSeal, because it sets currentPhase and
        // hasJoinedEvent, which that method reads.
        this.UpdatePhaseState();

        this.bingoContent.OnPreparePopup();


        this.enterBingoButton.IsEnabled = true;

        UpdatePointsText();
        ToggleJadeTopTile(true);
        ToggleBingoTopTile(true);
        // skipTween leaves the jade shadow alone here. ToggleShadow with 0 sets the shadows
        // instantly so the entry routine can fade them in.
        ToggleJadeScreenUI(true, true);
        ToggleBingoScreenUI(false);
        ToggleShadow(false, 0f);

        this.PrepareBeforeSummonOrSeal();


        // Starts the per-frame countdown in Update.
        this.isUpdating = true;
    }

    /// <summary>
    /// Decides whether the jade UI is hidden behind a centred instruction. When the player joined
    /// the war without a mount, the summon text is shown. When no points have been collected yet
    /// and the first monthly event is available, the seal text is shown. In every other case the
    /// instruction is hidden.
    /// </summary>
    private void PrepareBeforeSummonOrSeal()
    {
        var isUnsummon = hasJoinedEvent && !MonoSingleton<KingMountManager>.Instance.HasKingMount;
        var isFirstTime = MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints == 0 &&
                          MonoSingleton<TutorialManager>.Instance.HasFirstMonthlyEventAvailable;

        if (isUnsummon || isFirstTime)
        {
            ToggleJadeUIComponents(false);
            //text in middle of the screen will change depending on the interactive function
            SwitchInstructionText(isUnsummon);
            this.instructionText.gameObject.SetActiveWithCheck(true);
        }
        else
        {
            this.instructionText.gameObject.SetActiveWithCheck(false);
        }
    }

    /// <summary>
    /// True only in WAR with at least one collected skill point, so in PREPARE it is always false.
    /// </summary>
    private bool CheckIfEligible()
    {
        if (this.currentPhase == Phase.WAR &&
            MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The label is written before the decrement. Once timeRemaining is at or below zero the label
    /// shows the zero-time string and updates stop. Example: at 0.01 s the label still shows time,
    /// the decrement takes it negative, and the next frame shows zeros and ends the loop.
    /// </summary>
    private void Update()
    {
        if (this.isUpdating)
        {
            this.UpdateTimeLeft();
            if (this.timeRemaining <= 0d)
            {
                this.isUpdating = false;
            }

            this.timeRemaining -= Time.deltaTime;
        }
    }

    /// <summary>
    /// The base show is always silent. The entry animation is not restarted while another animation
    /// is running.
    /// </summary>
    public override void ShowPopUp(bool isSilent = false)
    {
        //Always silent
        base.ShowPopUp(isSilent: true);

        //Play animation
        if (!this.isRunningAnimation)
        {
            StartCoroutine(EnterJadeScreenRoutine());
        }
    }

    public override void CancelPopUp()
    {
        base.CancelPopUp();
    }

    //Experience points
    private void UpdateSkillProgress()
    {
        if (MonoSingleton<MonthlyLevelManager>.Instance.NewLevelCount > 0 &&
            this.currentPhase == Phase.PREPARE) //Update level but wait till after visiting bingo phase
        {
            this.PlayPointsEffect(MonoSingleton<MonthlyLevelManager>.Instance.NewLevelCount);
        }
        else //Update level right away
        {
            this.UpdatePointsText();
        }
    }

    /// <summary>
    /// Input stays blocked until the particles arrive. One particle is spawned per new level and
    /// flies from effectTransform to the points label. The completion clears the pending levels
    /// before redrawing the label.
    /// </summary>
    private void PlayPointsEffect(int particleCount)
    {
        this.ToggleBlock(true);
        effect.ParticlePool = MonoSingleton<ObjectPoolManager>.Instance.GetPool("JadeParticle");
        effect.explosionForce = 200f;
        effect.particleAmount = particleCount;
        effect.particleDestination = this.pointsText.transform;
        effect.transform.position = effectTransform.position;

        effect.PlayEffect(delegate
        {
            this.jadeProgressBarUi.ClearNewLevels();
            this.UpdatePointsText();

            this.ToggleBlock(false);
        });
    }

    /// <summary>
    /// A total of zero or below leaves the label blank rather than showing 0.
    /// </summary>
    private void UpdatePointsText()
    {
        var points = MonoSingleton<MonthlySkillManager>.Instance.SkillPoints;
        if (points > 0) this.pointsText.SetText(points.ToString());
        else this.pointsText.SetText(string.Empty);
    }

    /// <summary>
    /// Gives the single free point only when no mount is summoned, no point has been collected yet
    /// and the first monthly event is available. The analytics event pads the collected count to
    /// three digits, so 1 becomes 001.
    /// </summary>
    private void CheckFreeSkillPoint()
    {
        if (!MonoSingleton<KingMountManager>.Instance.HasKingMount && //Make sure unsummon has been played
            MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints == 0 &&
            MonoSingleton<TutorialManager>.Instance.HasFirstMonthlyEventAvailable) //Only gift first skill
        {
            MonoSingleton<MonthlySkillManager>.Instance.AddSkillPoints(1);
            MonoSingleton<MonthlySkillManager>.Instance.ActivateNextSkill();
            MonoSingleton<UIManager>.Instance.ancientScarabButton.UpdateAlertText();

            //Upate analytics
            AnalyticsManager.SendDesignEvent(
                $"Events:{MonoSingleton<MonthlySkillManager>.Instance.CurrentUniqueEventCode}:Collected:{MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints.ToString("D3")}");
        }
    }

    //Main UI update
    private void UpdatePhaseState()
    {
        var phase = currentPhase;

        // An active MONTHLY_GENE event means PREPARE; any other state is treated as WAR.
        if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive("MONTHLY_GENE", false))
        {
            //Preparing Phase
            phase = Phase.PREPARE;
        }
        else
        {
            phase = Phase.WAR;
        }

        this.currentPhase = phase;

        //Check if player is eligible
        this.hasJoinedEvent = CheckIfEligible();

        UpdatePhaseDependencies();
    }


    //Set text, color, infoBox
    private void UpdatePhaseDependencies()
    {
        UpdatePhaseText();

        UpdateRemainingTime();

        UpdatePhaseUi();

        UpdatePhaseObjects();
    }

    /// <summary>
    /// The buy button is shown only in PREPARE; the board slide timings are set here per phase.
    /// </summary>
    private void UpdatePhaseObjects()
    {
        //Jade beetle
        if (currentPhase == Phase.PREPARE)
        {
            buyScarabButton.gameObject.SetActiveWithCheck(true);

            enterBoardTime = 0.4f;
            leaveBoardTime = 0.4f;
        }
        else if (currentPhase == Phase.WAR)
        {
            buyScarabButton.gameObject.SetActiveWithCheck(false);

            enterBoardTime = OPENCLOSEDOORDURATION;
            leaveBoardTime = 0.5f;
        }
    }

    /// <summary>
    /// In PREPARE the label is always shown with the collection texts. In WAR the info box shows
    /// the war texts or the locked texts depending on hasJoinedEvent, and the label is visible only
    /// for joined players.
    /// </summary>
    private void UpdatePhaseText()
    {
        //TITLE
        //BOTTOM BOX
        if (currentPhase == Phase.PREPARE)
        {
            phaseText.gameObject.SetActiveWithCheck(true);
            phaseText.SetText(Language.Get(TEXTID_PHASE1));
            phaseText.color = color_phase1;
            infoTextTitle.SetText(Language.Get(TEXTID_INFOTITLE_PHASE1));
            infoTextDesc.SetText(Language.Get(TEXTID_INFODESC_PHASE1));
        }
        else if (currentPhase == Phase.WAR)
        {
            if (hasJoinedEvent)
            {
                infoTextTitle.SetText(Language.Get(TEXTID_INFOTITLE_PHASE2));
                infoTextDesc.SetText(Language.Get(TEXTID_INFODESC_PHASE2));
            }
            else
            {
                infoTextTitle.SetText(Language.Get(TEXTID_INFOTITLE_LOCKED));
                infoTextDesc.SetText(Language.Get(TEXTID_INFODESC_LOCKED));
            }

            phaseText.SetText(Language.Get(TEXTID_PHASE2));
            phaseText.color = color_phase2;

            phaseText.gameObject.SetActiveWithCheck(hasJoinedEvent);
        }
    }

    /// <summary>
    /// PREPARE counts down to the MONTHLY_GENE event end and WAR to the MONTHLY event end; any
    /// other value falls back to MONTHLY_GENE.
    /// </summary>
    private void UpdateRemainingTime()
    {
        EventsManager.Event phaseEvent = null;
        if (this.currentPhase == Phase.PREPARE)
        {
            phaseEvent = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY_GENE");
        }
        else if (this.currentPhase == Phase.WAR)
        {
            phaseEvent = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY");
        }
        else
        {
            phaseEvent = MonoSingleton<EventsManager>.Instance.GetEventByEventCode("MONTHLY_GENE");
        }

        // Example: an end 2 days and 1 hour after server time gives 176400 seconds. The label is
        // refreshed at once instead of waiting for Update.
        this.timeRemaining = ((phaseEvent.endDate - MonoSingleton<TimeManager>.Instance.ServerUtcTime)).TotalSeconds;
        this.UpdateTimeLeft();
    }

    /// <summary>
    /// The progress bar shows only in PREPARE. Then one of three cases applies. In WAR, with points
    /// collected but no mount, the tap trigger is shown. When no points have been collected yet and
    /// the first monthly event is available, the seal tutorial starts. Otherwise the silhouette
    /// simply follows HasKingMount. The first two cases disable the back button until they finish.
    /// </summary>
    private void UpdatePhaseUi()
    {
        if (this.currentPhase == Phase.PREPARE)
        {
            this.jadeProgressBarUi.gameObject.SetActiveWithCheck(true);
        }
        else if (this.currentPhase == Phase.WAR)
        {
            this.jadeProgressBarUi.gameObject.SetActiveWithCheck(false);
        }

        if (MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints > 0 &&
            !MonoSingleton<KingMountManager>.Instance.HasKingMount && this.currentPhase == Phase.WAR
        ) //TUTORIAL Unsummon jade beetle during WAR
        {
            this.silhouette.gameObject.SetActiveWithCheck(false);
            this.scarabTriggerButton.gameObject.SetActiveWithCheck(true);
            MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;
        }
        else if (MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints == 0 &&
            MonoSingleton<TutorialManager>.Instance.HasFirstMonthlyEventAvailable
        ) //First time tutorial
        {
            this.silhouette.gameObject.SetActiveWithCheck(true);
            this.scarabTriggerButton.gameObject.SetActiveWithCheck(false);
            MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;

            // Disabling the back button ensures the tutorial finishes. The completion unsummons
            // the mount, recomputes eligibility, and then refreshes the instruction text.
            this.PlayUnsummonJadeBeetleSequence(
                delegate
                {
                    // The back button comes back once the sequence has played.
                    MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
                    this.ToggleJadeUIComponents(true);
                    this.UpdatePhaseDependencies();
                    MonoSingleton<KingMountManager>.Instance.UnsummonKingMount();
                    this.hasJoinedEvent = CheckIfEligible();

                    //Still call after to update UI
                    this.PrepareBeforeSummonOrSeal();
                });

            return;
        }
        else //Normal Case
        {
            if (MonoSingleton<KingMountManager>.Instance.HasKingMount)
            {
                silhouette.gameObject.SetActiveWithCheck(true);
            }
            else
            {
                silhouette.gameObject.SetActiveWithCheck(false);
            }

            this.scarabTriggerButton.gameObject.SetActiveWithCheck(false);
        }
    }

    /// <summary>
    /// Toggles only the info panel; the story panel keeps its state.
    /// </summary>
    private void InfoButtonHandler()
    {
        if (!isInfoContentOpen)
        {
            InfoToggle(true);
        }
        else
        {
            InfoToggle(false);
        }
    }

    /// <summary>
    /// Opening the story panel closes the info panel first, so at most one of the two is open.
    /// </summary>
    private void StoryInfoButtonHandler()
    {
        if (!isStoryInfoContentOpen)
        {
            InfoToggle(false);
            StoryInfoToggle(true);
            isStoryInfoContentOpen = true;
        }
        else
        {
            StoryInfoToggle(false);
            isStoryInfoContentOpen = false;
        }
    }

    private void CloseStoryInfo()
    {
        StoryInfoToggle(false);
        isStoryInfoContentOpen = false;
    }

    /// <summary>
    /// Both info panels are always closed. Without skipTween the jade shadow fades over 0.1 s.
    /// Activating the screen also reruns UpdateSkillProgress, which can start the level particle
    /// effect.
    /// </summary>
    private void ToggleJadeScreenUI(bool isActive, bool skipTween = false)
    {
        containerForAnim.SetActive(isActive);
        ToggleAllInfo(false);

        if (!skipTween)
        {
            jadeShadow.DOToAlpha(isActive ? 1 : 0, 0.1f);
        }

        if (isActive)
        {
            this.UpdateSkillProgress(); //Always update
        }
    }

    /// <summary>
    /// Hides or restores all jade screen chrome, including the close button, around the summon and
    /// seal tutorials. Disabling enterBingoButton keeps the doors from opening while a tutorial
    /// runs.
    /// </summary>
    private void ToggleJadeUIComponents(bool isActive)
    {
        this.ToggleUIOnBeetle(isActive);

        //Info
        infoButton.gameObject.SetActiveWithCheck(isActive);
        storyInfoButton.gameObject.SetActiveWithCheck(isActive);
        ToggleAllInfo(false);

        phaseText.gameObject.SetActiveWithCheck(isActive);
        timeleftText.gameObject.SetActiveWithCheck(isActive);
        closeButton.gameObject.SetActiveWithCheck(isActive);

        //Buy button
        buyScarabButton.gameObject.SetActiveWithCheck(isActive);

        //Jade projress bar
        jadeProgressBarUi.gameObject.SetActiveWithCheck(isActive);

        enterBingoButton.IsEnabled = isActive;
    }

    private void ToggleUIOnBeetle(bool isActive)
    {
        this.pointsText.gameObject.SetActiveWithCheck(isActive);
        waitForTapEffectObject
            .SetActiveWithCheck(
                isActive); //This only have to be toggle when first time at the screen. Pointless to keep turning it on every time you exit and enter.
    }

    /// <summary>
    /// Switches bingo interaction and fades its shadow over 0.1 s.
    /// </summary>
    private void ToggleBingoScreenUI(bool isActive)
    {
        this.bingoContent.IsEnabled = isActive;
        this.bingoShadow.DOToAlpha(isActive ? 1 : 0, 0.1f);
    }

    //OPEN CLOSE BOARD
    private void PlayOpenDoorSequence()
    {
        this.isRunningAnimation = true;

        UiScreen = Screen.BINGO;

        this.ToggleBlock(true);

        this.ToggleJadeScreenUI(false);
        this.ToggleBingoScreenUI(true);
        this.ToggleBingoTopTile(true);
        this.ToggleJadeTopTile(false, 1f);

        var sequence = DOTween.Sequence();

        sequence.AppendCallback(delegate
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.DOOR_OPEN_CLOSE);
        });

        sequence.Insert(0f, doorLeft.transform.DOLocalMoveX(-1200f, OPENCLOSEDOORDURATION));
        sequence.Insert(0f, doorRight.transform.DOLocalMoveX(1200f, OPENCLOSEDOORDURATION));
        sequence.Insert(0f, centerPieceParent.transform.DOLocalMoveX(-1200f, OPENCLOSEDOORDURATION));
        sequence.Join(
            MonoSingleton<KingMountManager>.Instance.KingMountTransform.DOLocalMoveX(-1200f, OPENCLOSEDOORDURATION));
        sequence.SetEase(Ease.InCubic);


        sequence.OnComplete(delegate
        {
            this.ToggleJadeScreenUI(false);
            this.ToggleBlock(false);
            this.isRunningAnimation = false;
        });
    }

    /// <summary>
    /// Restores the jade top tile and shadow, then closes the doors. When closeAll is false the
    /// jade UI comes back without a tween. When it is true the jade shadow fades out instead. Bingo
    /// UI, input block and the animation flag are cleared before the callback runs.
    /// </summary>
    private void PlayCloseDoorSequence(bool closeAll = false, System.Action callback = null)
    {
        this.isRunningAnimation = true;

        UiScreen = Screen.ANCIENTSCARAB;

        this.ToggleBlock(true);

        jadeShadow.DOToAlpha(1, 0.1f);

        ToggleBingoTopTile(false, 0.1f);
        ToggleJadeTopTile(true, 0.1f);

        PlayCloseDoorSequence().OnComplete(delegate
        {
            if (!closeAll)
            {
                ToggleJadeScreenUI(true, true);
            }
            else
            {
                this.jadeShadow.DOToAlpha(0, 0.1f);
            }

            this.ToggleBingoScreenUI(false);
            this.ToggleBlock(false);
            this.isRunningAnimation = false;

            callback?.Invoke();
        });
    }

    /// <summary>
    /// Builds only the door tweens back to x = 0 with an InOutCubic ease. It changes no flags or
    /// UI, so LeavePopupRoutine can await it directly.
    /// </summary>
    private Sequence PlayCloseDoorSequence()
    {
        var sequence = DOTween.Sequence();
        sequence.AppendCallback(delegate
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.DOOR_OPEN_CLOSE);
        });

        sequence.Insert(0f, doorLeft.transform.DOLocalMoveX(0, OPENCLOSEDOORDURATION));
        sequence.Insert(0f, doorRight.transform.DOLocalMoveX(0, OPENCLOSEDOORDURATION));
        sequence.Insert(0f, centerPieceParent.transform.DOLocalMoveX(0, OPENCLOSEDOORDURATION));
        sequence.Join(MonoSingleton<KingMountManager>.Instance.KingMountTransform.DOLocalMoveX(0,
            OPENCLOSEDOORDURATION));
        sequence.SetEase(Ease.InOutCubic);

        return sequence;
    }

    //Enter Jade Screen
    private IEnumerator EnterJadeScreenRoutine()
    {
        this.isRunningAnimation = true;

        UiScreen = Screen.ANCIENTSCARAB;

        this.ToggleBingoScreenUI(false);


        this.ToggleBlock(true);
        this.animateContainer.transform.SetPositionY(-2400f);

        Sequence kingMountSwitchSeq = null;
        if (MonoSingleton<KingMountManager>.Instance.HasKingMount)
        {
            if (MonoSingleton<UIManager>.Instance.CheckIsMenuOpen())
            {
                MonoSingleton<UIManager>.Instance.HideMenu();
            }

            if (MonoSingleton<KingMountManager>.Instance.IsAttacking)
            {
                yield return MonoSingleton<KingMountManager>.Instance.Pause();
            }

            if (this.currentPhase == Phase.WAR)
            {
                kingMountSwitchSeq = MonoSingleton<KingMountManager>.Instance.SwitchToUiSequence();
            }
        }

        this.ToggleShadow(true, 0.5f);
        ToggleUIOnBeetle(false);

        //Jade Beetle didn't meet requirement (You have never get monthly token before)
        if (MonoSingleton<KingMountManager>.Instance.HasKingMount &&
            MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints == 0)
        {
            //Select crab; disperse particle; update UI on mount, set position
            MonoSingleton<KingMountManager>.Instance.UnsummonKingMount();
            MonoSingleton<KingMountManager>.Instance.IsKingMountActive = true;
            MonoSingleton<KingMountManager>.Instance.ToggleKingCrabVisible(false);
            MonoSingleton<KingMountManager>.Instance.ToggleMountLightningPoints(false);

            MonoSingleton<KingMountManager>.Instance.SwitchToUiSequence().Complete(true);
            MonoSingleton<KingMountManager>.Instance.LandSequence().Complete(true);
            MonoSingleton<KingMountManager>.Instance.ShellSequence().Complete(true);

            //Director set position
            MonoSingleton<KingMountManager>.Instance.KingMountTransform.SetPositionX(0);
            MonoSingleton<KingMountManager>.Instance.KingMountTransform.SetPositionY(-2400);

            //Move it up
            MonoSingleton<KingMountManager>.Instance.KingMountTransform.DOMoveY(0, this.enterBoardTime);

            kingMountSwitchSeq = null;
        }

        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.DOOR_OPEN_CLOSE);
        yield return this.animateContainer.transform.DOMoveY(0, this.enterBoardTime).WaitForCompletion();
        if (kingMountSwitchSeq != null)
        {
            yield return kingMountSwitchSeq.WaitForCompletion();
            yield return MonoSingleton<KingMountManager>.Instance.LandSequence().WaitForCompletion();
        }

        this.ToggleBlock(false);
        this.ToggleJadeScreenUI(true);
        this.ToggleUIOnBeetle(true);

        //Stop game when enter popup
        MonoSingleton<GameManager>.Instance.PauseGame();

        this.isRunningAnimation = false;
        yield return 0;
    }

    /// <summary>
    /// Closing mid-animation is ignored so the enter and leave routines are never interleaved.
    /// </summary>
    protected override void CloseButtonClickHandler()
    {
        if (this.isRunningAnimation)
        {
            return;
        }

        base.CloseButtonClickHandler();
    }

    /// <summary>
    /// WaitUntil checks the flag once per frame, then runs the action.
    /// </summary>
    private IEnumerator RunWhenAnimationFinishes(System.Action action)
    {
        yield return new WaitUntil(() => !this.isRunningAnimation);
        action?.Invoke();
    }


    /// <summary>
    /// From the bingo screen the doors close first; UiScreen is reset only on the other path. In
    /// WAR with a mount, the fly sequence plays before the board leaves. The game resumes and input
    /// unblocks while the board is still sliding to y = -2300. After that, the mount switches back
    /// to gameplay. onComplete runs last.
    /// </summary>
    private IEnumerator LeavePopupRoutine(System.Action onComplete = null)
    {
        this.isRunningAnimation = true;

        this.ToggleBlock(true);

        ToggleAllInfo(false);
        ToggleUIOnBeetle(false);

        //Bring me back from hell
        if (UiScreen == Screen.BINGO)
        {
            yield return this.PlayCloseDoorSequence().WaitForCompletion();
        }
        else
        {
            UiScreen = Screen.ANCIENTSCARAB;
        }

        //Crab enters to kill you, quickly.
        if (MonoSingleton<KingMountManager>.Instance.HasKingMount && this.currentPhase == Phase.WAR)
        {
            yield return MonoSingleton<KingMountManager>.Instance.kingMount.FlySequence().WaitForCompletion();
        }

        this.ToggleShadow(false, 0.5f);
        MonoSingleton<GameManager>.Instance.ResumeGame();

        var boardTween = this.animateContainer.transform.DOMoveY(-2300, leaveBoardTime);
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.DOOR_OPEN_CLOSE);


        this.ToggleBlock(false);

        yield return boardTween.WaitForCompletion();

        if (MonoSingleton<KingMountManager>.Instance.HasKingMount && this.currentPhase == Phase.WAR)
        {
            yield return MonoSingleton<KingMountManager>.Instance.SwitchToGameSequence().WaitForCompletion();
            MonoSingleton<KingMountManager>.Instance.InstantResume();
        }

        this.isRunningAnimation = false;
        onComplete?.Invoke();
        yield return 0;
    }

    /// <summary>
    /// Turned on for the length of each animation and turned off when it ends.
    /// </summary>
    private void ToggleBlock(bool isActive)
    {
        block.SetActive(isActive);
    }

    /// <summary>
    /// Back from bingo closes the doors without closeAll or a callback, unless an animation is
    /// running.
    /// </summary>
    private void BackToJadeButtonHandler()
    {
        if (!isRunningAnimation)
            this.PlayCloseDoorSequence(false, null);
    }

    private void EnterBingoScreenButtonHandler()
    {
        if (!isRunningAnimation)
            this.PlayOpenDoorSequence();
    }

    private void ToggleAllInfo(bool active)
    {
        this.InfoToggle(active);
        this.StoryInfoToggle(active);
    }

    /// <summary>
    /// The toggle sprite is enabled only while the panel is closed, and the open flag follows.
    /// </summary>
    private void InfoToggle(bool active)
    {
        infoContent.gameObject.SetActive(active);
        infoButton.buttonToggleSprite.IsEnabled = !active;
        isInfoContentOpen = active;
    }

    /// <summary>
    /// Public entry that closes everything and then opens the story panel.
    /// </summary>
    public void ShowStoryInfoContent()
    {
        ToggleAllInfo(false);
        StoryInfoToggle(true);
    }

    private void StoryInfoToggle(bool active)
    {
        storyInfoContent.gameObject.SetActive(active);
        storyInfoButton.buttonToggleSprite.IsEnabled = !active;
        isStoryInfoContentOpen = active;
    }

    /// <summary>
    /// Both time labels always get the same string. When server time is unsynced, or no time
    /// remains, the TimeErrorString placeholder is shown.
    /// </summary>
    private void UpdateTimeLeft()
    {
        string result = string.Empty;

        if (!MonoSingleton<TimeManager>.Instance.IsServerTimeSync)
        {
            result = TimeErrorString();
        }
        else
            if (this.timeRemaining > 0d)
        {
            result = this.SecondsToHourMinutesStringCustom(this.timeRemaining);
        }
        else
        {
            result = TimeErrorString();
        }

        this.timeleftText.SetText(result);
        this.phaseTimeBingoBoard.SetText(result);
    }

    /// <summary>
    /// Format arguments are the three time parts, the highlight colour code and the white colour
    /// code. Unsynced time gives "--" in every part; otherwise it gives 0, 00 and 00. In WAR the
    /// locked variant is used for players who have not joined.
    /// </summary>
    public string TimeErrorString()
    {
        string textId = string.Empty;
        string formattedTime1;
        string formattedTime2;
        string formattedTime3;

        if (!MonoSingleton<TimeManager>.Instance.IsServerTimeSync)
        {
            string error = "--";
            formattedTime3 = error;
            formattedTime2 = error;
            formattedTime1 = error;
        }
        else
        {
            formattedTime1 = "0";
            formattedTime2 = formattedTime3 = "00";
        }

        if (currentPhase == Phase.PREPARE)
        {
            textId = TEXTID_TIMELEFT_PHASE1_NUMBERS;
        }
        else if (currentPhase == Phase.WAR)
        {
            textId = hasJoinedEvent ? TEXTID_TIMELEFT_PHASE2_NUMBERS : TEXTID_TIMELEFT_LOCKED_NUMBERS;
        }

        return string.Format(Language.Get(textId),
            formattedTime1,
            formattedTime2,
            formattedTime3,
            MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode(),
            Color.white.ToTk2dTextColorCode());
    }

    public string SecondsToHourMinutesStringCustom(double seconds)
    {
        Phase localPhase = this.currentPhase;
        string timeColorCode = MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor.ToTk2dTextColorCode();
        string colorEnd = Color.white.ToTk2dTextColorCode();

        string textId = string.Empty;

        // Hours are total hours, not hours within the day. For 200000 seconds this gives days 2,
        // hours 55, minutes 33 and seconds 20 for the numbers format. From three days up the words
        // format is used instead: 300000 seconds gives days 3 and remainingHours 83 - 72 = 11.
        double days = Math.Floor(seconds / 86400.0);
        double hours = Math.Floor(seconds / 3600.0);
        double minutes = Math.Floor((seconds - hours * 3600.0) / 60.0);
        double remainingSeconds = Math.Floor(seconds - hours * 3600.0 - minutes * 60.0);

        // From three days up, only days and leftover hours are shown, with the colour codes as
        // arguments 2 and 3.
        if (days >= 3.0)
        {
            if (localPhase == Phase.PREPARE)
            {
                textId = TEXTID_TIMELEFT_PHASE1_WORDS;
            }
            else if (localPhase == Phase.WAR)
            {
                textId = hasJoinedEvent ? TEXTID_TIMELEFT_PHASE2_WORDS : TEXTID_TIMELEFT_LOCKED_WORDS;
            }

            double remainingHours = hours - days * 24.0;
            if (remainingHours < 0.0)
            {
                remainingHours = 0.0;
            }

            return string.Format(Language.Get(textId), days, remainingHours, timeColorCode, colorEnd);
        }

        // Below three days, total hours are unpadded while minutes and seconds get two digits.
        // Example: 3661 seconds gives 1, 01 and 01.
        if (localPhase == Phase.PREPARE)
        {
            textId = TEXTID_TIMELEFT_PHASE1_NUMBERS;
        }
        else if (localPhase == Phase.WAR)
        {
            textId = hasJoinedEvent ? TEXTID_TIMELEFT_PHASE2_NUMBERS : TEXTID_TIMELEFT_LOCKED_NUMBERS;
        }

        return string.Format(Language.Get(textId),
            string.Format("{0:0}", hours),
            string.Format("{0:00}", minutes),
            string.Format("{0:00}", remainingSeconds),
            timeColorCode,
            colorEnd);
    }

    /// <summary>
    /// After the base handling, the overlay click closes both info panels and is passed on to the
    /// bingo content.
    /// </summary>
    protected override void OverlayClickHandler()
    {
        base.OverlayClickHandler();
        this.OnOverlayClick();
    }

    public void OnOverlayClick()
    {
        ToggleAllInfo(false);
        this.bingoContent.OnOverlayClick();
    }

    /// <summary>
    /// The overlay reaches only half of the target alpha (0.5 when active) while the renderers
    /// reach full. A duration of 0.001 s or less sets the alphas at once with no tween.
    /// </summary>
    public void ToggleShadow(bool isActive, float fadeDuration = 1f)
    {
        var alpha = isActive ? 1 : 0;

        if (fadeDuration > 0.001)
        {
            this.shadowSliceOverlay.DOToAlpha(alpha / 2f, fadeDuration);
            for (var i = 0; i < this.shadowRenderers.Length; i++)
            {
                this.shadowRenderers[i].DOToAlpha(alpha, fadeDuration);
            }
        }
        else
        {
            this.shadowSliceOverlay.SetAlpha(alpha / 2f);
            for (var i = 0; i < this.shadowRenderers.Length; i++)
            {
                this.shadowRenderers[i].SetAlpha(alpha);
            }
        }
    }

    /// <summary>
    /// DOKill stops an earlier alpha tween so quick toggles do not fight. Shadow renderer 1 moves
    /// to z = -0.9 when the jade tile is shown and to -0.01 otherwise.
    /// </summary>
    private void ToggleJadeTopTile(bool isActive, float duration = 0f)
    {
        this.jadeTopTile.DOKill();

        this.jadeTopTile.DOToAlpha(isActive ? 1 : 0, duration);


        //4===3===2===ORDER_IN_LAYER_BG_FADE_TO_BG_UI= Z_DEPTH_BG_UI
        this.shadowRenderers[1].transform.DOLocalMoveZ(isActive ? -0.9f : -0.01f, duration);
    }

    /// <summary>
    /// DOKill clears any earlier fade before the new one starts.
    /// </summary>
    private void ToggleBingoTopTile(bool isActive, float duration = 0f)
    {
        this.bingoTopTile.DOKill();

        this.bingoTopTile.DOToAlpha(isActive ? 1 : 0, duration);
    }

    /// <summary>
    /// The buy popup opens only once events are loaded from the server; otherwise the
    /// internet-required popup is shown. BringToFront uses the cached reference so the buy popup
    /// lands above this one.
    /// </summary>
    private void ToggleBuyScarabPopup(bool isActive)
    {
        if (buyPopupRef == null)
        {
            this.buyPopupRef =
                MonoSingleton<PopUpManager>.Instance.GetPopUp(PopUpManager.PopUpType.EVENTBUG_BURSTSPAWN);
        }

        if (isActive)
        {
            if (MonoSingleton<EventsManager>.Instance.IsEventLoadedFromServer)
            {
                //Show buy popup
                MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.EVENTBUG_BURSTSPAWN, false,
                    false);
                buyPopupRef.BringToFront();
            }
            else
            {
                //No internet popup
                MonoSingleton<PopUpManager>.Instance.ShowPopUp(PopUpManager.PopUpType.INTERNET_REQUIRED, false, false);
            }
        }
        else
        {
            MonoSingleton<PopUpManager>.Instance.HidePopUp(PopUpManager.PopUpType.EVENTBUG_BURSTSPAWN, false);
        }
    }

    private void OpenBuyScarabPopup()
    {
        this.ToggleBuyScarabPopup(true);
    }

    private void CloseBuyScarabPopup()
    {
        this.ToggleBuyScarabPopup(false);
    }

    /// <summary>
    /// Bingo mini popups close at once. The leave routine waits for any running animation, and the
    /// base hide is always silent whatever isSilent says.
    /// </summary>
    public override void HidePopUp(bool isSilent = false)
    {
        if (this.bingoContent.miniPopupController != null)
        {
            this.bingoContent.miniPopupController.CloseAllPopup();
        }

        StartCoroutine(RunWhenAnimationFinishes(() =>
        {
            StartCoroutine(LeavePopupRoutine(() => { base.HidePopUp(isSilent: true); }));
        }));
    }

    //NORMAL 
    private void PlaySummonJadeBeetleSequence(TweenCallback onCompleteHandler = null)
    {
        DOTween.Sequence().AppendCallback(delegate
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.AWAKEN_RUMBLE);
        }).Append(
            framePieceCenterHolderTransform.DOShakePosition(1.5f, new Vector3(15f, 15f, 0f), 40, 90f, false, false)
        ).AppendCallback(delegate
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.AWAKEN);
            this.summonScarabEffect.Play();
            this.silhouette.gameObject.SetActiveWithCheck(true);
            MonoSingleton<KingMountManager>.Instance.IsKingMountActive = true;
            MonoSingleton<KingMountManager>.Instance.ResetAttackSkillCooldown();
            MonoSingleton<KingMountManager>.Instance.SwitchToUiSequence().Complete(true);
            MonoSingleton<KingMountManager>.Instance.kingMount.FlySequence().Complete(true);
        }).Append(MonoSingleton<KingMountManager>.Instance.KingMountTransform
            .DOScale(Vector3.one * 0.3f, 0.2f).From().SetEase(Ease.OutCubic)
        ).AppendInterval(1.5f).Append(MonoSingleton<KingMountManager>.Instance.LandSequence()).OnComplete(
            onCompleteHandler);
    }

    private void PlayUnsummonJadeBeetleSequence(TweenCallback onCompleteHandler = null)
    {
        // If no handler is passed, the combined delegate is just CheckFreeSkillPoint, so the final
        // invoke never gets null. With a handler, CheckFreeSkillPoint runs after it.
        onCompleteHandler += this.CheckFreeSkillPoint; //Check if first rune to give them bonus point
        // The silhouette hides, then 1.5 s pass. A summoned mount then plays a sound and a 2 s
        // dissolve before the rune burst.
        Sequence uiTween = DOTween.Sequence().AppendCallback(delegate { this.silhouette.gameObject.SetActiveWithCheck(false); })
            .AppendInterval(1.5f);

        //Beetle walk in animation
        if (MonoSingleton<KingMountManager>.Instance.HasKingMount)
        {
            uiTween.AppendCallback(delegate
            {
                MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.HIBERNATE);
            }).Append(MonoSingleton<KingMountManager>.Instance.DissolveMountSequence(2)
            ); //Combine 2 secs for particle going upward
        }

        //Burst of Rune
        uiTween.Append(MemoryRuneSequence()).AppendCallback(delegate
        {
            //Give points
            if (MonoSingleton<MonthlySkillManager>.Instance.MonthlyCollectedSkillPoints <
                1) //Tutorial event should only give 1 point
            {
                MonoSingleton<MonthlySkillManager>.Instance.AddSkillPoints(1);
            }

            //Activate first skill point
            MonoSingleton<MonthlySkillManager>.Instance.ActivateNextSkill();

            //Force save game
            MonoSingleton<GameManager>.Instance.SaveGame(true);

            //Update alert number
            MonoSingleton<UIManager>.Instance.ancientScarabButton.UpdateAlertText();

            //PICK UP ANIMATION
            MonoSingleton<EffectsManager>.Instance.PlayEffect(
                EffectsManager.Effects.NewBingoItem,
                null,
                null,
                null,
                null,
                false,
                delegate
                {
                    MonoSingleton<KingMountManager>.Instance.HasKingMount = false; //Unsummon
                    MonoSingleton<KingMountManager>.Instance.ToggleKingCrabVisible(true);
                    MonoSingleton<KingMountManager>.Instance.ToggleMountLightningPoints(true);

                    this.bingoContent.UpdateBingoUiStateClean();

                    //Update beetle
                    onCompleteHandler();
                });
        });
    }

    /// <summary>
    /// Runes burst from a spot above the enter-bingo button and fall back into it while the scene
    /// effect shows the card's first item. The item is placed 0.1 nearer in z and the icon end 0.1
    /// further, keeping them in their depth layers.
    /// </summary>
    private Sequence MemoryRuneSequence()
    {
        NewBingoItemEffect sceneEffect =
            MonoSingleton<EffectsManager>.Instance
                .GetSceneEffect(EffectsManager.Effects.NewBingoItem) as NewBingoItemEffect;
        Vector3 itemPosition = new Vector3(enterBingoButton.transform.position.x, 60f,
            enterBingoButton.transform.position.z);
        itemPosition.z -= 0.1f; //1===2===3===ORDER_IN_LAYER_BINGO_UI_CONTENT= Z_DEPTH_BINGO_UI
        Vector3 endPosition = sceneEffect.IconSprite.transform.position;
        endPosition.z = endPosition.z - -0.1f; //4 ===3===2===1===Z_DEPTH_BINGO_UI= Z_DEPTH_NEW_UNLOCK

        MonthlySkillManager.MonthlySkill monthlySkill =
            MonoSingleton<MonthlySkillManager>.Instance.MonthlyBingoCard.GetItem(0);

        sceneEffect.SetBingoItem(monthlySkill, itemPosition, endPosition, false, false, false, true);

        Sequence runeSequence = DOTween.Sequence();

        runeSequence.AppendCallback(delegate
        {
            //Spawn
            for (var i = 0; i < this.burstRuneSprites.Length; i++)
            {
                this.burstRuneSprites[i].transform.position = itemPosition;
                this.burstRuneSprites[i].scale = new Vector3(0, 0, 0);
                this.burstRuneSprites[i].SetAlpha(1);
                this.burstRuneSprites[i].gameObject.SetActive(true);
            }
        });


        //Sound
        runeSequence.AppendCallback(delegate
        {
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.RUNE_DISAPPEAR);
        });

        const float burstDuration = 0.8f;
        //First movement
        this.burstRuneSprites = RandomEx.Shuffle(burstRuneSprites);
        // Rune i leaves at i × 36 degrees, plus or minus 10, and travels 300 to 500 units in 0.8
        // s. Ten runes therefore spread round the whole circle.
        for (int i = 0; i < this.burstRuneSprites.Length; i++)
        {
            Quaternion rotation = Quaternion.AngleAxis(i * 36f + Random.Range(-10f, 10f), Vector3.forward);
            Vector3 direction = rotation * Vector3.up;
            var dest = direction * Random.Range(300f, 500f);
            var sprite = this.burstRuneSprites[i];

            runeSequence
                .Insert(0,
                    sprite.transform.DOLocalMove(dest,
                        burstDuration).SetEase(Ease.OutQuart)).
                Insert(0,
                    sprite.DOToScale(new Vector3(1.3f, 1.3f, 1f), burstDuration).SetEase(Ease.OutQuart));
        }

        //Second movement - Particle into the center
        this.burstRuneSprites = RandomEx.Shuffle(burstRuneSprites);
        for (int i = 0; i < this.burstRuneSprites.Length; i++)
        {
            var sprite = this.burstRuneSprites[i];

            runeSequence
                .Insert(burstDuration + i * 0.05f,
                    sprite.transform.DOMove(itemPosition, 1.5f).SetEase(Ease.InCubic)).
                Insert(burstDuration + i * 0.05f,
                    sprite.DOToScale(Vector3.zero, 1.5f).SetEase(Ease.InQuint)).AppendCallback(() =>
                    {
                        //Fail safe - Set an alpha to 0
                        sprite.SetAlpha(0);
                    });
        }

        return runeSequence;
    }

    /// <summary>
    /// true shows the summon text and false the seal text.
    /// </summary>
    private void SwitchInstructionText(bool isSummon)
    {
        if (isSummon)
        {
            this.instructionText.SetText(Language.Get(TEXTID_SUMMON_TEXT));
        }
        else
        {
            this.instructionText.SetText(Language.Get(TEXTID_UNSUMMON_TEXT));
        }
    }

    private const string TEXTID_SUMMON_TEXT = "ui_popup_ancient_trigger_awaken_text";
    private const string TEXTID_UNSUMMON_TEXT = "ui_popup_ancient_trigger_seal_text";

    /// <summary>
    /// Values start at 1; UpdatePhaseState always assigns one of the two before use.
    /// </summary>
    [System.Serializable]
    private enum Phase
    {
        PREPARE = 1,
        WAR = 2
    }

    private enum Screen
    {
        ANCIENTSCARAB = 0,
        BINGO = 1
    }
}
