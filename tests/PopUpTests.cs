/*
 * Tests OptionPopUp on a GameObject created after GameSession.Start, so its buttons appear under
 * the path "OptionPopUp/". The tests count each callback's calls and check the pop-up's state and
 * visibility after taps.
 */
using UnityEngine;
using Xunit;

public class PopUpTests
{
    private static OptionPopUp ShowOption(System.Action yes, System.Action no)
    {
        // The session starts first so the new root object is part of the screen that
        // GameSession.Tap searches.
        GameSession.Start();
        OptionPopUp popUp = new GameObject("OptionPopUp").AddComponent<OptionPopUp>();
        popUp.ShowPopUp(yes, no);
        return popUp;
    }

    [Fact]
    public void YesRunsItsCallbackOnceAndKeepsThePopUpOpen()
    {
        int yes = 0, no = 0;
        OptionPopUp popUp = ShowOption(() => yes++, () => no++);

        GameSession.Tap("OptionPopUp/yesButton");
        // The second tap must not run the yes callback again.
        GameSession.Tap("OptionPopUp/yesButton");

        Assert.Equal(1, yes);
        Assert.Equal(0, no);
        Assert.Equal(PopUp.State.Opened, popUp.currentState);
        Assert.True(popUp.gameObject.activeSelf);
    }

    [Fact]
    public void CloseCountsAsNoAndHidesThePopUp()
    {
        int yes = 0, no = 0;
        OptionPopUp popUp = ShowOption(() => yes++, () => no++);

        GameSession.Tap("OptionPopUp/closeButton");

        Assert.Equal(0, yes);
        Assert.Equal(1, no);
        Assert.False(popUp.gameObject.activeSelf);
        Assert.DoesNotContain("OptionPopUp", GameSession.Screen);
    }

    [Fact]
    public void DelayedButtonsComeOnOnlyAfterTheDelay()
    {
        int yes = 0;
        GameSession.Start();
        OptionPopUp popUp = new GameObject("OptionPopUp").AddComponent<OptionPopUp>();
        // Set before ShowPopUp, so the buttons start disabled; only the yes callback is given
        // here.
        popUp.delayButtonsEnabling = true;
        popUp.ShowPopUp(() => yes++);

        GameSession.Tap("OptionPopUp/yesButton");
        Assert.Equal(0, yes);
        // Waiting exactly the pop-up's own delay must be enough for the button to respond.
        GameSession.Wait(popUp.delayDuration);
        GameSession.Tap("OptionPopUp/yesButton");
        Assert.Equal(1, yes);
    }
}
