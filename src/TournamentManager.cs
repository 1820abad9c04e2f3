using System;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The tournaments, over the tournament server: when joining opens and closes; the room the player swims in, whose
/// players the ranking lists from the furthest; the end of the player's own run and of the whole tournament; the
/// player's progress, uploaded to the room as it grows; and the trophies that prizes give, which promote the player
/// through the tiers (leagues). The room, the player's status, trophies and tier are kept in the saved game.
/// </summary>
public class TournamentManager : MonoSingleton<TournamentManager>, ISaveGameDataHandler
{
    public enum PlayerStatus
    {
        Away,
        Joined,
        Left
    }

    public enum ServerResult
    {
        SUCCESS,
        FAILED,
        NO_INTERNET,
        UPLOAD_IN_PROGRESS
    }

    /// <summary>A player's place in the room's ranking.</summary>
    public class TournamentRankingData
    {
        public int rank;
        public string name;
        public int progress;
        /// <summary>Whether this is the player of this game.</summary>
        public bool isPlayer;
    }

    // The places the adjacent ranking shows around the player's.
    private const int ADJACENT_RANKING_COUNT = 3;

    private class SaveData
    {
        /// <summary>The id the server knows this player by.</summary>
        public string PlayerId = Guid.NewGuid().ToString("N");
        public string RoomId;
        public DateTime TournamentDate;
        public PlayerStatus Status;
        public int Trophies;
        public int Tier = FormulaSettings.Instance.tournamentVars.defaultTier;
        public bool HasPendingUploadProgress;
        public DateTime? TournamentPlayerEndTime;
        public DateTime? TournamentEndTime;
    }

    private SaveData data = new SaveData();

    private Action uploadFinished;

    private bool hasAskedJoinTime;

    /// <summary>A new ranking came from the server.</summary>
    public event Action OnRankingUpdated;

    /// <summary>The join times came from the server.</summary>
    public event Action OnTournamentTimeUpdated;

    /// <summary>The player has entered a room: their first progress reached it.</summary>
    public event Action OnJoinTournament;

    /// <summary>When joining the current or next tournament opens and closes; DateTime.MaxValue until the server has
    /// told.</summary>
    public DateTime TournamentJoinStartTime { get; private set; } = DateTime.MaxValue;

    public DateTime TournamentJoinEndTime { get; private set; } = DateTime.MaxValue;

    /// <summary>The room's players from the first; empty until a ranking comes.</summary>
    public List<TournamentRankingData> RankingsList { get; private set; } = new List<TournamentRankingData>();

    /// <summary>The player's place in RankingsList (from 0).</summary>
    public int PlayerCurrentRankingIndex { get; private set; } = -1;

    /// <summary>The player's place with those just before and after it, or the last places when the player is near the
    /// end.</summary>
    public List<TournamentRankingData> AdjacentRankingList { get; private set; } = new List<TournamentRankingData>();

    /// <summary>When the last ranking came (server time); none yet since the start.</summary>
    public DateTime? LastRankingUpdateTime { get; private set; }

    public bool IsRetrieveInProgress { get; private set; }

    public bool IsUploadInProgress { get; private set; }

    public void Load()
    {
        SaveGameSystem.Instance.RegisterSaveGameData("Tournament", this);
        PlayerSystem.Instance.OnProgressUpdated += PlayerProgressUpdatedHandler;
        MonoSingleton<PollingHelper>.Instance.OnOneSecondInterval += OneSecondIntervalHandler;
    }

    private DateTime Now
    {
        get { return MonoSingleton<TimeManager>.Instance.ServerUtcTime; }
    }

    public bool IsConnectionReachable
    {
        get { return NetworkUtils.IsConnectionReachable(); }
    }

    public bool HasTournamentRoomId
    {
        get { return !string.IsNullOrEmpty(data.RoomId); }
    }

    public string TournamentRoomId
    {
        get { return data.RoomId; }
    }

    /// <summary>The day of the tournament the player's room belongs to.</summary>
    public DateTime TournamentDate
    {
        get { return data.TournamentDate; }
    }

    public PlayerStatus CurrentPlayerStatus
    {
        get { return data.Status; }
    }

    public bool IsTournamentAvailableForJoin
    {
        get { return TournamentJoinStartTime <= Now && Now < TournamentJoinEndTime; }
    }

    /// <summary>Whether the player's progress has grown since it last reached the room.</summary>
    public bool HasPendingUploadProgress
    {
        get { return data.HasPendingUploadProgress; }
    }

    public bool HasValueForTournamentPlayerEndTime
    {
        get { return data.TournamentPlayerEndTime.HasValue; }
    }

