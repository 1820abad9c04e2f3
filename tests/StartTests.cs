/*
 * Checks starting and restarting a game session. A fresh start renders the HUD and saves each
 * manager's section without exceptions, a restart keeps acquired crystals, and an empty save
 * string starts a new game.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsEachManagerAndQuitSavesThem()
    {
        GameSession.Start();
        string screen = GameSession.Screen;
        // Each expected line ends in a newline, so the whole screen line must match, not just its
        // start.
        Assert.Contains("GameManager/uiManager/menuButton [tap]\n", screen);
        Assert.Contains("GameManager/uiManager/goldText \"0\"\n", screen);
        Assert.Contains("GameManager/uiManager/progressText \"1m\"\n", screen);
        Assert.Contains("GameManager/uiManager/monsterHealthText \"10/10\"\n", screen);

        // A new game already saves 30 crystal entries, not only the ones acquired.
        Assert.Equal(30, ((JObject)GameSession.Saved("Crystal")["Crystals"]).Count);
        Assert.NotNull(GameSession.Saved("Player")["Gems"]);
        Assert.Equal(0, EngineLoop.ExceptionCount);
    }

    [Fact]
    public void QuitAndRestartRestoresCrystalCountsAndNewFlags()
    {
        GameSession.Start();
        MonoSingleton<CrystalManager>.Instance.AcquireCrystal(new CrystalData { crystalIndex = 203 });
        MonoSingleton<CrystalManager>.Instance.AcquireCrystal(new CrystalData { crystalIndex = 203 });

        // Restart saves on quit and loads on start, so the two acquisitions of 203 return as count
        // 2, still flagged new.
        GameSession.Restart();

        CrystalData crystal = MonoSingleton<CrystalManager>.Instance.GetCrystalDataByIndex(203);
        Assert.Equal(2, crystal.crystalCount);
        Assert.True(crystal.isNewCrystal);
        Assert.Equal(2, MonoSingleton<CrystalManager>.Instance.TotalCrystalCount);
    }

    [Fact]
    public void AnEmptySaveFileStartsANewGame()
    {
        GameSession.Start("");

        Assert.Equal(0, MonoSingleton<CrystalManager>.Instance.TotalCrystalCount);
        Assert.Equal(0, EngineLoop.ExceptionCount);
        Assert.Equal(0, (int)GameSession.Saved("Player")["Gems"]);
    }
}
