/*
 * Runs the flying reward creatures from spawn to reward. A coroutine timer calls SpawnFairy, which
 * picks a type and may add up to two companions. SpawnFairyInternal takes each one from a pool and
 * flies it along a mirrored spline. PickUpFairy turns a tap into a direct bonus, an ad-gated
 * bonus, a purchase offer or an event pop-up. Bonuses and offers come from weighted draws in
 * settings and are re-drawn until IsBonusValid or IsOfferValid accepts them. Shared state includes
 * the pause and auto-spawn flags, a normal-in-a-row counter, the last bonus, and the last offer
 * and event times, which are saved as JSON. Spawning starts only when StartGame or
 * StartSpawnFairyTimer is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evmevan;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Singleton that also registers itself with the save system, so the offer and event timestamps
/// survive between sessions.
/// </summary>
public class FairyManager : MonoSingleton<FairyManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Side of the screen a fairy enters from; Right gives a direction multiplier of +1 and Left
    /// gives -1 when the flight path is built.
    /// </summary>
    public enum FairyDirection
    {
        Left,
        Right
    }
    
    /// <summary>
    /// Tunables for spawning, such as intervals, chances, cooldowns, unlock thresholds and reward
    /// amounts, plus the weighted bonus and offer tables and their display data.
    /// </summary>
    public FairySettings       settings;
    /// <summary>
    /// Set by the GameManager pause and resume events; while true, the spawn timer stops
    /// accumulating time.
    /// </summary>
    private bool               isPaused;
    /// <summary>
    /// Count of advanced normal fairies collected in a row. It increases and resets only in
    /// PickUpFairy, so it counts pickups rather than spawns.
    /// </summary>
    private int                normalFairyCount;
    /// <summary>
    /// Pool caches, filled lazily by the properties below on first use.
    /// </summary>
    private ObjectPool         _fairyPool;
    private ObjectPool         _offerFairyPool;
    private ObjectPool         _eventFairyPool;
    /// <summary>
    /// Last bonus rolled in PickUpFairy. Its starting value means the very first roll is rejected
    /// if it is Player_GemSmall and that bonus may not repeat consecutively.
    /// </summary>
    private Fairy.Bonus        previousBonus = Fairy.Bonus.Player_GemSmall;
    /// <summary>
    /// Server time of the last offer fairy spawn. Until a save is loaded it starts at the moment
    /// the manager is created, so cooldowns count from then.
    /// </summary>
    private DateTime           lastOfferFairyDate = DateTime.UtcNow;
    public  Action             OnEventFairyUpgraded;
    public  Action             OnLevelCountChanged;
    /// <summary>
    /// Server time the event pop-up was last shown. It is updated at pickup, not at spawn, so the
    /// event cooldown starts when the player actually sees the pop-up.
    /// </summary>
    private DateTime           lastEventFairyDate = DateTime.UtcNow;
    public  event Action       OnFairySpawned;
    public  event Action<Fairy> OnFairyActivated;

    /// <summary>
    /// Fragments dropped per event-fairy level, indexed by level minus one. Its length also defines
    /// MaxLevel (5).
    /// </summary>
    ObscuredInt[]              fragmentPerLevel = new ObscuredInt[] {1, 2, 4, 8, 16};
    
    /// <summary>
    /// Upgrade cost for each event-fairy level, indexed by level minus one in parallel with
    /// fragmentPerLevel.
    /// </summary>
    ObscuredInt[]              upgradeFairyPrice = new ObscuredInt[]{50, 200, 400, 700, 800};

    /// <summary>
    /// Guard that keeps PlayParticleEffect from starting a new punch-scale tween on the event
    /// button while one is still running.
    /// </summary>
    private bool isPunchingEventButton = false;

    #region Properties

    /// <summary>
    /// Pool for both Normal and Premium fairies; the two types share one prefab and differ only by
    /// the type set on the component.
    /// </summary>
    private ObjectPool FairyPool
    {
        get
        {
            if (_fairyPool == null)
            {
                _fairyPool = ObjectPoolManager.Instance.GetPool("Fairy");
            }
            return _fairyPool;
        }
    }

    private ObjectPool OfferFairyPool
    {
        get
        {
            if (_offerFairyPool == null)
            {
                _offerFairyPool = ObjectPoolManager.Instance.GetPool("OfferFairy");
            }
            return _offerFairyPool;
        }
    }

    private ObjectPool EventFairyPool
    {
        get
        {
            if (_eventFairyPool == null)
            {
                _eventFairyPool = ObjectPoolManager.Instance.GetPool("EventFairy");
            }
            return _eventFairyPool;
        }
    }

    /// <summary>
    /// True once player progress is strictly above the advanced-unlock requirement, or after any
    /// prestige. It switches pickups from the basic bonus table to the normal and premium tables
    /// and enables premium spawning.
    /// </summary>
    public bool HasAdvancedFairyBonuses
    {
        get
        {
            return PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.fairyAdvancedUnlockProgressRequirement ||
                   PlayerSystem.Instance.PrestigeCount > 0;
        }
    }

    /// <summary>
    /// Starts true in init, is cleared when EventBugManager begins a premium burst spawn and is set
    /// again when the burst ends; while false the spawn timer is frozen.
    /// </summary>
    public bool IsAutoSpawnEnabled
    {
        get; private set;
    }

    /// <summary>
    /// Equal to 5 with the current table, so event-fairy levels run from 1 to 5.
    /// </summary>
    public int MaxLevel => fragmentPerLevel.Length;
    public bool isMaxLevel => EventFairyLevel >= MaxLevel;
    /// <summary>
    /// Derived from mission progress, not stored here: progress 0 is level 1, and progress 4 is
    /// level 5, which equals MaxLevel.
    /// </summary>
    public int EventFairyLevel
    {
        get
        {
            return MonoSingleton<MissionManager>.Instance.FairyUpgradeEventMission.CurrentProgress + 1;
        }
    }
    /// <summary>
    /// Example: at level 1 this reads fragmentPerLevel[0] = 1 and NextLvFragmentDrop reads index 1
    /// = 2. At level 5, isMaxLevel is true, so NextLvFragmentDrop returns 0 instead of reading past
    /// the end.
    /// </summary>
    public int FragmentDrop => fragmentPerLevel[EventFairyLevel - 1];
    public int NextLvFragmentDrop => isMaxLevel ? 0 : fragmentPerLevel[EventFairyLevel];
    /// <summary>
    /// At level 1 this is 50, and at level 5 it is 800.
    /// </summary>
    public int UpgradeFairyPrice => upgradeFairyPrice[EventFairyLevel - 1];

    /// <summary>
    /// Levels change only through the mission system: the objective is triggered with the given
    /// level, and EventFairyLevel then reflects the mission's new progress. Listeners are notified
    /// afterwards.
    /// </summary>
    public void UpgradeEventFairyLevel(int level)
    {
        MonoSingleton<MissionManager>.Instance.TriggerMissionObjective(MissionManager.Objective.EventFairyUpgraded, level);
        if (OnEventFairyUpgraded != null)
        {
            OnEventFairyUpgraded();
        }
    }

    #endregion

    #region Initialization

    protected override void init()
    {
        base.init();
        // Registers under the key "Fairy"; GetSaveGameData and LoadSaveGameData below are called
        // back for that key.
        SaveGameSystem.Instance.RegisterSaveGameData("Fairy", this);

        IsAutoSpawnEnabled = true;
    }

    /// <summary>
    /// Subscriptions are made in Start rather than init, so they need the GameManager and
    /// EventBugManager singletons to exist by then.
    /// </summary>
    private void Start()
    {
        GameManager.Instance.OnGamePaused    += GameManagerGamePausedHandler;
        GameManager.Instance.OnGameResumed   += GameManagerGameResumedHandler;
        EventBugManager.Instance.OnPremiumSpawnBegin += OnBurstSpawnBeginHandler;
        EventBugManager.Instance.OnPremiumSpawnEnded += OnBurstSpawnEndHandler;
    }

    private void GameManagerGameResumedHandler()
    {
        isPaused = false;
    }

    private void GameManagerGamePausedHandler()
    {
        isPaused = true;
    }

    private void OnBurstSpawnBeginHandler()
    {
        IsAutoSpawnEnabled = false;
    }

    private void OnBurstSpawnEndHandler()
    {
        IsAutoSpawnEnabled = true;
    }

    public void StartGame()
    {
        StartSpawnFairyTimer();
    }

    #endregion

    #region Fairy Spawning

    /// <summary>
    /// Each call starts another independent timer coroutine, so callers should start it once per
    /// session.
    /// </summary>
    public void StartSpawnFairyTimer()
    {
        StartCoroutine(SpawnFairyIntervalCoroutine());
    }

    /// <summary>
    /// Runs until the component is disabled, checked once per spawn cycle. Each cycle rolls a new
    /// interval, waits for it in unpaused frames only, then spawns if the player is past the basic
    /// unlock requirement. Otherwise it simply starts another cycle.
    /// </summary>
    private IEnumerator SpawnFairyIntervalCoroutine()
    {
        while (enabled)
        {
            // The random interval is shortened by the global reduction stat. Example: a roll of 40
            // seconds with FairyIntervalReduce 25 gives 40 / 1.25 = 32 seconds.
            float interval =
                UnityEngine.Random.Range(settings.minInterval, settings.maxInterval) /
                (1f + GlobalStatSystem.Instance.FairyIntervalReduce / 100f);
            float timeElapsed = 0;

            // Time only counts while the game is unpaused and auto-spawn is enabled, so pauses and
            // burst spawns extend the wait instead of queuing a spawn.
            while (timeElapsed < interval)
            {
                if (!isPaused && IsAutoSpawnEnabled)
                {
                    timeElapsed += Time.deltaTime;
                }
                yield return null;
            }

            if (PlayerSystem.Instance.Progress > FormulaSettings.Instance.gameVars.fairyBasicUnlockProgressRequirement)
            {
                SpawnFairy();
            }
        }
    }

    /// <summary>
    /// Picks the main fairy: an event fairy if one is due or requested and the event allows it,
    /// otherwise an offer fairy if one is due, otherwise normal or premium. Two independent chance
    /// rolls may then add a second and a third fairy from the opposite sides. The fairyType
    /// argument forces Event or Offer; passing Normal leaves the choice to the timers and chances.
    /// </summary>
    public void SpawnFairy(Fairy.Type fairyType = Fairy.Type.Normal)
    {
        FairyDirection direction = RandomEx.SplitChance() ? FairyDirection.Left : FairyDirection.Right;
        
        bool isTimeForOfferFairy = false;
        const Fairy.Type OfferFairyType = Fairy.Type.Offer;
        // An offer fairy is forced once offerFairyMaxUnseenTime minutes have passed since the last
        // one. For example, if the last offer spawned 70 minutes ago and the limit is 60, this is
        // true. Both checks need synced server time; without it no offer is due by timing.
        isTimeForOfferFairy = TimeManager.Instance.IsServerTimeSync && lastOfferFairyDate.AddMinutes(settings.offerFairyMaxUnseenTime).CompareTo(TimeManager.Instance.ServerUtcTime) < 0;

        if (!isTimeForOfferFairy)
        {
            // Otherwise an offer can still appear by a random roll of offerFairyBaseChance out of
            // 100, but only after the shorter offerFairyCooldown has elapsed.
            isTimeForOfferFairy = TimeManager.Instance.IsServerTimeSync && RandomEx.Chance(settings.offerFairyBaseChance, 100) &&
                                  lastOfferFairyDate.AddMinutes(settings.offerFairyCooldown).CompareTo(TimeManager.Instance.ServerUtcTime) < 0;
        }

        bool isTimeForEventFairy = false;

        // True once eventFairyCooldown minutes have passed since the last event pop-up was shown.
        isTimeForEventFairy = TimeManager.Instance.IsServerTimeSync && lastEventFairyDate.AddMinutes(settings.eventFairyCooldown).CompareTo(TimeManager.Instance.ServerUtcTime) < 0;

        bool eventFairySpawned = false;
       
        if (fairyType == Fairy.Type.Event || isTimeForEventFairy)
        {
            // The event fairy needs the named event to be active and unlocked for the player's
            // progress and prestige, and at least one of the two event missions must still be
            // below its final target. If any of these fails, selection falls through to the offer
            // and normal branches.
            if (EventsManager.Instance.CheckIsEventActive("CARNIVAL2019_BFLY", true) &&
                EventsManager.Instance.GetEventByEventCode("CARNIVAL2019_BFLY").CheckIsUnlocked((int)PlayerSystem.Instance.Progress, PlayerSystem.Instance.PrestigeCount))
            {
                if (MonoSingleton<MissionManager>.Instance.FairyEventMission.CurrentProgress < MonoSingleton<MissionManager>.Instance.FairyEventMission.FinalTarget ||
                    MonoSingleton<MissionManager>.Instance.FairyEventEndlessMission.CurrentProgress < MonoSingleton<MissionManager>.Instance.FairyEventEndlessMission.FinalTarget)
                {
                    fairyType = Fairy.Type.Event;
                    SpawnFairyInternal(fairyType, direction);
                    eventFairySpawned = true;
                }
            }
        }

        if (!eventFairySpawned)
        {
            // An explicit Offer request skips every gate. A timed offer also needs 210 seconds of
            // play and either progress above the offer unlock requirement or a prestige.
            if (fairyType == OfferFairyType || (isTimeForOfferFairy && Time.time > 210 && // Never spawn in the first 210 seconds of game play
                                             (PlayerSystem.Instance.Progress > settings.offerFairyUnlockProgressRequirement ||
                                             PlayerSystem.Instance.PrestigeCount > 0)))
            {
                fairyType = OfferFairyType;
                SpawnFairyInternal(fairyType, direction);
                // The offer timestamp is taken at spawn, so both offer cooldowns run from when the
                // fairy appeared, whether or not it was tapped.
                lastOfferFairyDate = TimeManager.Instance.ServerUtcTime;
            }
            else
            {
                // Premium fairies need both advanced bonuses and an available video ad, because
                // collecting one goes through an ad. Without either, the fairy is always Normal.
                if (!HasAdvancedFairyBonuses)
                {
                    fairyType = Fairy.Type.Normal;
                }
                else if (AdManager.Instance.CheckVideoAdsAvailable("fairy"))
                {
                    if (normalFairyCount > 5) // The user can go a random amount of time without getting a premium fairy. To prevent this from happening we put a cap on the number of normal fairies that we can get in a row, forcing us to get a premium on the 6th spawn
                    {
                        fairyType = Fairy.Type.Premium;
                    }
                    else
                    {
                        fairyType = RandomEx.Chance(settings.premiumChance, 100) ? Fairy.Type.Premium : Fairy.Type.Normal;
                    }
                }
                else
                {
                    fairyType = Fairy.Type.Normal;
                }

                SpawnFairyInternal(fairyType, direction);
            }
        }

        // Stores the main fairy's type so the third fairy can avoid a premium even when the second
        // fairy was normal.
        Fairy.Type previousFairyType = fairyType;

        // Second fairy, rolled as DoubleFairyChanceIncrease out of 100. If the main fairy is
        // Premium, the extra one is always Normal; otherwise it gets the same ad-gated premium
        // choice as above.
        bool doubleFairyChanceSuccessful = RandomEx.Chance(GlobalStatSystem.Instance.DoubleFairyChanceIncrease, 100);

        if (doubleFairyChanceSuccessful)
        {
            if (fairyType == Fairy.Type.Premium)
            {
                fairyType = Fairy.Type.Normal;
            }
            else if (AdManager.Instance.CheckVideoAdsAvailable("fairy"))
            {
                if (normalFairyCount > 5)
                {
                    fairyType = Fairy.Type.Premium;
                }
                else
                {
                    fairyType = RandomEx.Chance(settings.premiumChance, 100) ? Fairy.Type.Premium : Fairy.Type.Normal;
                }
                    
            }
            else
            {
                fairyType = Fairy.Type.Normal;
            }

            // The second fairy enters from the other side so the two do not overlap.
            direction = direction == FairyDirection.Left ? FairyDirection.Right : FairyDirection.Left;
            SpawnFairyInternal(fairyType, direction);
        }

        // Third fairy. fairyType here is the second fairy's type if one spawned, otherwise the
        // main one; together with previousFairyType this ensures the third is Normal if either
        // earlier fairy was Premium.
        bool monthlySkillExtraFairyChanceSuccessful = RandomEx.Chance(GlobalStatSystem.Instance .MonthlySkillExtraFairyChance, 100);

        if (monthlySkillExtraFairyChanceSuccessful)
        {
            if (fairyType == Fairy.Type.Premium || previousFairyType == Fairy.Type.Premium)
            {
                fairyType = Fairy.Type.Normal;
            }
            else if (AdManager.Instance.CheckVideoAdsAvailable("fairy"))
            {
                if (normalFairyCount > 5)
                {
                    fairyType = Fairy.Type.Premium;
                }
                else
                {
                    fairyType = RandomEx.Chance(settings.premiumChance, 100) ? Fairy.Type.Premium : Fairy.Type.Normal;
                }
            }
            else
            {
                fairyType = Fairy.Type.Normal;
            }

            // Flipping again after a second fairy puts the third back on the main fairy's side.
            // The timeAdjust of 1 then offsets its start height and duration so it does not share
            // the main fairy's path.
            direction = direction == FairyDirection.Left ? FairyDirection.Right : FairyDirection.Left;

            if (doubleFairyChanceSuccessful)
            {
                SpawnFairyInternal(fairyType, direction, 1);
            }
            else
            {
                SpawnFairyInternal(fairyType, direction);
            }
        }
    }

    /// <summary>
    /// Takes an object from the pool for the type, resets and activates it, and tweens it along a
    /// fixed nine-point loop mirrored by direction. The tween kills the fairy when it completes,
    /// and spawn listeners are notified. The Fairy component is returned.
    /// </summary>
    private Fairy SpawnFairyInternal(Fairy.Type fairyType, FairyDirection direction, float timeAdjust = 0)
    {
        GameObject fairyGo = null;
        switch (fairyType)
        {
            case Fairy.Type.Normal:
            case Fairy.Type.Premium:
                fairyGo = FairyPool.RequestObject();
                break;
            case Fairy.Type.Offer:
                fairyGo = OfferFairyPool.RequestObject();
                break;
            case Fairy.Type.Event:
                fairyGo = EventFairyPool.RequestObject();
                break;
            default:
                break;
        }

        var fairy = fairyGo.GetComponent<Fairy>();
        fairy.type = fairyType;
        fairy.Init();

        fairyGo.SetActive(true);

        var fairyTransform = fairyGo.transform;
        // Example: Right gives +1, so the path starts at (450, 100) and ends at (-450, 100),
        // entering from the right and leaving to the left; Left mirrors every x.
        var directionMultiplier = direction == FairyDirection.Right ? 1 : -1;
        // Only the first point depends on timeAdjust: with timeAdjust 1 the start is raised from y
        // 100 to 300, and the flight lasts 26 seconds instead of 25.
        var fairyPath       = new[]
        {
            new Vector3(directionMultiplier * 450,  100 + timeAdjust * 200,  0),
            new Vector3(directionMultiplier * 100,  -700,  0),
            new Vector3(directionMultiplier * -300, -900,  0),
            new Vector3(directionMultiplier * -400, -800,  0),
            new Vector3(directionMultiplier * 0,    -300,  0),
            new Vector3(directionMultiplier * 400,  -800,  0),
            new Vector3(directionMultiplier * 300,  -900,  0),
            new Vector3(directionMultiplier * -100, -700,  0),
            new Vector3(directionMultiplier * -450, 100,  0)
        };

        fairyTransform.localPosition = fairyPath[0];
        // CatmullRom makes the path a smooth curve through the points, and SetLookAt with a small
        // lookahead keeps the fairy facing along its route in 2D. The transform is used as the
        // tween id, so DOTween can find or kill the tween by that transform.
        fairyTransform.DOLocalPath(fairyPath, 25 + timeAdjust, PathType.CatmullRom, PathMode.TopDown2D)
        .SetLookAt(0.01f, Vector3.back, Vector3.right)
        .SetEase(Ease.Linear)
        .OnComplete(()=>
        {
            fairy.Kill();
        })
        .SetId(fairyTransform);
        
        // The loop sound is started again on every spawn, including the extra fairies.
        AudioManager.Instance.PlayLoopSound(LoopAudio.FAIRY_LOOP);
        
        OnFairySpawned?.Invoke();
        return fairy;
    }

    /// <summary>
    /// Builds numberOfPoints + 1 positions: the center first, then points at random angles on a
    /// circle of the given radius around it. For example, radius 50 and 3 points gives 4 entries,
    /// the last three each 50 units from center.
    /// </summary>
    private Vector3[] GetHoveringPath(Vector3 center, float radius, int numberOfPoints)
    {
        Vector3[] hoveringPath = new Vector3[numberOfPoints + 1];
        hoveringPath[0] = center;

        for (int i = 1; i <= numberOfPoints; i++)
        {
            hoveringPath[i] = center + Quaternion.Euler(0, 0, UnityEngine.Random.Range(0f, 360f)) * Vector3.up * radius;
        }

        return hoveringPath;
    }

    /// <summary>
    /// Handles a tap on any fairy. Normal and premium fairies roll a bonus, which is paid at once
    /// for normal fairies or after an ad for premium ones. Offer fairies show a purchase pop-up,
    /// and event fairies show the event pop-up. During a premium burst spawn the ad, rating and
    /// offer pop-ups are suppressed. OnFairyActivated is raised on every path, including the early
    /// returns.
    /// </summary>
    public void PickUpFairy(Fairy fairy)
    {
        bool allowAdPopup = !EventBugManager.Instance.IsPremiumSpawning;
        
        if (fairy.type == Fairy.Type.Normal || fairy.type == Fairy.Type.Premium)
        {
            if (HasAdvancedFairyBonuses)
            {
                // The first advanced fairy only triggers the tutorial: no bonus is rolled, and
                // previousBonus and normalFairyCount stay unchanged.
                if (!TutorialManager.Instance.HasFirstFairy)
                {
                    TutorialManager.Instance.TriggerFirstAdvancedFairyTutorial();
                
                    OnFairyActivated?.Invoke(fairy);
                    return;
                }
            }
            
            // While a rating request is pending, the tap is used for the rating prompt and no
            // bonus is given. In a burst spawn even the prompt is skipped, but the bonus is still
            // withheld.
            if (RewardManager.Instance.ShouldAskForRating)
            {
                if (allowAdPopup)
                {
                    PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.RATE_APP);
                }
                OnFairyActivated?.Invoke(fairy);
                return;
            }
            
            Fairy.Bonus bonus;

            // calculate bonus
            if (HasAdvancedFairyBonuses)
            {
                if (fairy.type == Fairy.Type.Premium)
                {
                    // Collecting a premium resets the in-a-row counter, and a normal advanced
                    // pickup increments it. Basic pickups leave it untouched, so the counter only
                    // matters once advanced bonuses are unlocked.
                    settings.GetPremiumBonuses(out var bonusChoices, out var weights);
                    bonus = GetRandomFairyBonus(bonusChoices, weights);
                    normalFairyCount = 0;
                }
                else
                {
                    settings.GetNormalBonuses(out var bonusChoices, out var weights);
                    bonus = GetRandomFairyBonus(bonusChoices, weights);
                    normalFairyCount++;
                }
            }
            else
            {
                settings.GetBasicBonuses(out var bonusChoices, out var weights);
                bonus = GetRandomFairyBonus(bonusChoices, weights);
            }

            // give bonus
            if (fairy.type == Fairy.Type.Premium)
            {
                // A premium bonus is delivered only through the ad flow. If pop-ups are
                // suppressed, the premium pickup grants nothing, though the rolled bonus still
                // becomes previousBonus.
                if (allowAdPopup)
                {
                    // spawn fairy ad pop up
                    UIManager.Instance.ShowFairyAdPopUp(bonus, () =>
                    {
                        AdManager.Instance.ShowVideoAds("fairy", result =>
                        {
                            // Success, timeout and skipped results all lead to the collect pop-up.
                            // A skip first shows the no-ads message but still grants the bonus.
                            // Any other result closes the ad pop-up and shows a generic error.
                            if (result == AdManager.VideoAdResult.SUCCESS || result == AdManager.VideoAdResult.TIMEOUT || result == AdManager.VideoAdResult.SKIPPED)
                            {
                                if (result == AdManager.VideoAdResult.SKIPPED)
                                {
                                    UIManager.Instance.DisplayGeneralMessagePopUp(Evmevan.Language.Get("ui_text_noads_title", "Game"),
                                        Evmevan.Language.Get("ui_text_noads_desc", "Game"), 
                                        MonoSingleton<SpriteSettingManager>.Instance.internetRequiredSprite);
                                }
                                
                                UIManager.Instance.ShowFairyCollectPopUp(() =>
                                {
                                    // The bonus is granted when the collect pop-up's callback
                                    // runs, and the ad pop-up is hidden afterwards.
                                    GiveFairyBonus(fairy, bonus);
                                    
                                    PopUpManager.Instance.HidePopUp(PopUpManager.PopUpType.FAIRY_AD);
                                });                            

                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:Fairy:" + GetFairyBonusData(bonus).analyticsName + ":Watched");
                            }
                            else
                            {
                                PopUpManager.Instance.HidePopUp(PopUpManager.PopUpType.FAIRY_AD);
                                UIManager.Instance.DisplayGeneralMessagePopUp(Evmevan.Language.Get("ui_text_genericerror_title", "Game"),
                                    Evmevan.Language.Get("ui_text_genericerror_desc", "Game"), 
                                    MonoSingleton<SpriteSettingManager>.Instance.internetRequiredSprite);
                            }
                        });
                    });
                    
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Ads:Fairy:" + GetFairyBonusData(bonus).analyticsName + ":Shown");
                }
            }
            else
            {
                GiveFairyBonus(fairy, bonus);
            }

            // Recorded even when the bonus was not delivered, such as a suppressed premium, so
            // IsBonusValid's repeat check sees the last rolled bonus.
            previousBonus = bonus;
        }
        else if (fairy.type == Fairy.Type.Offer)
        {
            if (!EventBugManager.Instance.IsPremiumSpawning)
            {
                settings.GetOffers(out var offers, out var weights);
                var offer = GetRandomFairyOffer(offers, weights);

                UIManager.Instance.ShowFairyOfferPopUp(offer, GetFairyOfferData(offer).popUpType);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Offer:Fairy:" + GetFairyOfferData(offer).analyticsName + ":Shown");
            }                  
        }
        else if (fairy.type == Fairy.Type.Event)
        {
            if (allowAdPopup)
            {
                PopUpManager.Instance.ShowPopUp(PopUpManager.PopUpType.SNOWFLAKE_AD);
                // The event cooldown restarts only when the pop-up is shown, so a fairy tapped
                // during a burst spawn leaves the event due again.
                lastEventFairyDate = TimeManager.Instance.ServerUtcTime;
            }
        }
        
        OnFairyActivated?.Invoke(fairy);
    }

    /// <summary>
    /// Applies the bonus and shows a floating text with the bonus icon. Currency bonuses show
    /// "+amount"; timed power-ups format InfoTextFormat with their live value and pass a callback
    /// that re-reads the power-up's remaining duration for the display. A bonus not matched by any
    /// case still shows the display with empty text and no timer.
    /// </summary>
    public void GiveFairyBonus(Fairy fairy, Fairy.Bonus bonus)
    {
        string bonusInfoValueString = string.Empty;
        Func<float> remainingDurationProvider = null;
        var bonusData = settings.GetBonusData(bonus);
        string popUpText = string.Empty;
        
        switch (bonus)
        {
            case Fairy.Bonus.Player_GoldSmall:
                // Example: smallGoldMultiplier 50 gives a factor of 0.5, so the reward is half the
                // gold of a current-level monster. The large variant uses a bigger coin burst (20
                // against 10).
                float smallGoldMulti = settings.smallGoldMultiplier / 100f;
                BigNumber goldSmall  = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * smallGoldMulti;
                PlayerSystem.Instance.AddGold(goldSmall);
                CoinManager.Instance.CreateCoinExplosion(goldSmall, 10, fairy.transform.position);
                bonusInfoValueString = goldSmall.ToGameDisplayString(true);
                popUpText            = string.Format("+{0}", bonusInfoValueString);
                break;
            case Fairy.Bonus.Player_GoldLarge:
                float largeGoldMulti = settings.largeGoldMultiplier / 100f;
                BigNumber goldLarge  = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * largeGoldMulti;
                PlayerSystem.Instance.AddGold(goldLarge);
                CoinManager.Instance.CreateCoinExplosion(goldLarge, 20, fairy.transform.position);
                bonusInfoValueString = goldLarge.ToGameDisplayString(true);
                popUpText            = string.Format("+{0}", bonusInfoValueString);
                break;
            case Fairy.Bonus.Player_GemSmall:
                int smallGemAmount = (int)settings.smallGemAmount;

                // Any positive PearlDropsFromFairies value doubles the amount, for example 5 to
                // 10. The same doubled value is used for the effect, the balance, the text and the
                // analytics event.
                if (GlobalStatSystem.Instance.PearlDropsFromFairies > 0)
                {
                    smallGemAmount *= 2;
                }
                
                CoinManager.Instance.CreateGemExplosion(smallGemAmount, fairy.transform.position);
                PlayerSystem.Instance.AddGems(smallGemAmount);
                bonusInfoValueString = smallGemAmount.ToString();
                popUpText            = string.Format("+{0}", bonusInfoValueString);
                
                AnalyticsManager.SendResourceEvent(AnalyticsManager.ResourceFlowType.Source, "Pearl", smallGemAmount, "FairyReward", "SmallGemReward");
                break;
            case Fairy.Bonus.Player_GemLarge:
                int largeGemAmount = (int)settings.largeGemAmount;
                
                if (GlobalStatSystem.Instance.PearlDropsFromFairies > 0)
                {
                    largeGemAmount *= 2;
                }
                
                CoinManager.Instance.CreateGemExplosion(largeGemAmount, fairy.transform.position);
                PlayerSystem.Instance.AddGems(largeGemAmount);
                bonusInfoValueString = largeGemAmount.ToString();
                popUpText            = string.Format("+{0}", bonusInfoValueString);
                
                AnalyticsManager.SendResourceEvent(AnalyticsManager.ResourceFlowType.Source, "Pearl", largeGemAmount, "FairyReward", "LargeGemReward");
                break;
            case Fairy.Bonus.Skill_AutoSpawn:
                PowerUpManager.Instance.ActivatePowerUpSpecial(PowerUpManager.PowerUpType.AutoSpawn);
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.AutoSpawn).GetDescriptionDynamicValueString();
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.AutoSpawn).DurationRemaining;
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
            case Fairy.Bonus.Skill_Critical:
                PowerUpManager.Instance.ActivatePowerUpSpecial(PowerUpManager.PowerUpType.Critical);
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Critical).GetDescriptionDynamicValueString();
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Critical).DurationRemaining;
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
            case Fairy.Bonus.Skill_ExtraAutoCreature:
                PowerUpManager.Instance.ActivatePowerUpSpecial(PowerUpManager.PowerUpType.ExtraAutoCreature);
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraAutoCreature).GetDescriptionDynamicValueString();
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraAutoCreature).DurationRemaining;
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
            case Fairy.Bonus.Skill_ExtraPlayerCreature:
                PowerUpManager.Instance.ActivatePowerUpSpecial(PowerUpManager.PowerUpType.ExtraPlayerCreature);
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraPlayerCreature).GetDescriptionDynamicValueString();
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraPlayerCreature).DurationRemaining;
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
            case Fairy.Bonus.Skill_Gold:
                PowerUpManager.Instance.ActivatePowerUpSpecial(PowerUpManager.PowerUpType.Gold);
                bonusInfoValueString = ((GoldPowerUp) PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Gold))
                    .GetCurrentGoldPerTap(PowerUp.State.ActiveSpecial).ToGameDisplayString(true);
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Gold).DurationRemaining;
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
            case Fairy.Bonus.StatBoost_Speed:
                PowerUpManager.Instance.speedBoostPowerUp.ActivateSpecial();
                bonusInfoValueString = PowerUpManager.Instance.speedBoostPowerUp.GetDescriptionDynamicValueString();
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.speedBoostPowerUp.DurationRemaining;
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
            // The boost is activated first. The current monster is swapped for a golden one only
            // if it is Normal; other monster types are left alone, and the boost applies from the
            // next monster onward. bonusInfoValueString stays empty, so InfoTextFormat should not
            // depend on a value.
            case Fairy.Bonus.Modifier_GoldenMonster:
                PowerUpManager.Instance.goldenMonsterBoostPowerUp.ActivateSpecial();
                remainingDurationProvider = () =>
                    PowerUpManager.Instance.goldenMonsterBoostPowerUp.DurationRemaining;
                if (MonsterSystem.Instance.ActiveMonster.type == Monster.Type.Normal)
                {
                    GameManager.Instance.SwapGoldenMonster();
                }
                popUpText = string.Format(bonusData.InfoTextFormat, bonusInfoValueString);
                break;
        }

        UIManager.Instance.ShowDisplayText(popUpText, bonusData.icon, remainingDurationProvider);
    }

    /// <summary>
    /// Draws from the weighted table until IsBonusValid accepts a choice, so it only returns when
    /// the table holds at least one valid bonus at that moment.
    /// </summary>
    private Fairy.Bonus GetRandomFairyBonus(Fairy.Bonus[] bonuses, int[] weights)
    {
        var bonus      = default(Fairy.Bonus);
        var choiceMade = false;

        do
        {
            bonus = RandomEx.WeightedChoice(bonuses, weights);

            choiceMade = IsBonusValid(bonus);
        } while (!choiceMade);

        return bonus;
    }

    /// <summary>
    /// Rejects a bonus that repeats previousBonus when its data forbids consecutive appearances,
    /// and any power-up bonus whose power-up is already active. Currency bonuses pass whenever they
    /// do not repeat.
    /// </summary>
    private bool IsBonusValid(Fairy.Bonus bonus)
    {
        if (!GetFairyBonusData(bonus).canAppearConsecutively &&
            bonus == previousBonus)
        {
            return false;
        }

        switch (bonus)
        {
            case Fairy.Bonus.Skill_AutoSpawn:
                if (PowerUpManager.Instance.IsPowerUpActive(PowerUpManager.PowerUpType.AutoSpawn))
                {
                    return false;
                }

                break;
            case Fairy.Bonus.Skill_Critical:
                if (PowerUpManager.Instance.IsPowerUpActive(PowerUpManager.PowerUpType.Critical))
                {
                    return false;
                }

                break;
            case Fairy.Bonus.Skill_ExtraAutoCreature:
                if (PowerUpManager.Instance.IsPowerUpActive(PowerUpManager.PowerUpType.ExtraAutoCreature))
                {
                    return false;
                }

                break;
            case Fairy.Bonus.Skill_ExtraPlayerCreature:
                if (PowerUpManager.Instance.IsPowerUpActive(PowerUpManager.PowerUpType.ExtraPlayerCreature))
                {
                    return false;
                }

                break;
            case Fairy.Bonus.Skill_Gold:
                if (PowerUpManager.Instance.IsPowerUpActive(PowerUpManager.PowerUpType.Gold))
                {
                    return false;
                }

                break;
            case Fairy.Bonus.StatBoost_Speed:
                if (PowerUpManager.Instance.speedBoostPowerUp.IsActive)
                {
                    return false;
                }

                break;
            case Fairy.Bonus.Modifier_GoldenMonster:
                if (PowerUpManager.Instance.goldenMonsterBoostPowerUp.IsActive)
                {
                    return false;
                }

                break;
        }

        return true;
    }

    public FairyBonusData GetFairyBonusData(Fairy.Bonus bonus)
    {
        return settings.GetBonusData(bonus);
    }

    /// <summary>
    /// Computes the same display value that GiveFairyBonus would show, without granting anything,
    /// and formats it with the bonus's InfoTextFormat. Gold amounts depend on the current level, so
    /// the text can change between preview and collection.
    /// </summary>
    public string GetFairyBonusText(Fairy.Bonus bonus)
    {
        var bonusInfoValueString = string.Empty;

        switch (bonus)
        {
            case Fairy.Bonus.Player_GoldSmall:
                float smallGoldMulti = settings.smallGoldMultiplier / 100f;
                BigNumber goldSmall  = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * smallGoldMulti;
                bonusInfoValueString = goldSmall.ToGameDisplayString(true);
                break;
            case Fairy.Bonus.Player_GoldLarge:
                float largeGoldMulti = settings.largeGoldMultiplier / 100f;
                BigNumber goldLarge  = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * largeGoldMulti;
                bonusInfoValueString = goldLarge.ToGameDisplayString(true);
                break;
            case Fairy.Bonus.Player_GemSmall:
                // Gem amounts apply the same doubling rule as GiveFairyBonus: 5 shows as 10 when
                // PearlDropsFromFairies is positive.
                bonusInfoValueString = ((int)settings.smallGemAmount * (GlobalStatSystem.Instance.PearlDropsFromFairies > 0 ? 2 : 1)).ToString();
                break;
            case Fairy.Bonus.Player_GemLarge:
                bonusInfoValueString = ((int)settings.largeGemAmount * (GlobalStatSystem.Instance.PearlDropsFromFairies > 0 ? 2 : 1)).ToString();
                break;
            case Fairy.Bonus.Skill_AutoSpawn:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.AutoSpawn).GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_Critical:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Critical).GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_ExtraAutoCreature:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraAutoCreature).
                    GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_ExtraPlayerCreature:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraPlayerCreature).
                    GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_Gold:
                bonusInfoValueString = ((GoldPowerUp) PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Gold)).GetCurrentGoldPerTap(PowerUp.State.ActiveSpecial).ToGameDisplayString(true);
                break;
            case Fairy.Bonus.StatBoost_Speed:
                bonusInfoValueString = PowerUpManager.Instance.speedBoostPowerUp.GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Modifier_GoldenMonster:
                break;
        }

        return string.Format(settings.GetBonusData(bonus).InfoTextFormat, bonusInfoValueString);
    }

    public string GetFairyBonusAdTitle(Fairy.Bonus bonus)
    {
        return settings.GetBonusData(bonus).AdTitle;
    }

    /// <summary>
    /// Same values as GetFairyBonusText, formatted with AdDescriptionFormat for the ad pop-up. A
    /// doubled gem amount is wrapped in tk2d colour codes, highlighted and then reset to white, so
    /// it stands out in the description.
    /// </summary>
    public string GetFairyBonusAdDescription(Fairy.Bonus bonus)
    {
        var bonusInfoValueString = string.Empty;

        switch (bonus)
        {
            case Fairy.Bonus.Player_GoldSmall:
                float smallGoldMulti = settings.smallGoldMultiplier / 100f;
                BigNumber goldSmall  = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * smallGoldMulti;
                bonusInfoValueString = goldSmall.ToGameDisplayString(true);
                break;
            case Fairy.Bonus.Player_GoldLarge:
                float largeGoldMulti = settings.largeGoldMultiplier / 100f;
                BigNumber goldLarge  = PlayerSystem.Instance.GetCurrentLevelMonsterGold() * largeGoldMulti;
                bonusInfoValueString = goldLarge.ToGameDisplayString(true);
                break;
            case Fairy.Bonus.Player_GemSmall:
                int smallGemAmount = (int)settings.smallGemAmount;

                if (GlobalStatSystem.Instance.PearlDropsFromFairies > 0)
                {
                    smallGemAmount *= 2;
                    bonusInfoValueString = MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode() + smallGemAmount + Color.white.ToTk2dTextColorCode();
                }
                else
                {
                    bonusInfoValueString = smallGemAmount.ToString();
                }

               
                break;
            case Fairy.Bonus.Player_GemLarge:
                int largeGemAmount = (int)settings.largeGemAmount;
                
                if (GlobalStatSystem.Instance.PearlDropsFromFairies > 0)
                {
                    largeGemAmount *= 2;
                    bonusInfoValueString = MonoSingleton<ColorSettingManager>.Instance.uiStatHighlightColor2.ToTk2dTextColorCode() + largeGemAmount + Color.white.ToTk2dTextColorCode();
                }
                else
                {
                    bonusInfoValueString = largeGemAmount.ToString();
                }
                
                break;
            case Fairy.Bonus.Skill_AutoSpawn:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.AutoSpawn).GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_Critical:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Critical).GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_ExtraAutoCreature:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraAutoCreature).
                    GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_ExtraPlayerCreature:
                bonusInfoValueString = PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.ExtraPlayerCreature).
                    GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Skill_Gold:
                bonusInfoValueString = ((GoldPowerUp) PowerUpManager.Instance.GetPowerUp(PowerUpManager.PowerUpType.Gold)).GetCurrentGoldPerTap(PowerUp.State.ActiveSpecial).ToGameDisplayString(true);
                break;
            case Fairy.Bonus.StatBoost_Speed:
                bonusInfoValueString = PowerUpManager.Instance.speedBoostPowerUp.GetDescriptionDynamicValueString();
                break;
            case Fairy.Bonus.Modifier_GoldenMonster:
                break;
        }

        return string.Format(settings.GetBonusData(bonus).AdDescriptionFormat, bonusInfoValueString);
    }

    #endregion

    #region Offer Fairy

    /// <summary>
    /// Buys the shop item linked to the offer. Real-money items go through the purchase request,
    /// whose callback reports IAP analytics, plays a gem burst and closes the pop-up. Gem-priced
    /// items are checked against the player's gems first. An unknown item does nothing, and the
    /// Accepted analytics event is sent as soon as the item is found, before any purchase
    /// completes.
    /// </summary>
    public void BuyFairyOffer(Fairy.Offer offer)
    {
        var      offerData = GetFairyOfferData(offer);
        ShopItem shopItem  = ShopManager.Instance.FindItem(offerData.shopItemIdentifier);

        if (shopItem != null)
        {
            if (shopItem.currency == ShopItem.CurrencyType.RealMoney)
            {
                ShopManager.Instance.RequestItemPurchase(shopItem, CloudSaveManager.Instance.UserId, (receiptValidationData) =>
                {
                    // set analytics
                    if(shopItem.isIAP)
                    {
                        AnalyticsManager.SendBusinessEvent(shopItem, receiptValidationData, "BlueButterfly", "Pearls");
                    }
                    
                    ShopItem.ItemData[] itemDatas = shopItem.GetItemData();
                    int gemRememberedAmount = 0;
                    // Sums every gem entry in the bundle to size the visual burst.
                    for (int i = 0; i < itemDatas.Length; ++i)
                    {
                        if (itemDatas[i].itemType == ShopItem.ItemType.Gems)
                        {
                            gemRememberedAmount += (int)itemDatas[i].quantity;
                        }
                    }
                    if (gemRememberedAmount > 0)
                    {
                        // Particle count scales with the gem total and is clamped by Lerp: 6000
                        // gems gives t 0.5 and 30 particles, and 12000 or more gives 50.
                        UIManager.Instance.ShowGemExplosionEffect(gemRememberedAmount,
                            Mathf.FloorToInt(Mathf.Lerp(10, 50, gemRememberedAmount / 12000f)), null, -40f);
                        AudioManager.Instance.PlaySoundEffect(Audio.BUY_GEM);
                    }

                    PopUpManager.Instance.HidePopUp(offerData.popUpType);
                });
            }
            else if (shopItem.currency == ShopItem.CurrencyType.Gem)
            {
                // The shown balance is checked first; if it falls short, the not-enough-gems
                // pop-up appears and the offer pop-up's buttons are re-enabled for another try.
                if (PlayerSystem.Instance.DisplayedGems < shopItem.Price)
                {
                    UIManager.Instance.ShowNotEnoughGemPopUp(Convert.ToInt32(shopItem.Price));
                    PopUpManager.Instance.GetPopUp(offerData.popUpType).EnableButtons();
                }
                else
                {
                    // The actual balance is checked again before the purchase request is sent.
                    if (PlayerSystem.Instance.Gems >= shopItem.Price)
                    {
                        ShopManager.Instance.RequestItemPurchase(shopItem, CloudSaveManager.Instance.UserId, receiptValidationData =>
                        {
                            PopUpManager.Instance.HidePopUp(offerData.popUpType);
                        });
                    }
                }
            }

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Offer:Fairy:" + GetFairyOfferData(offer).analyticsName + ":Accepted");
        }
    }

    /// <summary>
    /// Draws from the weighted offer table until IsOfferValid accepts a choice, so at least one
    /// listed offer must have a purchasable shop item.
    /// </summary>
    private Fairy.Offer GetRandomFairyOffer(Fairy.Offer[] offerChoices, int[] weights)
    {
        var offer      = default(Fairy.Offer);
        var choiceMade = false;

        do
        {
            offer = RandomEx.WeightedChoice(offerChoices, weights);

            choiceMade = IsOfferValid(offer);
        } while (!choiceMade);

        return offer;
    }

    /// <summary>
    /// An offer is valid only if its shop item exists, has a price above zero and, when the item
    /// has an enabled delegate, that delegate returns true.
    /// </summary>
    private bool IsOfferValid(Fairy.Offer offer)
    {
        var offerData = GetFairyOfferData(offer);
        var shopItem  = ShopManager.Instance.FindItem(offerData.shopItemIdentifier);

        if (shopItem == null)
        {
            return false;
        }

        if (shopItem.Price <= 0)
        {
            return false;
        }

        if (shopItem.enabledDelegate != null)
        {
            return shopItem.enabledDelegate();
        }

        return true;
    }

    public FairyOfferData GetFairyOfferData(Fairy.Offer offer)
    {
        return settings.GetOfferData(offer);
    }

    public string GetFairyOfferTitle(Fairy.Offer offer)
    {
        return settings.GetOfferData(offer).OfferTitle;
    }

    /// <summary>
    /// Two passes: the first computes a value for the only two offers that need one, and the second
    /// picks the format arguments. Gem bundle and gem offer descriptions receive a highlight colour
    /// code and a white reset as {0} and {1}. Every other offer gets the computed value, which is
    /// empty for offers outside the first switch.
    /// </summary>
    public string GetFairyOfferDescription(Fairy.Offer offer)
    {
        var offerInfoValueString = string.Empty;
        var infoText             = string.Empty;

        switch (offer)
        {
            case Fairy.Offer.Gem_GoldenRay:
                offerInfoValueString = PowerUpManager.Instance.massiveGoldSpecialPowerUp.GetDescriptionDynamicValueString();
                break;
            case Fairy.Offer.Gem_PrestigeNoReset:
                // Shows the relic amount a prestige would yield now, from total creature levels,
                // current progress and artifact count.
                offerInfoValueString =
                    FormulaCalculations
                        .CalculateTotalRelicsAmount(AutoCreatureSystem.Instance.GetTotalLevels(), (int)PlayerSystem.Instance.Progress, 
                            MonoSingleton<ArtifactManager>.Instance.ArtifactsCount, false)
                        .ToString();
                break;
        }

        switch (offer)
        {
            case Fairy.Offer.IAP_GemBundle1:
            case Fairy.Offer.IAP_GemBundle2:
            case Fairy.Offer.IAP_GemBundle3:
            case Fairy.Offer.IAP_GemOffer1:
            case Fairy.Offer.IAP_GemOffer2:
                infoText = string.Format(settings.GetOfferData(offer).OfferDescriptionFormat, MonoSingleton<ColorSettingManager>.Instance.uiOfferHighlightColor.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode());
                break;
            default:
                infoText = string.Format(settings.GetOfferData(offer).OfferDescriptionFormat, offerInfoValueString);
                break;
        }

        return infoText;
    }

    #endregion
    
    /// <summary>
    /// Plays a burst of fragment particles from a world position that fly to the event button, then
    /// gives the button a short punch scale and refreshes its alert text.
    /// </summary>
    public void PlayParticleEffect(Vector3 fromPos, int amount = 1)
    {
        ParticleExplosionEffect explodeEffect = ObjectPoolManager.Instance.RequestObject("JadeExplosionEffect").GetComponent<ParticleExplosionEffect>();
        explodeEffect.ParticlePool = ObjectPoolManager.Instance.GetPool("FairyFragmentParticle");
        explodeEffect.particleDestination = UIManager.Instance.butterflyEventButton.transform;
        explodeEffect.explosionForce = 500;
        explodeEffect.particleAmount = amount;

        explodeEffect.transform.position = fromPos;
        // Only one punch runs at a time. The flag is set right after the tween starts and cleared
        // in its OnComplete, so particles arriving during a punch are ignored.
        explodeEffect.PlayEffect(() =>
        {
            // punch scale the event button
            if (isPunchingEventButton == false)
            {
                UIManager.Instance.butterflyEventButton.transform.DOPunchScale(new Vector2(.1f, .1f), 0.2f).OnComplete(
                    () =>
                    {
                        isPunchingEventButton = false;

                        UIManager.Instance.butterflyEventButton.UpdateAlertText();
                    });
                isPunchingEventButton = true;
            }
        }, null);
    }
    

    #region ISaveGameDataHandler

    /// <summary>
    /// Saves only the two server timestamps that drive the offer and event cooldowns; counters,
    /// previousBonus and the pause flags are not saved.
    /// </summary>
    public string GetSaveGameData()
    {
        var fairySaveData = new FairyManagerSaveData
        {
            OfferFairy = lastOfferFairyDate,
            EventFairy = lastEventFairyDate
        };

        return JsonConvert.SerializeObject(fairySaveData);
    }

    /// <summary>
    /// versionNumber is not used; the JSON is read into the same FairyManagerSaveData shape
    /// regardless of version.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        FairyManagerSaveData fairySaveData = JsonConvert.DeserializeObject<FairyManagerSaveData>(dataString);
        
        lastOfferFairyDate = fairySaveData.OfferFairy;
        lastEventFairyDate = fairySaveData.EventFairy;
    }

    #endregion
}
