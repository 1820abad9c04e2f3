/*
 * Checks the settings pop-up opened from the menu: the volume sliders, account sign-in and
 * linking, the name pop-up, the user-id copy button, and the notification and power-saving panels.
 * Each check looks at the screen text and at what survives GameSession.Restart. Accounts come from
 * environment variables that one test sets and clears in a finally block. Printed captures console
 * output, where the game's clipboard copy shows up.
 */
using System;
using System.IO;
using Xunit;

public class SettingsTests
{
    private const string Settings = "PopUpManager/MENU/settingsPopUp/";

    private static void OpenSettings()
    {
        GameSession.Tap("GameManager/uiManager/menuButton");
        GameSession.Tap("PopUpManager/MENU/settingsButton");
    }

    /// <summary>What the game prints while the action runs.</summary>
    private static string Printed(Action action)
    {
        // Swaps Console.Out for a StringWriter while the action runs, then puts the earlier writer
        // back.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }

    [Fact]
    public void TheVolumeSlidersSetTheVolumesWhichAreKeptAfterQuitAndStart()
    {
        GameSession.Start();
        OpenSettings();
        // The bars are 600 units long, centred on the screen's middle.
        Assert.True(UnityEngine.PlayerScreen.Tap(Settings + "bgmVolumeSlider/barUIItem", new UnityEngine.Vector2(390, 1260)));
        // A tap at x 390 on a bar running from 240 to 840 gives (390 − 240) / 600 = 0.25; x 2000
        // lies past the bar's end and gives the full 1.
        Assert.True(UnityEngine.PlayerScreen.Tap(Settings + "sfxVolumeSlider/barUIItem", new UnityEngine.Vector2(2000, 1110)));
        // Restart reloads the saved settings, so the volumes read back are the ones that were
        // kept.
        GameSession.Restart();

        Assert.Equal(0.25f, AudioManager.Instance.m_bgmVolume, 3);
        Assert.Equal(1f, AudioManager.Instance.m_sfxVolume, 3);
    }

    [Fact]
    public void SigningInLinkingAndAnAccountLinkedElsewhere()
    {
        GameSession.Start();
        // Points the cloud-save account store at a file in this session's folder.
        Environment.SetEnvironmentVariable("CLOUD_SAVE_ACCOUNTS", Path.Combine(GameSession.Folder, "Accounts.json"));
        try
        {
            Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb-first");
            Environment.SetEnvironmentVariable("GAME_SERVICE_ACCOUNT", "gs-first");
            OpenSettings();
            // Signing in with Facebook gives the first user id, 100001; the game service button
            // then offers to link.
            GameSession.Tap(Settings + "facebookLoginButton");
            Assert.Contains(Settings + "userIdText \"User ID: 100001\"", GameSession.Screen);
            Assert.Contains(Settings + "gameServiceLoginButtons[0]/buttonText \"Link\"", GameSession.Screen);
            GameSession.Tap(Settings + "gameServiceLoginButtons[0]");
            Assert.Contains(Settings + "gameServiceLoginButtons[0]/buttonText \"Logged in\"", GameSession.Screen);
            Assert.Contains(Settings + "facebookLoginButton/buttonText \"Logged in\"", GameSession.Screen);

            // Another device, signed in to its own game service account, links the first one's Facebook account.
            Environment.SetEnvironmentVariable("GAME_SERVICE_ACCOUNT", "gs-second");
            // A new Start stands for another device, signed in only with gs-second.
            GameSession.Start();
            OpenSettings();
            GameSession.Tap(Settings + "gameServiceLoginButtons[0]");
            Assert.Contains(Settings + "userIdText \"User ID: 100002\"", GameSession.Screen);
            GameSession.Tap(Settings + "facebookLoginButton");
            // fb-first already belongs to user 100001, so linking it here shows the account-exists
            // error instead.
            Assert.Contains("PopUpManager/LOGIN_EXIST_ERROR/messageText", GameSession.Screen);

            // A third, signed in with Facebook, links the first one's game service account and becomes that account.
            Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", "fb-third");
            Environment.SetEnvironmentVariable("GAME_SERVICE_ACCOUNT", "gs-first");
            // This device has its own save, with 77 gems.
            GameSession.Start(GameSession.SavedGame(("Player", new { Gems = 77 })));
            OpenSettings();
            GameSession.Tap(Settings + "facebookLoginButton");
            GameSession.Tap(Settings + "gameServiceLoginButtons[0]");
            // Linking gs-first, which is already tied to 100001, asks for a restart, deletes the
            // local save and switches this device to user 100001.
            Assert.Contains("PopUpManager/RESTART/messageText", GameSession.Screen);
            Assert.False(File.Exists(GameSession.SaveFile));
            Assert.Equal("100001", CloudSaveManager.Instance.UserId);
        }
        finally
        {
            // These are cleared even when an assertion fails, so later tests start signed out.
            Environment.SetEnvironmentVariable("CLOUD_SAVE_ACCOUNTS", null);
            Environment.SetEnvironmentVariable("FACEBOOK_ACCOUNT", null);
            Environment.SetEnvironmentVariable("GAME_SERVICE_ACCOUNT", null);
        }
    }

    [Fact]
    public void TheNameChangesThroughItsPopUpAndTheCopyButtonCopiesTheUserIdOnceSignedIn()
    {
        GameSession.Start();
        OpenSettings();
        GameSession.Tap(Settings + "changePlayerNameButton");
        GameSession.Tap("PopUpManager/CHANGE_NAME/randomNameButton");
        // The random name is read back from the text mesh because the test cannot know it in
        // advance.
        string name = UnityEngine.PlayerScreen.Find("PopUpManager/CHANGE_NAME/nameText").GetComponent<tk2dTextMesh>().text;
        GameSession.Tap("PopUpManager/CHANGE_NAME/confirmButton");
        Assert.Contains(Settings + "playerNameText \"" + name + "\"", GameSession.Screen);

        // Before any sign-in, the copy button prints no clipboard line; after Facebook sign-in, it
        // copies user id 100001.
        Assert.DoesNotContain("Clipboard", Printed(() => GameSession.Tap(Settings + "copyUserIdButton")));
        GameSession.Tap(Settings + "facebookLoginButton");
        Assert.Contains("Clipboard: 100001", Printed(() => GameSession.Tap(Settings + "copyUserIdButton")));
        Assert.Equal(name, (string)GameSession.Saved("Player")["Name"]);
    }

    [Fact]
    public void ThePanelsKeepTheirSettingsAndPowerSavingTakesTheHitEffectsFromTheFight()
    {
        GameSession.Start();
        OpenSettings();
        GameSession.Tap(Settings + "notificationUI/openButton");
        // The notification switch goes off and power saving goes on; after Restart, the switches
        // must still show those states.
        GameSession.Tap(Settings + "notificationUI/panel/switchButton");
        GameSession.Tap(Settings + "powerSavingUI/openButton");
        GameSession.Tap(Settings + "powerSavingUI/panel/switchButton");
        Assert.Contains(Settings + "versionLabel \"v1.4.2\"", GameSession.Screen);
        GameSession.Restart();
        OpenSettings();
        GameSession.Tap(Settings + "notificationUI/openButton");
        GameSession.Tap(Settings + "powerSavingUI/openButton");

        string screen = GameSession.Screen;
        Assert.Contains(Settings + "notificationUI/panel/switchButton/switchSprite/sprite sprite=switch_off", screen);
        Assert.Contains(Settings + "powerSavingUI/panel/switchButton/switchSprite/sprite sprite=switch_on", screen);
        // A touch at x 540, followed by 40 checks 0.1 s apart (4 seconds in all), during which no
        // creature_hit sprite may show.
        GameSession.Touch(540, 300);
        for (int i = 0; i < 40; i++)
        {
            GameSession.Wait(0.1f);
            Assert.DoesNotContain("creature_hit", GameSession.Screen);
        }
    }
}
