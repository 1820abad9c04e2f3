// Stand-in for the game's tournament server: in-process, it puts joining players in rooms and keeps the tournaments,
// their rooms and the progress the players upload in TournamentServer/Tournaments.json under the persistent data
// folder, or in the file the TOURNAMENT_SERVER setting names, where games with other persistent data folders meet in
// one room. The tournaments' times are written there by whoever runs them; no file, no tournament.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class TournamentServer
{
    public class Tournament
    {
        public DateTime joinStartTime;
        public DateTime joinEndTime;
        /// <summary>When the last runs are over and the rankings final.</summary>
        public DateTime endTime;
        /// <summary>Hours a player's run lasts from joining.</summary>
        public double playerHours;
        public List<Room> rooms = new List<Room>();
    }

    public class Room
    {
        public string id;
        public List<Player> players = new List<Player>();
    }

    public class Player
    {
        public string id;
        public string name;
        public int prestigeCount;
        public int progress;
        /// <summary>When the player's run is over: playerHours after joining, at the latest the tournament's end.</summary>
        public DateTime endTime;
        public DateTime updateTime;
    }

    public static string TournamentsFile
    {
        get
        {
            string file = Environment.GetEnvironmentVariable("TOURNAMENT_SERVER");
            return string.IsNullOrEmpty(file) ? Path.Combine(Application.persistentDataPath, "TournamentServer", "Tournaments.json") : file;
        }
    }

    private static List<Tournament> ReadTournaments()
    {
        return File.Exists(TournamentsFile) ? JsonConvert.DeserializeObject<List<Tournament>>(File.ReadAllText(TournamentsFile)) : new List<Tournament>();
    }

    private static void WriteTournaments(List<Tournament> tournaments)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(TournamentsFile));
        File.WriteAllText(TournamentsFile, JsonConvert.SerializeObject(tournaments, Formatting.Indented));
    }

    private static Room FindRoom(List<Tournament> tournaments, string roomId, out Tournament tournament)
    {
        tournament = tournaments.Find(candidate => candidate.rooms.Exists(room => room.id == roomId));
        return tournament == null ? null : tournament.rooms.Find(room => room.id == roomId);
    }

    /// <summary>The tournament open for joining at that time, else the next one to open; null if there is none.</summary>
    public static Tournament GetJoinWindow(DateTime now)
    {
        List<Tournament> open = ReadTournaments().FindAll(tournament => tournament.joinEndTime > now);
        open.Sort((a, b) => a.joinStartTime.CompareTo(b.joinStartTime));
        return open.Count > 0 ? open[0] : null;
    }

    /// <summary>Puts a joining player in a room of the tournament open for joining at that time: the first room that
    /// holds fewer than maxPlayers players, else a new one. Answers with the room's id, or null (and no tournament) when
    /// no join window is open.</summary>
    public static string JoinRoom(DateTime now, int maxPlayers, out Tournament tournament)
    {
        List<Tournament> tournaments = ReadTournaments();
        tournament = tournaments.Find(candidate => candidate.joinStartTime <= now && now < candidate.joinEndTime);
        if (tournament == null)
        {
            return null;
        }
        Room room = tournament.rooms.Find(candidate => candidate.players.Count < maxPlayers);
        if (room == null)
        {
            room = new Room { id = Guid.NewGuid().ToString("N") };
            tournament.rooms.Add(room);
            WriteTournaments(tournaments);
        }
        return room.id;
    }

    /// <summary>Records the player's name, prestiges and progress in the room; a player not in it yet joins it now
    /// (joined says so) unless the tournament is over. Progress that comes after the player's run is over is not taken. Answers with the player as the
    /// room holds them, or null when no tournament has the room.</summary>
    public static Player UpdateRoomPlayer(string roomId, string playerId, string name, int prestigeCount, int progress, DateTime now, out bool joined)
    {
        List<Tournament> tournaments = ReadTournaments();
        Room room = FindRoom(tournaments, roomId, out Tournament tournament);
        joined = false;
        if (room == null)
        {
            return null;
        }
        Player player = room.players.Find(candidate => candidate.id == playerId);
        if (player == null)
        {
            DateTime runEnd = now.AddHours(tournament.playerHours);
            player = new Player { id = playerId, endTime = runEnd < tournament.endTime ? runEnd : tournament.endTime };
            joined = now < player.endTime;
            if (joined)
            {
                room.players.Add(player);
            }
        }
        if (now < player.endTime)
        {
            player.name = name;
            player.prestigeCount = prestigeCount;
            player.progress = progress;
            player.updateTime = now;
            WriteTournaments(tournaments);
        }
        return player;
    }

    /// <summary>The room's players from the furthest (the first to get there ahead of a tie), with its tournament;
    /// null when no tournament has the room.</summary>
    public static List<Player> GetRanking(string roomId, out Tournament tournament)
    {
        Room room = FindRoom(ReadTournaments(), roomId, out tournament);
        if (room == null)
        {
            return null;
        }
        List<Player> ranking = new List<Player>(room.players);
        ranking.Sort((a, b) => a.progress != b.progress ? b.progress.CompareTo(a.progress) : a.updateTime.CompareTo(b.updateTime));
        return ranking;
    }
}
