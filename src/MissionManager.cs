/*
 * Turns gameplay events into objective counts and feeds them to every registered Mission, then
 * saves and restores mission state as JSON. Load subscribes handlers on other game systems, and
 * each handler calls TriggerMissionObjective. That raises a private event to which RegisterMission
 * has attached each mission's handler, and each mission counts only its own Objective. Mission
 * holds progress, a target that steps through its data's target list, completed rounds and claimed
 * rewards. EventMission wipes that state when a different run of its server event is live, and
 * TimedMission wipes it when its day period has passed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Random = UnityEngine.Random;

/// <summary>
/// Singleton that is also the save handler under the key "Mission"; Load registers it only after
/// building the fixed missions, which the save methods read without null checks.
/// </summary>
public class MissionManager : MonoSingleton<MissionManager>, ISaveGameDataHandler
{
    /// <summary>
    /// Data assets set in the editor; Load builds one fixed mission from each, and the endless
    /// fairy event mission uses eventMissionData2.
    /// </summary>
    public MissionData watchAdMissionData;
    public MissionData eventMissionData;
    public MissionData coopEventMissionData;
    public MissionData coop2EventMissionData;
    /// <summary>
    /// Pool for tournament missions: CreateTournamentMission picks one entry by a date seed, and
    /// LoadSaveGameData finds one again by its saved id.
    /// </summary>
    public MissionData[] tournamentMissionDataList;
    public MissionData fairyUpgradeEventMissionData;
    public MissionData eventMissionData2;
    public MissionData pearlHuntTimedMissionData;

    /// <summary>
    /// FormerlySerializedAs lets Unity load values serialized under the old field name into the
    /// renamed field.
    /// </summary>
    [FormerlySerializedAs("goldenRayIdolEventMission")]
    public IdolEventMission goldenRayIdolQuest;

    [FormerlySerializedAs("burrowerCrabIdolEvent")]
    public IdolEventMission burrowerCrabIdolQuest;

    [FormerlySerializedAs("evmevanMiniCrabIdolEvent")]
    public IdolEventMission evmevanMiniCrabIdolQuest;

    /// <summary>
    /// Selects which idol quest's sub-missions GetSaveGameData writes; the main missions of all
    /// three quests are saved whatever it holds.
    /// </summary>
    public IdolQuestManager.IdolQuests idolQuestActivated = IdolQuestManager.IdolQuests.None;

    /// <summary>
    /// A Mission counts an objective only when this value equals the objective in its MissionData,
    /// so a new trigger needs both a value here and a caller of TriggerMissionObjective.
    /// </summary>
    public enum Objective
    {
        AdsWatched,
        EventFairyActivated,
        Clicks,
        FairyActivated,
        CoopFragments,
        Coop2Fragments,
        FairyFragments,
        DepthAdvanced,
        AbilitiesUsed,
        CrabLevelUpgraded,
        QueenSpawnUnlocked,
        FairiesCollected,
        ReptilesKilled,
        EcdysisDone,
        EnterCoopMode,
        GoldenRayFragments,
        BurrowerCrabFragments,
        MiniCrabFragments,
        EventFairyUpgraded,
        BossPearlDropped
    }

    /// <summary>
    /// Maps only the three fragment objectives to their idol quest; any other objective returns
    /// null, so callers must check for it.
    /// </summary>
    public IdolEventMission GetIdolEventMissionQuest(Objective objective)
    {
        switch (objective)
        {
            case Objective.GoldenRayFragments:
                return goldenRayIdolQuest;
            case Objective.BurrowerCrabFragments:
                return burrowerCrabIdolQuest;
            case Objective.MiniCrabFragments:
                return evmevanMiniCrabIdolQuest;
        }

        return null;
    }

    /// <summary>
    /// Broadcast channel: every registered mission's handler receives every objective with its
    /// count and filters by its own objective.
    /// </summary>
    private event Action<Objective, int> OnMissionObjectiveTriggered;

    /// <summary>
    /// Tracks what has been subscribed, so a mission is never attached to the event twice.
    /// </summary>
    private List<Mission> allMissions = new List<Mission>();

    public Mission WatchAdMission
    {
        get { return watchAdMission; }
    }

    public Mission FairyEventMission
    {
        get { return fairyEventMission; }
    }

    public Mission FairyEventEndlessMission
    {
        get { return fairyEventEndlessMission; }
    }

    public Mission FairyUpgradeEventMission
    {
        get { return fairyUpgradeEventMission; }
    }

    public Mission CoopEventMission
    {
        get { return coopEventMission; }
    }

    public Mission Coop2EventMission
    {
        get { return coop2EventMission; }
    }

    public Mission TournamentMission
    {
        get { return tournamentMission; }
    }

    public Mission PearlHuntDailyMission
    {
        get { return pearlHuntTimedMission; }
    }

    private Mission watchAdMission;
    private Mission fairyEventMission;
    private Mission coopEventMission;
    private Mission coop2EventMission;
    private Mission tournamentMission;
    private Mission fairyUpgradeEventMission;
    private Mission fairyEventEndlessMission;
    private Mission pearlHuntTimedMission;

    /// <summary>
    /// IdolQuestManager is initialized before the three idol quests initialize.
    /// </summary>
    protected override void init()
    {
        base.init();

        MonoSingleton<IdolQuestManager>.Instance.Initialize();

        goldenRayIdolQuest.Initialize();
        burrowerCrabIdolQuest.Initialize();
        evmevanMiniCrabIdolQuest.Initialize();
    }

    /// <summary>
    /// Order matters here: the game-event subscriptions come first, then the missions are built,
    /// registered and given active checks, and only at the end is the manager registered for
    /// saving.
    /// </summary>
    public void Load()
    {
        MonoSingleton<AdManager>.Instance.OnVideoAdCompleted += (string location) => { TriggerMissionObjective(Objective.AdsWatched); };
        MonoSingleton<InputManager>.Instance.OnTap += (Vector3 tapPosition) => { TriggerMissionObjective(Objective.Clicks); };
        // An event fairy adds one EventFairyActivated and FragmentDrop FairyFragments at once;
        // every fairy, event or not, then adds one FairyActivated.
        MonoSingleton<FairyManager>.Instance.OnFairyActivated += (Fairy fairy) =>
        {
            if (fairy.type == Fairy.Type.Event)
            {
                TriggerMissionObjective(Objective.EventFairyActivated);
                TriggerMissionObjective(Objective.FairyFragments, MonoSingleton<FairyManager>.Instance.FragmentDrop);
            }

            TriggerMissionObjective(Objective.FairyActivated);
        };
        MonoSingleton<CoopGameManager>.Instance.OnCoopMonsterDied += (Monster monster) =>
        {
            // Coop kills count only while that event is active: a normal monster adds 1 to both
            // coop fragment objectives, a boss adds 2 to each, and other monster types add
            // nothing.
            if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive("HLWN2018_COOPMONSTER", true))
            {
                switch (monster.type)
                {
                    case Monster.Type.CoopNormal:
                        TriggerMissionObjective(Objective.CoopFragments);
                        TriggerMissionObjective(Objective.Coop2Fragments);
                        break;
                    case Monster.Type.CoopBoss:
                        TriggerMissionObjective(Objective.CoopFragments, 2);
                        TriggerMissionObjective(Objective.Coop2Fragments, 2);
                        break;
                }
            }
        };
        // The progress amount passed by the player system becomes the DepthAdvanced count, so a
        // jump of 3 adds 3 at once.
        PlayerSystem.Instance.OnProgressIncrease += (int i) => { TriggerMissionObjective(Objective.DepthAdvanced, i); };
        MonoSingleton<PowerUpManager>.Instance.OnPowerUpActivated += () => { TriggerMissionObjective(Objective.AbilitiesUsed); };
        PlayerCreatureSystem.Instance.OnPlayerCrabUpgraded += (int i) => { TriggerMissionObjective(Objective.CrabLevelUpgraded, i); };
        MonoSingleton<CreatureSpawnManager>.Instance.OnQueenSpawnUnlock += () => { TriggerMissionObjective(Objective.QueenSpawnUnlocked); };
        // A second subscription to the same fairy event, so FairiesCollected also rises by one for
        // every fairy, event fairies included.
        MonoSingleton<FairyManager>.Instance.OnFairyActivated += a => { TriggerMissionObjective(Objective.FairiesCollected); };
        MonsterSystem.Instance.OnMonsterDied += a => { TriggerMissionObjective(Objective.ReptilesKilled); };
        PlayerSystem.Instance.OnPrestige += () => { TriggerMissionObjective(Objective.EcdysisDone); };
        MonoSingleton<CoopGameManager>.Instance.OnEnterCoopMode += () => { TriggerMissionObjective(Objective.EnterCoopMode); };

        // Event missions take an event code; EventMission uses it to wipe progress that belongs to
        // a different run of that event.
        watchAdMission = new Mission(watchAdMissionData);
        fairyEventMission = new EventMission(eventMissionData, "CARNIVAL2019_BFLY");
        fairyEventEndlessMission = new EventMission(eventMissionData2, "CARNIVAL2019_BFLY");
        coopEventMission = new EventMission(coopEventMissionData, "EASTER2018_COOP");
        coop2EventMission = new EventMission(coop2EventMissionData, "CNY2018_COOP2");
        // Pearl hunt progress resets once at least one whole UTC day has passed since its start
        // date.
        pearlHuntTimedMission = new TimedMission(pearlHuntTimedMissionData, 1);
        fairyUpgradeEventMission = new EventMission(fairyUpgradeEventMissionData, "CARNIVAL2019_BFLY");

        // Only these three missions get active checks; the watch-ad mission and both fairy event
        // missions have none, so IsActive is always true for them and they count whenever
        // triggered.
        coopEventMission.SetActiveDelegate(() => { return MonoSingleton<EventsManager>.Instance.CheckIsEventActive("EASTER2018_COOP", true); });
        coop2EventMission.SetActiveDelegate(() => { return MonoSingleton<EventsManager>.Instance.CheckIsEventActive("CNY2018_COOP2", true); });
        fairyUpgradeEventMission.SetActiveDelegate(() => { return MonoSingleton<EventsManager>.Instance.CheckIsEventActive("CARNIVAL2019_BFLY", true); });

        // Registering attaches each mission's handler to the broadcast; a mission that is built
        // but not registered never counts anything.
        RegisterMission(watchAdMission);
        RegisterMission(fairyEventMission);
        RegisterMission(fairyEventEndlessMission);
        RegisterMission(coopEventMission);
        RegisterMission(coop2EventMission);
        RegisterMission(fairyUpgradeEventMission);
        RegisterMission(pearlHuntTimedMission);

        goldenRayIdolQuest.Initialize();
        burrowerCrabIdolQuest.Initialize();
        evmevanMiniCrabIdolQuest.Initialize();

        // Done last so the save system can only ask for data once all fixed missions exist.
        SaveGameSystem.Instance.RegisterSaveGameData("Mission", this);
    }

    /// <summary>
    /// Count defaults to 1; with no missions registered the event is null and the call does
    /// nothing.
    /// </summary>
    public void TriggerMissionObjective(Objective objective, int objectiveCount = 1)
    {
        if (OnMissionObjectiveTriggered != null)
        {
            OnMissionObjectiveTriggered(objective, objectiveCount);
        }
    }

    /// <summary>
    /// Null and already-registered missions are ignored, which keeps a handler from being attached
    /// twice and counting every objective twice.
    /// </summary>
    public void RegisterMission(Mission mission)
    {
        if (mission != null && !allMissions.Contains(mission))
        {
            allMissions.Add(mission);

            OnMissionObjectiveTriggered += mission.MissionObjectiveTriggeredHandler;
        }
    }

    /// <summary>
    /// Removing a handler that was never attached leaves a C# event unchanged, so the unsubscribe
    /// runs even when the list did not hold the mission.
    /// </summary>
    public void UnregisterMission(Mission mission)
    {
        if (mission != null)
        {
            if (allMissions.Contains(mission))
            {
                allMissions.Remove(mission);
            }

            OnMissionObjectiveTriggered -= mission.MissionObjectiveTriggeredHandler;
        }
    }

    /// <summary>
    /// Does nothing while a tournament mission exists; RemoveTournamentMission must run first for a
    /// new day's pick.
    /// </summary>
    public void CreateTournamentMission(DateTime tournamentDate)
    {
        if (tournamentMission == null)
        {
            // Packs the date as the digits year, month, day (yyyyMMdd), so the seed changes only
            // with the calendar day and the pick after reseeding repeats for the same tournament
            // date.
            var seed = tournamentDate.Year * 10000 + tournamentDate.Month * 100 + tournamentDate.Day;
            Random.InitState(seed);
            var missionData = tournamentMissionDataList.Choice();
            tournamentMission = new Mission(missionData);
            // The mission counts only while the player has joined and their tournament has not
            // ended.
            tournamentMission.SetActiveDelegate(() => { return !MonoSingleton<TournamentManager>.Instance.HasPlayerTournamentEnded && MonoSingleton<TournamentManager>.Instance.CurrentPlayerStatus == TournamentManager.PlayerStatus.Joined; });
            RegisterMission(tournamentMission);
        }
    }

    /// <summary>
    /// Nulling the field is what lets CreateTournamentMission build a fresh one later.
    /// </summary>
    public void RemoveTournamentMission()
    {
        if (tournamentMission != null)
        {
            UnregisterMission(tournamentMission);
            tournamentMission = null;
        }
    }

    /// <summary>
    /// Mission.GetSaveDataClass writes only id, progress and rounds, so claimed rewards are added
    /// here as index lists for the three missions that need them.
    /// </summary>
    public string GetSaveGameData()
    {
        MissionManagerSaveData data = new MissionManagerSaveData();
        data.WatchAd = watchAdMission.GetSaveDataClass();
        data.FairyEvent = fairyEventMission.GetSaveDataClass();
        // Stores indexes of claimed rewards: RewardsClaimed [true, false, true] becomes [0, 2].
        data.FairyEvent.ClaimedRewards = new List<int>();
        for (int i = 0; i < fairyEventMission.RewardsClaimed.Length; i++)
        {
            if (fairyEventMission.RewardsClaimed[i] && !data.FairyEvent.ClaimedRewards.Contains(i))
            {
                data.FairyEvent.ClaimedRewards.Add(i);
            }
        }

        data.FairyEvent2 = fairyEventEndlessMission.GetSaveDataClass();
        data.FairyEvent2.ClaimedRewards = new List<int>();
        for (int i = 0; i < fairyEventEndlessMission.RewardsClaimed.Length; i++)
        {
            if (fairyEventEndlessMission.RewardsClaimed[i] && !data.FairyEvent2.ClaimedRewards.Contains(i))
            {
                data.FairyEvent2.ClaimedRewards.Add(i);
            }
        }

        data.UpFairyEvent = fairyUpgradeEventMission.GetSaveDataClass();

        // Written as null when no tournament mission exists, which makes LoadSaveGameData skip
        // tournament restore.
        if (tournamentMission != null)
        {
            data.Tournament = tournamentMission.GetSaveDataClass();
        }
        else
        {
            data.Tournament = null;
        }

        // The coop and fairy upgrade event missions get no claimed-reward list, so on load their
        // claims are not restored.
        data.CoopEvent = coopEventMission.GetSaveDataClass();
        data.Coop2Event = coop2EventMission.GetSaveDataClass();
        data.Coop2Event.ClaimedRewards = new List<int>();
        for (int i = 0; i < coop2EventMission.RewardsClaimed.Length; i++)
        {
            if (coop2EventMission.RewardsClaimed[i] && !data.Coop2Event.ClaimedRewards.Contains(i))
            {
                data.Coop2Event.ClaimedRewards.Add(i);
            }
        }

        // The TimedMission override returns a TimedMissionSaveData, so this cast keeps the start
        // date.
        data.PearlHunt = pearlHuntTimedMission.GetSaveDataClass() as TimedMissionSaveData;

        data.IdolQuestActivated = idolQuestActivated;

        // Main missions are saved for every idol quest, sub-missions only for the quest named by
        // idolQuestActivated.
        data.GoldenRayIdolMission = new IdolQuestSaveData();
        data.GoldenRayIdolMission.MainMission = goldenRayIdolQuest.MainMission.GetSaveDataClass();
        data.BurrowerCrabIdolMission = new IdolQuestSaveData();
        data.BurrowerCrabIdolMission.MainMission = burrowerCrabIdolQuest.MainMission.GetSaveDataClass();
        data.EvmevanMiniCrabIdolMission = new IdolQuestSaveData();
        data.EvmevanMiniCrabIdolMission.MainMission = evmevanMiniCrabIdolQuest.MainMission.GetSaveDataClass();

        if (idolQuestActivated == IdolQuestManager.IdolQuests.GoldenRayIdol)
        {
            data.GoldenRayIdolMission.SubMissions = new MissionSaveData[goldenRayIdolQuest.MissionList.Count];
            for (int i = 0; i < goldenRayIdolQuest.MissionList.Count; i++)
            {
                data.GoldenRayIdolMission.SubMissions[i] = goldenRayIdolQuest.MissionList[i].GetSaveDataClass();
            }
        }
        else if (idolQuestActivated == IdolQuestManager.IdolQuests.BurrowerCrabIdol)
        {
            data.BurrowerCrabIdolMission.SubMissions = new MissionSaveData[burrowerCrabIdolQuest.MissionList.Count];
            for (int i = 0; i < burrowerCrabIdolQuest.MissionList.Count; i++)
            {
                data.BurrowerCrabIdolMission.SubMissions[i] = burrowerCrabIdolQuest.MissionList[i].GetSaveDataClass();
            }
        }
        else if (idolQuestActivated == IdolQuestManager.IdolQuests.MiniCrabIdol)
        {
            data.EvmevanMiniCrabIdolMission.SubMissions = new MissionSaveData[evmevanMiniCrabIdolQuest.MissionList.Count];
            for (int i = 0; i < evmevanMiniCrabIdolQuest.MissionList.Count; i++)
            {
                data.EvmevanMiniCrabIdolMission.SubMissions[i] = evmevanMiniCrabIdolQuest.MissionList[i].GetSaveDataClass();
            }
        }

        // Serialized with Json.NET; LoadSaveGameData reads it back as the current format.
        return JsonConvert.SerializeObject(data);
    }

    /// <summary>
    /// Upgrades older formats to the current one, applies per-version progress resets, then pushes
    /// the data into every mission; IdolQuestManager.InitQuest runs only after all of it is
    /// restored.
    /// </summary>
    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        MissionManagerSaveData data;
        // Each range has its own JSON shape: up to 19, exactly 20, 21 to 43, and the current
        // format from 44 on, each old shape converted by ParseFrom.
        if (versionNumber <= 19)
        {
            var oldData = JsonConvert.DeserializeObject<MissionManagerSaveData_v19>(dataString);
            data = new MissionManagerSaveData();
            data.ParseFrom(oldData);
        }
        else if (versionNumber <= 20)
        {
            var oldData = JsonConvert.DeserializeObject<MissionManagerSaveData_v20>(dataString);
            data = new MissionManagerSaveData();
            data.ParseFrom(oldData);
        }
        else if (versionNumber <= 43)
        {
            var oldData = JsonConvert.DeserializeObject<MissionManagerSaveData_v43>(dataString);
            data = new MissionManagerSaveData();
            data.ParseFrom(oldData);
        }
        else
        {
            data = JsonConvert.DeserializeObject<MissionManagerSaveData>(dataString);
        }

        // Several version thresholds zero fairy event progress; a version 30 save meets three of
        // them and ends at 0, and a save at version 40 or later keeps its progress.
        if (versionNumber < 25 && data.FairyEvent != null)
        {
            data.FairyEvent.Progress = 0;
        }

        if (versionNumber < 31 && data.FairyEvent != null)
        {
            data.FairyEvent.Progress = 0;
        }

        // Only saves before version 33 with exactly 5 completed coop rounds lose their coop
        // progress.
        if (versionNumber < 33 && data.CoopEvent != null && data.CoopEvent.Completed == 5)
        {
            data.CoopEvent.Progress = 0;
        }

        if (versionNumber < 37 && data.FairyEvent != null)
        {
            data.FairyEvent.Progress = 0;
        }

        // Saves before version 38 rebuild coop2 rounds from the claim count: claims [0, 1, 3] give
        // 3 completed rounds.
        if (versionNumber < 38 && data.Coop2Event != null)
        {
            data.Coop2Event.Completed = data.Coop2Event.ClaimedRewards.Count;
        }

        if (versionNumber < 40 && data.FairyEvent != null)
        {
            data.FairyEvent.Progress = 0;
        }

        // Saves before version 42 wipe the coop event completely, including its claims.
        if (versionNumber < 42 && data.CoopEvent != null)
        {
            data.CoopEvent.Progress = 0;
            data.CoopEvent.Completed = 0;
            data.CoopEvent.ClaimedRewards = null;
        }

        // Event missions check their live event inside SetProgress and may wipe what is restored
        // here if the saved event id differs from it.
        watchAdMission.SetProgress(data.WatchAd);
        fairyEventMission.SetProgress(data.FairyEvent);
        fairyEventEndlessMission.SetProgress(data.FairyEvent2);
        coopEventMission.SetProgress(data.CoopEvent);
        coop2EventMission.SetProgress(data.Coop2Event);
        fairyUpgradeEventMission.SetProgress(data.UpFairyEvent);
        // Skipped when null because TimedMission.SetProgress reads the start date from the cast
        // save data.
        if (data.PearlHunt != null)
        {
            pearlHuntTimedMission.SetProgress(data.PearlHunt);
        }

        // The tournament mission is rebuilt from the pool entry whose id matches the saved one; if
        // several match, the last wins, and if none match the tournament progress is dropped.
        if (data.Tournament != null)
        {
            MissionData missionData = null;
            for (int i = 0; i < tournamentMissionDataList.Length; i++)
            {
                if (tournamentMissionDataList[i].id == data.Tournament.Id)
                {
                    missionData = tournamentMissionDataList[i];
                }
            }

            if (missionData != null)
            {
                tournamentMission = new Mission(missionData);
                tournamentMission.SetProgress(data.Tournament);
                tournamentMission.SetActiveDelegate(() => { return !MonoSingleton<TournamentManager>.Instance.HasPlayerTournamentEnded && MonoSingleton<TournamentManager>.Instance.CurrentPlayerStatus == TournamentManager.PlayerStatus.Joined; });

                RegisterMission(tournamentMission);
            }
        }

        // A saved None leaves the value already in the field.
        if (data.IdolQuestActivated != IdolQuestManager.IdolQuests.None)
        {
            idolQuestActivated = data.IdolQuestActivated;
        }

        // Restored only when the quest has main mission data; sub-missions are matched by list
        // position and slots that are missing or null are skipped.
        if (data.GoldenRayIdolMission != null && goldenRayIdolQuest.mainMissionData != null)
        {
            goldenRayIdolQuest.MainMission.SetProgress(data.GoldenRayIdolMission.MainMission);
            for (int i = 0; i < goldenRayIdolQuest.MissionList.Count; i++)
            {
                if (data.GoldenRayIdolMission.SubMissions.HasIndex(i) && data.GoldenRayIdolMission.SubMissions[i] != null)
                {
                    goldenRayIdolQuest.MissionList[i].SetProgress(data.GoldenRayIdolMission.SubMissions[i]);
                }
            }
        }

        if (data.BurrowerCrabIdolMission != null && burrowerCrabIdolQuest.mainMissionData != null)
        {
            burrowerCrabIdolQuest.MainMission.SetProgress(data.BurrowerCrabIdolMission.MainMission);
            for (int i = 0; i < burrowerCrabIdolQuest.MissionList.Count; i++)
            {
                if (data.BurrowerCrabIdolMission.SubMissions.HasIndex(i) && data.BurrowerCrabIdolMission.SubMissions[i] != null)
                {
                    burrowerCrabIdolQuest.MissionList[i].SetProgress(data.BurrowerCrabIdolMission.SubMissions[i]);
                }
            }
        }

        if (data.EvmevanMiniCrabIdolMission != null && evmevanMiniCrabIdolQuest.mainMissionData != null)
        {
            evmevanMiniCrabIdolQuest.MainMission.SetProgress(data.EvmevanMiniCrabIdolMission.MainMission);
            for (int i = 0; i < evmevanMiniCrabIdolQuest.MissionList.Count; i++)
            {
                if (data.EvmevanMiniCrabIdolMission.SubMissions.HasIndex(i) && data.EvmevanMiniCrabIdolMission.SubMissions[i] != null)
                {
                    evmevanMiniCrabIdolQuest.MissionList[i].SetProgress(data.EvmevanMiniCrabIdolMission.SubMissions[i]);
                }
            }
        }

        // Runs after every idol mission has its progress, so the quest manager starts from
        // restored state.
        MonoSingleton<IdolQuestManager>.Instance.InitQuest();
    }

    /// <summary>
    /// One counter toward a list of targets: progress rises with matching objectives, each
    /// completed round moves the target to the next entry, and each reward is claimed once.
    /// </summary>
    public class Mission
    {
        public event Action OnTargetComplete;
        public event Action OnProgressChange;
        public event Action OnStepComplete;

        /// <summary>
        /// ObscuredInt from the anti-cheat library keeps the value encoded in memory and converts
        /// implicitly to and from int.
        /// </summary>
        private ObscuredInt currentProgress;
        private ObscuredInt currentTarget;
        private ObscuredInt completedRounds;
        private ObscuredInt rewardsLeftCount;
        /// <summary>
        /// Optional gate; while it returns false, IncreaseProgress ignores objectives.
        /// </summary>
        private Func<bool> activeDelegate;

        /// <summary>
        /// One flag per reward, in the same order as the data's rewards and the targets they are
        /// checked against.
        /// </summary>
        private bool[] rewardsClaimed = new bool[0];

        protected MissionData missionData;

        /// <summary>
        /// InitMission is virtual and runs during this constructor, before any subclass constructor
        /// body.
        /// </summary>
        public Mission(MissionData data)
        {
            InitMission(data);
        }

        public virtual string Id
        {
            get { return missionData.id; }
        }

        public Objective MissionObjective
        {
            get { return missionData.objective; }
        }

        public virtual int CurrentProgress
        {
            get { return currentProgress; }
        }

        public virtual int Target
        {
            get { return currentTarget; }
        }

        public RewardItemData[] Rewards
        {
            get { return missionData.rewards; }
        }

        public MissionData Data
        {
            get { return missionData; }
        }

        /// <summary>
        /// Null delegate means always active.
        /// </summary>
        public bool IsActive
        {
            get { return activeDelegate == null ? true : activeDelegate(); }
        }

        public virtual bool IsTargetComplete
        {
            get { return CurrentProgress >= Target; }
        }

        /// <summary>
        /// Progress over target, clamped to 0..1: 3 of 10 gives 0.3 and 15 of 10 gives 1.
        /// </summary>
        public float ProgressRatio
        {
            get { return Mathf.Clamp01(CurrentProgress / (float) Target); }
        }

        public bool IsRepeatable
        {
            get { return missionData.isRepeatable; }
        }

        public bool IsRolloverProgress
        {
            get { return missionData.isRolloverProgress; }
        }

        public bool IsClearProgressWhenRepeating
        {
            get { return missionData.isClearProgressWhenRepeating; }
        }

        public int CompletedRounds
        {
            get { return completedRounds; }
        }

        /// <summary>
        /// A maximumCompletions of 0 means unlimited, so such a mission is never complete; with 3,
        /// it is complete once 3 rounds are done.
        /// </summary>
        public bool IsMissionComplete
        {
            get { return completedRounds >= missionData.maximumCompletions && missionData.maximumCompletions > 0; }
        }

        public bool[] RewardsClaimed
        {
            get { return rewardsClaimed; }
        }

        public int RewardsLeftCount
        {
            get { return rewardsLeftCount; }
        }

        /// <summary>
        /// The last entry of the target list, whatever round the mission is on.
        /// </summary>
        public int FinalTarget
        {
            get { return Data.targets[Data.targets.Length - 1]; }
        }

        /// <summary>
        /// Starts at round 0 on the first target with no claims. The SetProgress(0) call runs
        /// subclass overrides before their constructors set eventCode or daysToReset, but field
        /// initializers have already run, so the empty event code and the -1 days make both checks
        /// return without acting.
        /// </summary>
        protected virtual void InitMission(MissionData data)
        {
            missionData = data;

            rewardsClaimed = new bool[data.rewards.Length];
            for (int i = 0; i < rewardsClaimed.Length; i++)
            {
                rewardsClaimed[i] = false;
            }

            currentTarget = missionData.targets[0];
            completedRounds = 0;

            SetProgress(0);
        }

        /// <summary>
        /// Called for every broadcast objective; anything that is not this mission's objective is
        /// ignored.
        /// </summary>
        public void MissionObjectiveTriggeredHandler(Objective missionObjective, int objectiveCount)
        {
            if (MissionObjective == missionObjective)
            {
                IncreaseProgress(objectiveCount);
            }
        }

        /// <summary>
        /// Counts rewards whose target is reached but not yet claimed, reading targets[i] for
        /// reward i, so the data needs at least as many targets as rewards. Targets [10, 20, 30],
        /// progress 25 and claims [true, false, false] give 1.
        /// </summary>
        protected void UpdateUnclaimedRewardsCount()
        {
            var unclaimedCount = 0;
            var claimed = rewardsClaimed;
            for (var i = 0; i < claimed.Length; i++)
            {
                if (currentProgress >= missionData.targets[i] && !claimed[i])
                {
                    unclaimedCount++;
                }
            }

            rewardsLeftCount = unclaimedCount;
        }

        /// <summary>
        /// Rounds go first so the target can be recomputed from them, claim indexes outside the
        /// reward array are ignored, and progress goes last; null save data changes nothing.
        /// </summary>
        public virtual void SetProgress(MissionSaveData saveData)
        {
            if (saveData != null)
            {
                completedRounds = saveData.Completed;
                ResetCurrentTarget();
                if (saveData.ClaimedRewards != null)
                {
                    for (int i = 0; i < saveData.ClaimedRewards.Count; i++)
                    {
                        if (rewardsClaimed.HasIndex(saveData.ClaimedRewards[i]))
                        {
                            rewardsClaimed[saveData.ClaimedRewards[i]] = true;
                        }
                    }

                    UpdateUnclaimedRewardsCount();
                }

                SetProgress(saveData.Progress);
            }
        }

        /// <summary>
        /// Sets progress directly; each time the result meets the target, the unclaimed count is
        /// refreshed and OnTargetComplete fires again, even if it already fired.
        /// </summary>
        protected virtual void SetProgress(int progress)
        {
            currentProgress = progress;
            if (IsTargetComplete)
            {
                UpdateUnclaimedRewardsCount();
                if (OnTargetComplete != null)
                {
                    OnTargetComplete();
                }
            }
        }

        /// <summary>
        /// Once the target is met, more progress is dropped unless the mission rolls over, and
        /// nothing counts while inactive or after the last allowed round.
        /// </summary>
        public virtual void IncreaseProgress(int increase)
        {
            if (!IsTargetComplete || IsRolloverProgress)
            {
                if (IsActive && !IsMissionComplete)
                {
                    SetProgress(currentProgress + increase);

                    if (OnProgressChange != null)
                    {
                        OnProgressChange();
                    }
                }
            }
        }

        public void SetActiveDelegate(Func<bool> activeDelegate)
        {
            this.activeDelegate = activeDelegate;
        }

        /// <summary>
        /// Rollover keeps the surplus: progress 13 against target 10 leaves 3; otherwise progress
        /// returns to 0.
        /// </summary>
        public void ClearProgress()
        {
            if (IsRolloverProgress)
            {
                SetProgress(currentProgress - Target);
            }
            else
            {
                SetProgress(0);
            }
        }

        /// <summary>
        /// Picks the target for the current round, holding at the last entry: targets [10, 20, 30]
        /// with 5 rounds done gives 30.
        /// </summary>
        protected void ResetCurrentTarget()
        {
            currentTarget = missionData.targets[Mathf.Clamp((int) completedRounds, 0, missionData.targets.Length - 1)];
        }

        /// <summary>
        /// Full wipe of progress, rounds and claims, used when an event run or a timed period
        /// changes.
        /// </summary>
        protected void ResetProgress()
        {
            currentProgress = 0;
            completedRounds = 0;
            for (int i = 0; i < rewardsClaimed.Length; i++)
            {
                rewardsClaimed[i] = false;
            }

            ResetCurrentTarget();
            UpdateUnclaimedRewardsCount();
        }

        /// <summary>
        /// Counts one round if the cap allows it. OnStepComplete fires before any progress
        /// clearing, so listeners still see the finished round's progress.
        /// </summary>
        public void Complete()
        {
            if (completedRounds < missionData.maximumCompletions || missionData.maximumCompletions == 0)
            {
                completedRounds++;
                if (OnStepComplete != null)
                {
                    OnStepComplete();
                }

                // A non-repeatable mission keeps its current progress and target after completing.
                if (IsRepeatable)
                {
                    if (IsClearProgressWhenRepeating)
                    {
                        ClearProgress();
                    }

                    ResetCurrentTarget();
                }
            }
        }

        /// <summary>
        /// Claims one reward by index. An invalid or already-claimed index does nothing, so a
        /// reward cannot add a round twice; otherwise the round count and the next target move with
        /// the claim.
        /// </summary>
        public void Complete(int rewardIndex)
        {
            if (rewardsClaimed.HasIndex(rewardIndex) && !rewardsClaimed[rewardIndex])
            {
                rewardsClaimed[rewardIndex] = true;
                completedRounds++;
                UpdateUnclaimedRewardsCount();
                ResetCurrentTarget();
                if (OnStepComplete != null)
                {
                    OnStepComplete();
                }
            }
        }

        /// <summary>
        /// Claimed rewards are not included; MissionManager adds them where needed.
        /// </summary>
        public virtual MissionSaveData GetSaveDataClass()
        {
            return new MissionSaveData()
            {
                Id = Id,
                Progress = CurrentProgress,
                Completed = CompletedRounds
            };
        }
    }

    /// <summary>
    /// A mission tied to a server event by its code; the live event's id is stored as the mission
    /// id, and progress saved under a different event id is wiped once the event is known.
    /// </summary>
    public class EventMission : Mission
    {
        /// <summary>
        /// True once the live event has been compared; reads and writes skip the check after that.
        /// </summary>
        private bool isEventChecked;
        private string eventId = string.Empty;
        private string eventCode = string.Empty;

        public EventMission(MissionData data, string eventCode) : base(data)
        {
            this.eventCode = eventCode;

            // Runs the check again when event data arrives from the server, which covers accesses
            // made before it was loaded.
            MonoSingleton<EventsManager>.Instance.OnEventLoaded += CheckEvent;
        }

        /// <summary>
        /// Returns the event's id rather than the mission data id, so saves record which event run
        /// the progress belongs to.
        /// </summary>
        public override string Id
        {
            get { return eventId; }
        }

        public override void SetProgress(MissionSaveData saveData)
        {
            if (saveData != null)
            {
                // No check runs while restoring: eventId must be assigned before CheckEvent so saved
                // progress is compared with the live event and wiped if it belongs to another one.
                isEventChecked = true;
                base.SetProgress(saveData);
                eventId = saveData.Id;
                isEventChecked = false;
            }

            // Runs even with null save data, so a fresh mission still adopts the live event id.
            CheckEvent();
        }

        public void SetEventCode(string eventCode)
        {
            this.eventCode = eventCode;
        }

        /// <summary>
        /// Each read checks the event first, so progress left over from another event run is wiped
        /// before anyone sees it.
        /// </summary>
        public override int CurrentProgress
        {
            get
            {
                CheckEvent();
                return base.CurrentProgress;
            }
        }

        public override int Target
        {
            get
            {
                CheckEvent();
                return base.Target;
            }
        }

        protected override void SetProgress(int progress)
        {
            CheckEvent();
            base.SetProgress(progress);
        }

        /// <summary>
        /// Marks itself done only when the event code is set, server event data is loaded and the
        /// event is active; otherwise the next access tries again.
        /// </summary>
        private void CheckEvent()
        {
            if (!isEventChecked)
            {
                if (!string.IsNullOrEmpty(eventCode) && MonoSingleton<EventsManager>.Instance.IsEventLoadedFromServer)
                {
                    if (MonoSingleton<EventsManager>.Instance.CheckIsEventActive(eventCode, true))
                    {
                        var newEventId = MonoSingleton<EventsManager>.Instance.GetEventByEventCode(eventCode).id;
                        // An event id that differs from the stored one resets rounds, progress and
                        // claims, then takes the new id.
                        if (newEventId != eventId)
                        {
                            ResetProgress();
                            eventId = newEventId;
                        }

                        isEventChecked = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A mission whose progress resets after a number of days, measured in whole UTC dates from
    /// server time.
    /// </summary>
    public class TimedMission : Mission
    {
        private bool isDateChecked;
        private DateTime missionStartDate;
        private int daysToReset = -1;

        public TimedMission(MissionData data, int days) : base(data)
        {
            daysToReset = days;
            // Starting from yesterday's device date means a fresh mission with a 1-day period
            // resets and restarts on today's server date at its first synced check.
            missionStartDate = DateTime.UtcNow.Date.AddDays(-1);

            // The check cannot run until server time is synced, so it runs again when syncing
            // completes.
            MonoSingleton<TimeManager>.Instance.OnServerTimeSynced += CheckDate;
        }

        public DateTime MissionStartDate
        {
            get { return missionStartDate; }
        }

        public override void SetProgress(MissionSaveData saveData)
        {
            if (saveData != null)
            {
                // saveData must be a TimedMissionSaveData to carry a start date. The date goes first
                // and no check runs before the progress is in place, so only a restored date from
                // an earlier period resets it.
                var timedData = saveData as TimedMissionSaveData;
                missionStartDate = timedData.StartDate;
                isDateChecked = true;
                base.SetProgress(saveData);
                isDateChecked = false;
                // Null save data leaves the constructor's start date and progress as they are.
                CheckDate();
            }
        }

        /// <summary>
        /// Clears the flag on every read, so any completion check, including the one inside
        /// IncreaseProgress, notices a day that changed during play.
        /// </summary>
        public override bool IsTargetComplete
        {
            get
            {
                isDateChecked = false;
                CheckDate();
                return CurrentProgress >= Target;
            }
        }


        public override int CurrentProgress
        {
            get
            {
                CheckDate();
                return base.CurrentProgress;
            }
        }

        public override int Target
        {
            get
            {
                CheckDate();
                return base.Target;
            }
        }

        protected override void SetProgress(int progress)
        {
            CheckDate();
            base.SetProgress(progress);
        }

        /// <summary>
        /// Needs a positive period and synced server time; until then the flag stays false and
        /// every access retries.
        /// </summary>
        private void CheckDate()
        {
            if (!isDateChecked)
            {
                if (daysToReset > 0)
                {
                    Debug.Log($"Mission Start date : {missionStartDate}");
                    if (MonoSingleton<TimeManager>.Instance.IsServerTimeSync)
                    {
                        var currentTimeDate = MonoSingleton<TimeManager>.Instance.ServerUtcTime;
                        var currentDate = currentTimeDate.Date;
                        // Compares dates only: a start on day D and a server time at any hour of
                        // D+1 gives 1, which meets a period of 1, so progress resets and the start
                        // becomes D+1.
                        var daysElapsed = (currentDate - missionStartDate.Date).Days;
                        if (daysElapsed >= daysToReset)
                        {
                            ResetProgress();
                            missionStartDate = currentTimeDate.Date;
                            Debug.Log("Pearl hunt limit reset");
                        }

                        Debug.LogFormat("Days Passed :{0}", daysElapsed);

                        // Set whether or not a reset happened, so later accesses skip the check
                        // until the flag is cleared again.
                        isDateChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Includes the start date so a reload can tell whether the period already passed.
        /// </summary>
        public override MissionSaveData GetSaveDataClass()
        {
            return new TimedMissionSaveData()
            {
                Id = Id,
                Progress = CurrentProgress,
                Completed = CompletedRounds,
                StartDate = missionStartDate
            };
        }
    }
}