    /// <summary>When the player's own run is over, as the room told.</summary>
    public DateTime TournamentPlayerEndTime
    {
        get { return data.TournamentPlayerEndTime.Value; }
    }

    public bool HasPlayerTournamentEnded
    {
        get { return HasValueForTournamentPlayerEndTime && Now >= TournamentPlayerEndTime; }
    }

    public bool HasValueForTournamentEndTime
    {
        get { return data.TournamentEndTime.HasValue; }
    }

    /// <summary>When every run of the room's tournament is over and the prizes can be claimed.</summary>
    public DateTime TournamentEndTime
    {
        get { return data.TournamentEndTime.Value; }
    }

    public bool HasTournamentEnded
    {
        get { return HasValueForTournamentEndTime && Now >= TournamentEndTime; }
    }

    public int PlayerTrophies
    {
        get { return data.Trophies; }
    }

    public int PlayerTier
    {
        get { return data.Tier; }
    }

    public int defaultMaxPlayersPerRoom
    {
        get { return FormulaSettings.Instance.tournamentVars.defaultMaxPlayersPerRoom; }
    }

    public TournamentTierSettings GetCurrentTierSettings()
    {
        return GetTierSettings(PlayerTier);
    }

    public TournamentTierSettings GetDefaultTierSettings()
    {
        return GetTierSettings(FormulaSettings.Instance.tournamentVars.defaultTier);
    }

    private static TournamentTierSettings GetTierSettings(int tier)
    {
        return Array.Find(FormulaSettings.Instance.tournamentVars.tiers, settings => settings.tier == tier);
    }

    /// <summary>The prize of the tier that the rank wins: the last one whose lower bound it has reached.</summary>
    public TournamentPrizeSettings GetPrizeSetting(int tier, int rank)
    {
        return Array.FindLast(GetTierSettings(tier).prizes, prize => prize.rankLowerBound <= rank);
    }

    /// <summary>Adds the trophies and promotes the player through every tier whose trophies they now hold; true if it
    /// did.</summary>
    public bool AddTrophy(int amount)
    {
        data.Trophies += amount;
        bool isPromoted = false;
        TournamentTierSettings nextTier = GetTierSettings(data.Tier + 1);
        while (nextTier != null && data.Trophies >= nextTier.trophyRequirement)
        {
            data.Tier = nextTier.tier;
            isPromoted = true;
            nextTier = GetTierSettings(data.Tier + 1);
        }
        return isPromoted;
    }

    /// <summary>Out of the room, back to joining the next tournament.</summary>
    public void ResetTournament()
    {
        data.RoomId = null;
        data.Status = PlayerStatus.Away;
        data.HasPendingUploadProgress = false;
        data.TournamentPlayerEndTime = null;
        data.TournamentEndTime = null;
        RankingsList = new List<TournamentRankingData>();
        AdjacentRankingList = new List<TournamentRankingData>();
        PlayerCurrentRankingIndex = -1;
        LastRankingUpdateTime = null;
    }

    /// <summary>Asks the server for a room of the tournament open for joining and takes it: the player has joined, and
    /// enters the room with their first upload. Fails when no join window is open.</summary>
    public void JoinTournament(Action<ServerResult> callback)
    {
        if (!IsConnectionReachable)
        {
            callback?.Invoke(ServerResult.NO_INTERNET);
            return;
        }
        string roomId = TournamentServer.JoinRoom(Now, defaultMaxPlayersPerRoom, out TournamentServer.Tournament tournament);
        if (roomId == null)
        {
            callback?.Invoke(ServerResult.FAILED);
            return;
        }
        data.RoomId = roomId;
        data.Status = PlayerStatus.Joined;
        data.TournamentDate = tournament.joinStartTime.Date;
        data.TournamentEndTime = tournament.endTime;
        callback?.Invoke(ServerResult.SUCCESS);
    }

    /// <summary>The player leaves: their progress no longer goes up to the room, where they keep their place until the
    /// tournament ends and its prize can be claimed.</summary>
    public void LeaveTournament()
    {
        data.Status = PlayerStatus.Left;
    }

    /// <summary>Asks the server when joining the current or next tournament opens and closes; with none to come, the
    /// times are unknown again.</summary>
    public void CheckTimeLeftToJoinTournament(Action<ServerResult> callback)
    {
        if (!IsConnectionReachable)
        {
            callback?.Invoke(ServerResult.NO_INTERNET);
            return;
        }
        TournamentServer.Tournament tournament = TournamentServer.GetJoinWindow(Now);
        if (tournament == null)
        {
            TournamentJoinStartTime = DateTime.MaxValue;
            TournamentJoinEndTime = DateTime.MaxValue;
            callback?.Invoke(ServerResult.FAILED);
            return;
        }
        TournamentJoinStartTime = tournament.joinStartTime;
        TournamentJoinEndTime = tournament.joinEndTime;
        OnTournamentTimeUpdated?.Invoke();
        callback?.Invoke(ServerResult.SUCCESS);
    }

