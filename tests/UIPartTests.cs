/*
 * Checks reusable UI components inside a running GameSession. Each test creates a GameObject,
 * attaches the component, drives it with taps, simulated presses or a layout reshape, and advances
 * time with Wait. It then checks counters hooked to the component's events, or the transform,
 * scale and wrap-width values the component sets.
 */
using UnityEngine;
using Xunit;

public class UIPartTests
{
    [Fact]
    public void TwoClicksWithinTheLimitMakeADoubleClick()
    {
        GameSession.Start();
        tk2dUIItemEx itemEx = new GameObject("Item").AddComponent<tk2dUIItemEx>();
        int doubleClicks = 0;
        itemEx.OnDoubleClick += () => doubleClicks++;

        GameSession.Tap("Item");
        // Two taps 0.5 s apart count as one double click; the third tap, 1.5 s later, falls
        // outside the limit and adds none.
        GameSession.Wait(0.5f);
        GameSession.Tap("Item");
        Assert.Equal(1, doubleClicks);

        GameSession.Wait(1.5f);
        GameSession.Tap("Item");
        Assert.Equal(1, doubleClicks);
    }

    [Fact]
    public void TextWrapsToTheLayoutWidthAndFollowsItsReshape()
    {
        GameSession.Start();
        GameObject gameObject = new GameObject("Label");
        // The object stays inactive so that the layout bounds and margin are set before the
        // component's activation code runs.
        gameObject.SetActive(false);
        WordWrapByLayout wrap = gameObject.AddComponent<WordWrapByLayout>();
        wrap.uiLayout.bMax = new Vector3(300.7f, 40f, 0f);
        wrap.wordwrapWidthMargin = 20f;
        gameObject.SetActive(true);
        GameSession.Wait(0.1f);
        // The width is the layout's width minus the margin, cut to whole units: 300.7 − 20 = 280.7
        // gives 280; after the reshape adds 100, 400.7 − 20 gives 380.
        Assert.Equal(280, wrap.textMesh.wordWrapWidth);

        wrap.uiLayout.Reshape(Vector3.zero, new Vector3(100f, 0f, 0f), true);
        Assert.Equal(380, wrap.textMesh.wordWrapWidth);
    }

    [Fact]
    public void HoldingAnItemLongEnoughIsALongPress()
    {
        GameSession.Start();
        tk2dUIItemEx itemEx = new GameObject("Item").AddComponent<tk2dUIItemEx>();
        int longPresses = 0;
        itemEx.OnLongPress += () => longPresses++;

        // The press is never released: at 0.9 s there is no long press yet, and by 1.1 s at least
        // one has fired.
        itemEx.uiItem.SimulatePress(Vector2.zero);
        GameSession.Wait(0.9f);
        Assert.Equal(0, longPresses);
        GameSession.Wait(0.2f);
        Assert.True(longPresses > 0);
    }

    [Fact]
    public void SlidingTheButtonAllTheWayClicksItAndItSlidesBack()
    {
        GameSession.Start();
        SlideButton button = new GameObject("Slide").AddComponent<SlideButton>();
        button.slideDirection = SlideButton.SlideDirection.Right;
        button.slideMaxDistance = 2f;
        int clicks = 0;
        button.OnClick += () => clicks++;
        tk2dUIItem item = button.GetUIItem();
        // Screen pixels per world unit for the orthographic UI camera: the screen height divided
        // by the view's height in units, which is twice orthographicSize.
        float pixelsPerUnit = Camera.ScreenHeight / (2f * tk2dUIManager.Instance.uiCamera.orthographicSize);

        // The first press sets the start point and the second moves one unit right, so the button
        // sits at x = 1. That is short of slideMaxDistance 2, so the release gives no click.
        item.SimulatePress(new Vector2(540f, 960f));
        item.SimulatePress(new Vector2(540f + pixelsPerUnit, 960f));
        GameSession.Wait(0.1f);
        Assert.Equal(1f, button.buttonTransform.localPosition.x, 3);
        item.SimulateRelease();
        Assert.Equal(0, clicks);

        // The wait lets the button slide back first. A three-unit drag is clamped at the 2-unit
        // maximum, the release then clicks once, and 0.6 s later the button is back at 0.
        GameSession.Wait(0.5f);
        item.SimulatePress(new Vector2(540f, 960f));
        item.SimulatePress(new Vector2(540f + 3f * pixelsPerUnit, 960f));
        GameSession.Wait(0.1f);
        Assert.Equal(2f, button.buttonTransform.localPosition.x, 3);
        item.SimulateRelease();
        Assert.Equal(1, clicks);
        GameSession.Wait(0.6f);
        Assert.Equal(0f, button.buttonTransform.localPosition.x, 3);
    }

    [Fact]
    public void AShrinkableButtonShrinksItsIconOnClickAndGrowsBack()
    {
        GameSession.Start();
        GameObject buttonObject = new GameObject("Shrink");
        // Kept inactive so that shrinkPercentage is set before the button first sets up its icon.
        buttonObject.SetActive(false);
        ShrinkableButton button = buttonObject.AddComponent<ShrinkableButton>();
        button.shrinkPercentage = 20;
        buttonObject.SetActive(true);

        GameSession.Tap("Shrink");
        GameSession.Wait(button.scaleTime);
        // A 20 percent shrink scales x to 0.8 while z stays at 1.
        Assert.Equal(0.8f, button.icon.scale.x, 3);
        Assert.Equal(1f, button.icon.scale.z, 3);

        button.GrowBack();
        GameSession.Wait(button.scaleTime);
        Assert.Equal(1f, button.icon.scale.x, 3);
    }
}
