// Stand-in for the game's co-op server: in-process, it keeps the players' contributions to each day's war and the
// thanks sent to the players whose creatures helped in a fight, in CoopServer/Coop.json under the persistent data
// folder, or in the file the COOP_SERVER setting names, where games with other persistent data folders meet.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class CoopServer
{
    /// <summary>A player's part in one day's war: the points they won in it and the reptiles they killed.</summary>
    public class Contribution
    {
        public string playerId;
        public DateTime date;
        public int amount;
        public int reptiles;
        public bool claimed;
    }

    /// <summary>Thanks from a player whose fight the creature of toPlayerId helped, with the exp it gives.</summary>
    public class Thanks
    {
        public string toPlayerId;
        public string fromName;
        public int fromRank;
        /// <summary>The thanking player's creature, by part id: body, legs, left claw, right claw.</summary>
        public string[] fromCreatureParts;
        public int exp;
        public bool delivered;
    }

    public class State
    {
        public List<Contribution> contributions = new List<Contribution>();
        public List<Thanks> thanks = new List<Thanks>();
    }

    /// <summary>A war's totals over every player, and the asking player's own share.</summary>
    public class WarStats
    {
        /// <summary>The day of the player's last contribution not yet claimed; none if there is none.</summary>
        public DateTime? lastContributionDate;
        public int totalContribution;
        public int playerContribution;
        public int totalReptiles;
        public int playerReptiles;
    }

    public static string StateFile
    {
        get
        {
            string file = Environment.GetEnvironmentVariable("COOP_SERVER");
            return string.IsNullOrEmpty(file) ? Path.Combine(Application.persistentDataPath, "CoopServer", "Coop.json") : file;
        }
    }

    private static State ReadState()
    {
        return File.Exists(StateFile) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(StateFile)) : new State();
    }

    private static void WriteState(State state)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(StateFile));
        File.WriteAllText(StateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
    }

    /// <summary>The war of the player's last unclaimed contribution, else the war of today.</summary>
    public static WarStats GetWarStats(string playerId, DateTime today)
    {
        State state = ReadState();
        WarStats stats = new WarStats();
        foreach (Contribution contribution in state.contributions)
        {
            if (contribution.playerId == playerId && !contribution.claimed && (stats.lastContributionDate == null || contribution.date.Date > stats.lastContributionDate))
            {
                stats.lastContributionDate = contribution.date.Date;
            }
        }
        DateTime warDate = stats.lastContributionDate ?? today.Date;
        foreach (Contribution contribution in state.contributions.FindAll(candidate => candidate.date.Date == warDate))
        {
            stats.totalContribution += contribution.amount;
            stats.totalReptiles += contribution.reptiles;
            if (contribution.playerId == playerId)
            {
                stats.playerContribution += contribution.amount;
                stats.playerReptiles += contribution.reptiles;
            }
        }
        return stats;
    }

    /// <summary>Claims the player's contributions to the wars that ended before today: the exp they give is the points
    /// the player won in them. Null when there is none to claim.</summary>
    public static int? ClaimWarReward(string playerId, DateTime today)
    {
        State state = ReadState();
        List<Contribution> ended = state.contributions.FindAll(contribution => contribution.playerId == playerId && !contribution.claimed && contribution.date.Date < today.Date);
        if (ended.Count == 0)
        {
            return null;
        }
        int exp = 0;
        foreach (Contribution contribution in ended)
        {
            exp += contribution.amount;
            contribution.claimed = true;
        }
        WriteState(state);
        return exp;
    }

    /// <summary>The thanks sent to the player that have not reached them yet; they count as delivered from now.</summary>
    public static List<Thanks> TakeThanks(string playerId)
    {
        State state = ReadState();
        List<Thanks> thanks = state.thanks.FindAll(candidate => candidate.toPlayerId == playerId && !candidate.delivered);
        if (thanks.Count > 0)
        {
            thanks.ForEach(candidate => candidate.delivered = true);
            WriteState(state);
        }
        return thanks;
    }
}
