/*
 * Checks the statistics pop-up against a hand-written save, its console share text, and play time
 * adding up across a restart.
 */
using System;
using System.IO;
using Xunit;

public class StatisticsTests
{
    /// <summary>
    /// Each Data section is itself a JSON string, which doubles the escaping; AutoCreature nests
    /// one level deeper, as a JSON array of JSON strings.
    /// </summary>
    private const string SavedGame = "{\"Version\":52,\"Data\":{" +
        "\"Statistics\":\"{\\\"AccumulatedGold\\\":1234567,\\\"AccumulatedMonsterKills\\\":4200,\\\"HighestDistanceReached\\\":12345,\\\"AccumulatedPlayTime\\\":3600}\"," +
        "\"Evolution\":\"{\\\"Counts\\\":{\\\"1\\\":1}}\",\"AutoCreature\":\"[\\\"{\\\\\\\"Lvl\\\\\\\":5}\\\",\\\"{\\\\\\\"Lvl\\\\\\\":7}\\\"]\"}}";

    [Fact]
    public void TheMenusStatisticsShowWhatTheGameCountedAndShareIt()
    {
        GameSession.Start(SavedGame);
        GameSession.Wait(5f);
        GameSession.Tap("GameManager/uiManager/menuButton");
        GameSession.Tap("PopUpManager/MENU/statisticsButton");

        string screen = GameSession.Screen;
        // 1,234,567 gold shows as 1.23M and 4200 kills as 4.2K.
        Assert.Contains("statisticsPopUp/totalGoldText \"1.23M\"", screen);
        Assert.Contains("statisticsPopUp/totalMonsterKillsText \"4.2K\"", screen);
        Assert.Contains("statisticsPopUp/emeraldEvolutionsCollectedText \"1/2\"", screen);
        // Queen levels sum the two saved creatures, 5 + 7 = 12; play time is the saved 3600
        // seconds plus the 5 waited, 1:00:05.
        Assert.Contains("statisticsPopUp/totalQueenLevelsText \"12\"", screen);
        Assert.Contains("statisticsPopUp/playTimeText \"1:00:05\"", screen);

        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // The share text goes to the console, so Console.Out is swapped for a StringWriter and
        // restored before asserting.
        Console.SetOut(output);
        GameSession.Tap("PopUpManager/MENU/statisticsPopUp/facebookShareButton");
        Console.SetOut(console);
        Assert.Contains("Facebook share: I have swum 12,345m and defeated 4.2K monsters!", output.ToString());
    }

    [Fact]
    public void PlayTimeAddsUpOverSavesAndStarts()
    {
        GameSession.Start();
        GameSession.Wait(10f);
        GameSession.Restart();
        GameSession.Wait(20f);

        // 10 seconds before the restart and 20 after add up to 30, rounded to the nearest second.
        Assert.Equal(30, (int)Math.Round((double)GameSession.Saved("Statistics")["AccumulatedPlayTime"]));
    }
}
