/*
 * Runs tournaments against a server read from a JSON file. Server writes the tournament list to a
 * new temp file and points TOURNAMENT_SERVER at it, and RoomPlayers reads that file back to see
 * what the game uploaded. Tournament, Room, Player and InRoom build server entries and save
 * sections with times in hours from now, so negative values lie in the past. The tests combine
 * them to reach each phase: joining, a running tournament, the player's own run ended, and a
 * result to claim, including an old result while a new tournament is open.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class TournamentTests : IDisposable
{
    private const string Hud = "GameManager/uiManager/";
    private const string PopUp = "PopUpManager/TOURNAMENT/";
    private const string Rows = PopUp + "leaderboardContainer/leaderboardItemContainer/TournamentLeaderboardItem(Clone)";

    /// <summary>
    /// Path of the current server file; each Server call replaces it, so RoomPlayers reads the
    /// latest one.
    /// </summary>
    private static string serverFile;

    /// <summary>Points the tournament server at a file holding these tournaments.</summary>
    private static void Server(params object[] tournaments)
    {
        // Each call uses a new GUID file name, so switching servers mid-test leaves the previous
        // file as it was.
        serverFile = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(serverFile));
        File.WriteAllText(serverFile, JsonConvert.SerializeObject(tournaments));
        // Setting this variable is what points the game at the file; a later Server call redirects
        // it.
        Environment.SetEnvironmentVariable("TOURNAMENT_SERVER", serverFile);
    }

    public void Dispose()
    {
        // xUnit disposes the class instance after each test, so clearing the variable keeps a test
        // from inheriting another test's server.
        Environment.SetEnvironmentVariable("TOURNAMENT_SERVER", null);
    }

    /// <summary>A tournament whose joining opens and closes, and which ends, that many hours from now; a run lasts a day.</summary>
    private static object Tournament(double joinStart, double joinEnd, double end, params object[] rooms)
    {
        DateTime now = DateTime.UtcNow;
        return new { joinStartTime = now.AddHours(joinStart), joinEndTime = now.AddHours(joinEnd), endTime = now.AddHours(end), playerHours = 24, rooms };
    }

    private static object Room(params object[] players)
    {
        // Every room has the id r1, which matches the RoomId that InRoom saves.
        return new { id = "r1", players };
    }

    /// <summary>A player of the room, named after their id, whose run ends that many hours from now.</summary>
    private static object Player(string id, int progress, double end = 20)
    {
        // Every player's updateTime is set an hour in the past.
        return new { id, name = id, progress, endTime = DateTime.UtcNow.AddHours(end), updateTime = DateTime.UtcNow.AddHours(-1) };
    }

    /// <summary>The saved game's part of a player "me" who joined room r1, whose run and tournament end that many hours
    /// from now.</summary>
    private static (string, object) InRoom(double playerEnd, double end, TournamentManager.PlayerStatus status = TournamentManager.PlayerStatus.Joined, int trophies = 0)
    {
        // Status defaults to Joined and Tier is 1; both end times are relative to now, like the
        // server's times.
        return ("Tournament", new
        {
            PlayerId = "me", RoomId = "r1", Status = status, Tier = 1, Trophies = trophies,
            TournamentPlayerEndTime = DateTime.UtcNow.AddHours(playerEnd), TournamentEndTime = DateTime.UtcNow.AddHours(end)
        });
    }

    private static (string, object) DepthMission(int progress)
    {
        // Seeds the tournament_depth mission at the given progress.
        return ("Mission", new { Tournament = new { Id = "tournament_depth", Progress = progress } });
    }

    private static JArray RoomPlayers()
    {
        // The players of the first room of the first tournament in the current file, as the game's
        // uploads left them.
        return (JArray)JArray.Parse(File.ReadAllText(serverFile))[0]["rooms"][0]["players"];
    }

    /// <summary>Sends the crab at the monster: each touch below it, a fifth of a second apart.</summary>
    private static void Fight(int touches)
    {
        for (int i = 0; i < touches; i++)
        {
            GameSession.Touch(540, 300);
            GameSession.Wait(0.2f);
        }
        // Two more seconds pass after the last touch before the caller reads anything.
        GameSession.Wait(2f);
    }

    /// <summary>Opens the tournament pop-up and lets its once-a-second refresh of the countdown and buttons run.</summary>
    private static void OpenTournament()
    {
        GameSession.Tap(Hud + "tournamentSideButton");
        GameSession.Wait(2f);
    }

    private static void JoinFromTheSideButton()
    {
        // Waits after the caller's Start, then joins through the prestige confirmation.
        GameSession.Wait(2f);
        OpenTournament();
        GameSession.Tap(PopUp + "joinContainer/joinButton");
        GameSession.Tap("PopUpManager/TOURNAMENT_PRESTIGE/yesButton");
    }

    [Fact]
    public void WhileJoiningIsOpenThePopUpShowsTimeAndPrizesAndJoiningThroughItsPrestigeEntersARoomAndStartsTheMission()
    {
        Server(Tournament(-1, 5, 30));
        GameSession.Start(GameSession.SavedGame(("Player", new { Progress = 300 })));
        GameSession.Wait(2f);
        OpenTournament();
        string screen = GameSession.Screen;
        Assert.Contains(PopUp + "joinContainer/joinEndTimeLabelObject \"Joining ends in\"", screen);
        // Joining closes 5 hours after the test begins, so the countdown reads 4:59:, and the
        // seconds are not checked.
        Assert.Contains(PopUp + "joinContainer/timeLeftToJoinText \"4:59:", screen);
        Assert.Contains(PopUp + "joinContainer/joinPrizeItems[1]/rankText \"#2-3\"", screen);
        Assert.Contains(PopUp + "joinContainer/joinPrizeItems[1]/gemText \"30\"", screen);

        GameSession.Tap(PopUp + "joinContainer/joinButton");
        // Joining asks first because it prestiges; the message is matched only up to its start.
        Assert.Contains("PopUpManager/TOURNAMENT_PRESTIGE/messageText \"Joining the tournament starts a new run with an ecdysis: you get 145 DNA", GameSession.Screen);
        GameSession.Tap("PopUpManager/TOURNAMENT_PRESTIGE/yesButton");

        Assert.Contains(Hud + "tournamentMissionButton [tap]", GameSession.Screen);
        JToken tournament = GameSession.Saved("Tournament");
        // The status is saved as the enum's integer value.
        Assert.Equal(TournamentManager.PlayerStatus.Joined, (TournamentManager.PlayerStatus)(int)tournament["Status"]);
        // The new room holds only this player, uploaded at progress 1 rather than the saved 300.
        JToken player = RoomPlayers().Single();
        Assert.Equal((string)tournament["PlayerId"], (string)player["id"]);
        Assert.Equal(1, (int)player["progress"]);
        Assert.Equal(1, (int)GameSession.Saved("Player")["PrestigeCount"]);
        Assert.Equal(0, (int)GameSession.Saved("Mission")["Tournament"]["Progress"]);
    }

    [Fact]
    public void BeforeJoiningOpensTheJoinButtonDoesNothingAndAJoinAfterItClosedIsRefusedWithoutAPrestige()
    {
        // Joining opens in 2 hours, so the join button opens no confirmation.
        Server(Tournament(2, 5, 30));
        GameSession.Start();
        GameSession.Wait(2f);
        OpenTournament();
        Assert.Contains(PopUp + "joinContainer/joinStartTimeLabelObject \"Joining opens in\"", GameSession.Screen);
        GameSession.Tap(PopUp + "joinContainer/joinButton");
        Assert.DoesNotContain("TOURNAMENT_PRESTIGE", GameSession.Screen);

        // A new game with joining open; between the join tap and its confirmation the server is
        // switched to a window that closed an hour ago, so the join is refused.
        Server(Tournament(-1, 5, 30));
        GameSession.Start();
        GameSession.Wait(2f);
        OpenTournament();
        GameSession.Tap(PopUp + "joinContainer/joinButton");
        Server(Tournament(-5, -1, 30));
        GameSession.Tap("PopUpManager/TOURNAMENT_PRESTIGE/yesButton");

        Assert.Contains("PopUpManager/ERROR/messageText \"Something went wrong. Please try again.\"", GameSession.Screen);
        // After the refusal the save has no room, no prestige and no mission.
        Assert.Equal(JTokenType.Null, GameSession.Saved("Tournament")["RoomId"].Type);
        Assert.Equal(0, (int)GameSession.Saved("Player")["PrestigeCount"]);
        Assert.Equal(JTokenType.Null, GameSession.Saved("Mission")["Tournament"].Type);
    }

    [Fact]
    public void ASecondGameJoinsTheSameRoomAndTheRankingShowsBothFromTheProgressUploaded()
    {
        Server(Tournament(-1, 5, 30));
        GameSession.Start(GameSession.SavedGame(("Player", new { Name = "Alice" })));
        JoinFromTheSideButton();
        // A second Start in the same test plays as another player against the same server file, so
        // Bob joins the room Alice is already in.
        GameSession.Start(GameSession.SavedGame(("Player", new { Name = "Bob" })));
        JoinFromTheSideButton();
        OpenTournament();
        string screen = GameSession.Screen;
        Assert.Contains(Rows + "/nameText \"Alice\"", screen);
        // The row without a suffix is the first clone and #1 is the second; Bob ranks second and
        // is highlighted as the player.
        Assert.Contains(Rows + "#1/rankText \"#2\"", screen);
        Assert.Contains(Rows + "#1/nameText \"Bob\"", screen);
        Assert.Contains(Rows + "#1/playerHighlightObject", screen);

        GameSession.Tap(PopUp + "currentRankingContainer/continueButton");
        // After Bob fights, his uploaded progress passes Alice's, moving him to the top row and
        // the #1 prize bracket.
        Fight(40);
        OpenTournament();
        screen = GameSession.Screen;
        Assert.Contains(Rows + "/nameText \"Bob\"", screen);
        Assert.Contains(Rows + "/playerHighlightObject", screen);
        Assert.Contains(PopUp + "currentRankingContainer/currentRankingPrizeItem/rankText \"#1\"", screen);
        Assert.True((int)RoomPlayers().Single(player => (string)player["name"] == "Bob")["progress"] > 1);
    }

    [Fact]
    public void FarDownTheRankingThePopUpShowsTheTopThenThePlayersAroundThePlayer()
    {
        // Rivals score 200, 190, ... down to 90; at 105, me ranks 11th, between rival9 at 110 and
        // rival10 at 100.
        object[] rivals = Enumerable.Range(0, 12).Select(i => Player("rival" + i, 200 - 10 * i)).ToArray();
        Server(Tournament(-1, 5, 30, Room(rivals.Append(Player("me", 105)).ToArray())));
        GameSession.Start(GameSession.SavedGame(InRoom(20, 30), ("Player", new { Progress = 105 })));
        OpenTournament();
        string screen = GameSession.Screen;
        // Rows #0 to #4 show the top five, then the ellipsis, then rows #6 to #8 show ranks 10 to
        // 12 around the player; no row #5 appears.
        Assert.Contains(Rows + "#4/rankText \"#5\"", screen);
        Assert.DoesNotContain(Rows + "#5/", screen);
        Assert.Contains(PopUp + "leaderboardContainer/ellipsisObject", screen);
        Assert.Contains(Rows + "#6/rankText \"#10\"", screen);
        Assert.Contains(Rows + "#7/rankText \"#11\"", screen);
        Assert.Contains(Rows + "#7/nameText \"me\"", screen);
        Assert.Contains(Rows + "#8/rankText \"#12\"", screen);
        // Rank 11 falls in the #11-20 prize bracket, and the next bracket up is #4-10.
        Assert.Contains(PopUp + "currentRankingContainer/currentRankingPrizeItem/rankText \"#11-20\"", screen);
        Assert.Contains(PopUp + "currentRankingContainer/nextRankingPrizeItem/rankText \"#4-10\"", screen);
    }

    [Fact]
    public void OnceThePlayersRunIsOverTheProgressNoLongerReachesTheRoomWhichWaitsForTheOthers()
    {
        // Joining ended long ago and the tournament ends in 5 hours, but the player's own run
        // ended an hour ago.
        Server(Tournament(-30, -20, 5, Room(Player("me", 3, -1))));
        GameSession.Start(GameSession.SavedGame(InRoom(-1, 5), DepthMission(0)));
        Fight(40);
        OpenTournament();

        Assert.Contains(PopUp + "currentRankingContainer/timeUntilEndLabel \"Waiting for the other players\"", GameSession.Screen);
        // Fighting after the run is over leaves the server's progress at 3 and the mission at 0.
        Assert.Equal(3, (int)RoomPlayers().Single()["progress"]);
        Assert.Equal(0, (int)GameSession.Saved("Mission")["Tournament"]["Progress"]);
    }

    [Fact]
    public void LeaveAsksFirstNoKeepsTheTournamentAndYesLeavesItAndClosesBothPopUps()
    {
        Server(Tournament(-1, 5, 30, Room(Player("me", 1))));
        GameSession.Start(GameSession.SavedGame(InRoom(20, 30)));
        OpenTournament();
        GameSession.Tap(PopUp + "currentRankingContainer/leaveButton");
        // No closes only the confirmation; the tournament pop-up stays open and still counts down
        // to the end.
        GameSession.Tap("PopUpManager/TOURNAMENT_LEAVE_CONFIRM/noButton");
        string screen = GameSession.Screen;
        Assert.DoesNotContain("TOURNAMENT_LEAVE_CONFIRM", screen);
        Assert.Contains(PopUp + "currentRankingContainer/timeUntilEndLabel \"Ends in\"", screen);

        GameSession.Tap(PopUp + "currentRankingContainer/leaveButton");
        // Yes closes the confirmation and the tournament pop-up together and saves the status
        // Left.
        GameSession.Tap("PopUpManager/TOURNAMENT_LEAVE_CONFIRM/yesButton");
        Assert.DoesNotContain("PopUpManager/TOURNAMENT", GameSession.Screen);
        Assert.Equal(TournamentManager.PlayerStatus.Left, (TournamentManager.PlayerStatus)(int)GameSession.Saved("Tournament")["Status"]);
    }

    [Fact]
    public void AfterLeavingNeitherTheRoomNorTheMissionCountsNewProgressAndTheLeaveButtonAsksNoMore()
    {
        Server(Tournament(-1, 5, 30, Room(Player("me", 1))));
        // The game starts already Left, so the room keeps progress 1, the mission stays at 0, and
        // leave asks for no confirmation.
        GameSession.Start(GameSession.SavedGame(InRoom(20, 30, TournamentManager.PlayerStatus.Left), DepthMission(0)));
        Fight(40);
        OpenTournament();
        GameSession.Tap(PopUp + "currentRankingContainer/leaveButton");

        string screen = GameSession.Screen;
        Assert.DoesNotContain("TOURNAMENT_LEAVE_CONFIRM", screen);
        Assert.Contains(PopUp + "currentRankingContainer/timeUntilEndLabel \"Waiting for the other players\"", screen);
        Assert.Equal(1, (int)RoomPlayers().Single()["progress"]);
        Assert.Equal(0, (int)GameSession.Saved("Mission")["Tournament"]["Progress"]);
    }

    [Fact]
    public void TheMissionPopUpShowsItsProgressAndItsRewardIsClaimedOnceWithThePrize()
    {
        Server(Tournament(-30, -20, 5, Room(Player("me", 1))));
        // The player's run ends in 20 hours but the tournament ends in 5; the mission starts at 1
        // of 50 metres.
        GameSession.Start(GameSession.SavedGame(InRoom(20, 5), DepthMission(1)));
        Fight(40);
        GameSession.Tap(Hud + "tournamentMissionButton");
        string screen = GameSession.Screen;
        Assert.Contains("PopUpManager/TOURNAMENT_MISSION/missionDescriptionText \"Metres swum: 50\"", screen);
        // The pattern accepts any single digit from 2 to 9, so the exact metres after the fight
        // are not pinned.
        Assert.Matches("TOURNAMENT_MISSION/missionProgressText \"[2-9] / 50\"", screen);
        Assert.Contains("PopUpManager/TOURNAMENT_MISSION/missionRewardAmountText \"3\"", screen);
        GameSession.Tap("PopUpManager/TOURNAMENT_MISSION/closeButton");

        // The mission is complete when the tournament ends; the first place's 5 skill points come with its 3.
        Server(Tournament(-30, -20, -1, Room(Player("me", 1, -2))));
        // A new session after the end, with the mission at 50 of 50 and me the only room member,
        // so me ranks first.
        GameSession.Start(GameSession.SavedGame(InRoom(-1, -1), DepthMission(50)));
        OpenTournament();
        Assert.Contains(PopUp + "missionContainer/missionCompleteRewardGroup/missionRewardIconText/text \"3 Skill points\"", GameSession.Screen);
        GameSession.Tap(PopUp + "resultContainer/claimRewardButton");
        OpenTournament();

        Assert.DoesNotContain(Hud + "tournamentMissionButton", GameSession.Screen);
        Assert.DoesNotContain(PopUp + "resultContainer", GameSession.Screen);
        // 8 skill points: 5 for first place plus the mission's 3; the mission is then cleared and
        // its HUD button is gone.
        Assert.Equal(8, (int)GameSession.Saved("Skill")["SkillPoints"]);
        Assert.Equal(JTokenType.Null, GameSession.Saved("Mission")["Tournament"].Type);
    }

    [Fact]
    public void AfterTheEndTheResultShowsTheRanksPrizeAndClaimingGivesItOnceAndItsTrophiesPromoteTheTier()
    {
        // Rival at 50 against me at 40 puts me second, worth 20 trophies and 30 gems.
        Server(Tournament(-30, -20, -1, Room(Player("rival", 50, -2), Player("me", 40, -2))));
        GameSession.Start(GameSession.SavedGame(InRoom(-2, -1, trophies: 35)));
        OpenTournament();
        string screen = GameSession.Screen;
        Assert.Contains(PopUp + "resultContainer/rewardPrizeItem/rankText \"#2\"", screen);
        Assert.Contains(PopUp + "resultContainer/rewardPrizeItem/trophyText \"20\"", screen);
        Assert.Contains(PopUp + "resultContainer/rewardPrizeItem/gemText \"30\"", screen);
        Assert.Contains(PopUp + "resultContainer/resultProgressText \"40m\"", screen);

        GameSession.Tap(PopUp + "resultContainer/claimRewardButton");
        GameSession.Wait(3f);
        // 35 saved trophies plus 20 make 55, which promotes tier 1 to tier 2, shown as Silver
        // League.
        Assert.Contains("PopUpManager/TOURNAMENT_TIER_PROMOTION/messageText \"You have been promoted to a higher league!\"", GameSession.Screen);
        OpenTournament();
        screen = GameSession.Screen;
        Assert.DoesNotContain(PopUp + "resultContainer", screen);
        Assert.Contains(PopUp + "tierNameTexts[0] \"Silver League\"", screen);

        JToken tournament = GameSession.Saved("Tournament");
        // Claiming clears RoomId, so the result is not offered again.
        Assert.Equal((55, 2, JTokenType.Null), ((int)tournament["Trophies"], (int)tournament["Tier"], tournament["RoomId"].Type));
        Assert.Equal(30, (int)GameSession.Saved("Player")["Gems"]);
        Assert.Equal(3, (int)GameSession.Saved("Skill")["SkillPoints"]);
        // The prize also gives 3 skill points and one crystal, counted as the sum of all saved
        // crystal counts.
        Assert.Equal(1, GameSession.Saved("Crystal")["Crystals"].Children<JProperty>().Sum(crystal => (int)crystal.Value["Count"]));
    }

    [Fact]
    public void AResultWhoseRoomDoesNotListThePlayerSharesNothingAndKeepsTheRoom()
    {
        // The room does not list me, so the rank shows "-", share and claim raise no exception,
        // and RoomId stays r1.
        Server(Tournament(-30, -20, -1, Room(Player("rival", 50, -2))));
        GameSession.Start(GameSession.SavedGame(InRoom(-2, -1)));
        OpenTournament();
        Assert.Contains(PopUp + "resultContainer/rewardPrizeItem/rankText \"-\"", GameSession.Screen);
        GameSession.Tap(PopUp + "resultContainer/shareButton");
        GameSession.Tap(PopUp + "resultContainer/claimRewardButton");
        Assert.Equal(0, EngineLoop.ExceptionCount);
        Assert.Equal("r1", (string)GameSession.Saved("Tournament")["RoomId"]);
    }

    [Fact]
    public void AResultLeftFromAnEndedTournamentIsOfferedByTheClaimOldPopUpOnlyWhileANewOneIsOpen()
    {
        const string ClaimOld = "PopUpManager/TOURNAMENT_CLAIM_OLD/";
        // The same ended tournament object goes to both servers, so its times are identical.
        object ended = Tournament(-50, -40, -1, Room(Player("rival", 50, -2), Player("me", 40, -2)));
        Server(ended);
        GameSession.Start(GameSession.SavedGame(InRoom(-2, -1)));
        GameSession.Wait(2f);
        OpenTournament();
        // With no newer tournament open, the old result does not use the claim-old pop-up.
        Assert.DoesNotContain(ClaimOld, GameSession.Screen);

        Server(ended, Tournament(-1, 5, 30));
        GameSession.Start(GameSession.SavedGame(InRoom(-2, -1)));
        GameSession.Wait(2f);
        OpenTournament();
        string screen = GameSession.Screen;
        // Once a new tournament is open, the side button shows the claim-old pop-up instead of the
        // tournament pop-up.
        Assert.DoesNotContain(PopUp, screen);
        Assert.Contains(ClaimOld + "resultContainer/rewardPrizeItem/rankText \"#2\"", screen);
        Assert.Contains(ClaimOld + "resultContainer/rewardPrizeItem/gemText \"30\"", screen);

        GameSession.Tap(ClaimOld + "resultContainer/claimRewardButton");
        OpenTournament();
        screen = GameSession.Screen;
        Assert.DoesNotContain(ClaimOld, screen);
        Assert.Contains(PopUp + "joinContainer/joinEndTimeLabelObject \"Joining ends in\"", screen);
        // Claiming the old result gives its 30 gems and 3 skill points but no trophies, and the
        // new tournament's join view follows.
        Assert.Equal(30, (int)GameSession.Saved("Player")["Gems"]);
        Assert.Equal(3, (int)GameSession.Saved("Skill")["SkillPoints"]);
        Assert.Equal(0, (int)GameSession.Saved("Tournament")["Trophies"]);
    }
}
