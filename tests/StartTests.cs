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
        Assert.Equal("GameManager/uiManager/menuButton [tap]\nGameManager/uiManager/goldText \"0\"\nGameManager/uiManager/relicsText \"0 DNA\"\nGameManager/uiManager/progressText \"1m\"\n"
            + "GameManager/uiManager/monsterHealthText \"10/10\"\nGameManager/uiManager/openUpgradeMenuButton [tap]\nGameManager/uiManager/monsterGoldBoostButton [tap]\n"
            + "GameManager/uiManager/monsterGoldBoostButton/alertIcon sprite=alert_icon\n", GameSession.Screen.Substring(0, GameSession.Screen.IndexOf("PowerUpManager")));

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
