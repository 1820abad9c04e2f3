// Stand-in for the game's co-op server: in-process, it keeps the players' contributions to each day's war, the battles
// they entered with the helpers each was given, and the thanks sent to the players whose creatures helped in a fight,
// in CoopServer/Coop.json under the persistent data folder, or in the file the COOP_SERVER setting names, where games
// with other persistent data folders meet.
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

    /// <summary>A battle a player entered, with their creature as it was, the players whose creatures helped in it and
    /// those of them already thanked.</summary>
    public class Battle
    {
        public int token;
        public string playerId;
        public string playerName;
        public int playerRank;
        /// <summary>By part id: body, legs, left claw, right claw.</summary>
        public string[] creatureParts;
        public DateTime date;
        public List<string> helperIds = new List<string>();
        public List<string> thankedIds = new List<string>();
    }

    public class State
    {
        public List<Contribution> contributions = new List<Contribution>();
        public List<Battle> battles = new List<Battle>();
        public List<Thanks> thanks = new List<Thanks>();
    }

    /// <summary>The most helpers a battle is given.</summary>
    public const int MaxHelpers = 3;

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

    /// <summary>Adds the points won and the reptiles killed to the player's part in the war of that day.</summary>
    public static void AddContribution(string playerId, DateTime date, int amount, int reptiles)
    {
        State state = ReadState();
        Contribution contribution = state.contributions.Find(candidate => candidate.playerId == playerId && !candidate.claimed && candidate.date.Date == date.Date);
        if (contribution == null)
        {
            contribution = new Contribution { playerId = playerId, date = date.Date };
            state.contributions.Add(contribution);
        }
        contribution.amount += amount;
        contribution.reptiles += reptiles;
        WriteState(state);
    }

    /// <summary>Records the player's battle and gives its token and its helpers: the last battle of each of the other
    /// players who entered one most recently, up to MaxHelpers. Null for a player with no creature.</summary>
    public static List<Battle> EnterCoopBattle(string playerId, string playerName, int playerRank, string[] creatureParts, DateTime date, out int token)
    {
        token = 0;
        if (creatureParts == null)
        {
            return null;
        }
        State state = ReadState();
        List<Battle> helpers = new List<Battle>();
        for (int i = state.battles.Count - 1; i >= 0 && helpers.Count < MaxHelpers; i--)
        {
            Battle battle = state.battles[i];
            if (battle.playerId != playerId && !helpers.Exists(helper => helper.playerId == battle.playerId))
            {
                helpers.Add(battle);
            }
        }
        token = state.battles.Count + 1;
        state.battles.Add(new Battle
        {
            token = token, playerId = playerId, playerName = playerName, playerRank = playerRank, creatureParts = creatureParts, date = date,
            helperIds = helpers.ConvertAll(helper => helper.playerId)
        });
        WriteState(state);
        return helpers;
    }

    /// <summary>Thanks from the player of the battle of that token to one of its helpers, once: false if the battle is
    /// not theirs, the helper was not in it or was thanked already.</summary>
    public static bool SendThanks(string fromPlayerId, int token, string toPlayerId, string fromName, int fromRank, string[] fromCreatureParts, int exp)
    {
        State state = ReadState();
        Battle battle = state.battles.Find(candidate => candidate.token == token && candidate.playerId == fromPlayerId);
        if (battle == null || !battle.helperIds.Contains(toPlayerId) || battle.thankedIds.Contains(toPlayerId))
        {
            return false;
        }
        battle.thankedIds.Add(toPlayerId);
        state.thanks.Add(new Thanks { toPlayerId = toPlayerId, fromName = fromName, fromRank = fromRank, fromCreatureParts = fromCreatureParts, exp = exp });
        WriteState(state);
        return true;
    }
}