    /// <summary>Uploads the player's name, prestiges and current progress to the room; the room answers with the end of
    /// the player's run.</summary>
    public void RetryUpdateTournamentRoomPlayer(string roomId, string name, int prestigeCount, Action<ServerResult> callback)
    {
        if (IsUploadInProgress)
        {
            callback?.Invoke(ServerResult.UPLOAD_IN_PROGRESS);
            return;
        }
        if (!IsConnectionReachable)
        {
            callback?.Invoke(ServerResult.NO_INTERNET);
            return;
        }
        IsUploadInProgress = true;
        TournamentServer.Player player = TournamentServer.UpdateRoomPlayer(roomId, data.PlayerId, name, prestigeCount, PlayerSystem.Instance.Progress, Now, out bool joined);
        IsUploadInProgress = false;
        if (player != null)
        {
            data.HasPendingUploadProgress = false;
            data.TournamentPlayerEndTime = player.endTime;
        }
        Action finished = uploadFinished;
        uploadFinished = null;
        finished?.Invoke();
        if (joined)
        {
            OnJoinTournament?.Invoke();
        }
        callback?.Invoke(player != null ? ServerResult.SUCCESS : ServerResult.FAILED);
    }

    /// <summary>Runs the action once no upload is in progress: now, or when the one running finishes.</summary>
    public void WaitForUploadInProgress(Action action)
    {
        if (IsUploadInProgress)
        {
            uploadFinished += action;
        }
        else
        {
            action();
        }
    }

    /// <summary>Fetches the room's ranking, with the ends of the player's run and of the tournament.</summary>
    public void RetrieveTournamentRoomPlayersRanking(string roomId, Action<ServerResult> callback = null)
    {
        if (!IsConnectionReachable)
        {
            callback?.Invoke(ServerResult.NO_INTERNET);
            return;
        }
        IsRetrieveInProgress = true;
        List<TournamentServer.Player> players = TournamentServer.GetRanking(roomId, out TournamentServer.Tournament tournament);
        IsRetrieveInProgress = false;
        int playerIndex = players == null ? -1 : players.FindIndex(player => player.id == data.PlayerId);
        if (playerIndex < 0)
        {
            callback?.Invoke(ServerResult.FAILED);
            return;
        }
        List<TournamentRankingData> rankings = new List<TournamentRankingData>();
        for (int i = 0; i < players.Count; i++)
        {
            rankings.Add(new TournamentRankingData { rank = i + 1, name = players[i].name, progress = players[i].progress, isPlayer = i == playerIndex });
        }
        RankingsList = rankings;
        PlayerCurrentRankingIndex = playerIndex;
        int adjacentCount = Math.Min(ADJACENT_RANKING_COUNT, rankings.Count);
        AdjacentRankingList = rankings.GetRange(Math.Max(0, Math.Min(playerIndex - 1, rankings.Count - adjacentCount)), adjacentCount);
        data.TournamentDate = tournament.joinStartTime.Date;
        data.TournamentEndTime = tournament.endTime;
        data.TournamentPlayerEndTime = players[playerIndex].endTime;
        LastRankingUpdateTime = Now;
        OnRankingUpdated?.Invoke();
        callback?.Invoke(ServerResult.SUCCESS);
    }

    /// <summary>The player's progress grows while their run lasts: it goes up to the room.</summary>
    private void PlayerProgressUpdatedHandler()
    {
        if (HasTournamentRoomId && data.Status == PlayerStatus.Joined && !HasPlayerTournamentEnded)
        {
            data.HasPendingUploadProgress = true;
            RetryUpdateTournamentRoomPlayer(data.RoomId, PlayerSystem.Instance.Name, PlayerSystem.Instance.PrestigeCount, null);
        }
    }

    /// <summary>The join times are asked for on the first tick after the start, and again each time the known join
    /// window has closed.</summary>
    private void OneSecondIntervalHandler()
    {
        if (TournamentJoinEndTime == DateTime.MaxValue ? !hasAskedJoinTime : TournamentJoinEndTime <= Now)
        {
            hasAskedJoinTime = true;
            CheckTimeLeftToJoinTournament(null);
        }
    }

    public string GetSaveGameData()
    {
        return JsonConvert.SerializeObject(data);
    }

    public void LoadSaveGameData(int versionNumber, string dataString)
    {
        data = JsonConvert.DeserializeObject<SaveData>(dataString);
    }
}
