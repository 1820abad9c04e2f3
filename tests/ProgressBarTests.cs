/*
 * Builds each progress-bar component on a new game object after GameSession.Start and checks
 * either the clip fraction of its clipped sprite bar or the values passed to its child bars; the
 * cooldown case advances the session clock so its tween plays.
 */
using DG.Tweening;
using UnityEngine;
using Xunit;

public class ProgressBarTests
{
    [Fact]
    public void VoltronBarClipsBySectionsAndShowsTheFullBarAtFiveCharges()
    {
        GameSession.Start();
        VoltronProgressBar bar = new GameObject("Voltron").AddComponent<VoltronProgressBar>();

        bar.SetVoltronCharges(2);
        // Two charges give (16 + 2 × 50) / 312 ≈ 0.372; below five charges the full-bar object
        // stays hidden.
        Assert.Equal((16f + 2 * 50f) / 312f, bar.clippedSpriteBar.clipTopRight.y, 4);
        Assert.False(bar.fullBarObject.activeSelf);

        bar.SetVoltronCharges(5);
        Assert.True(bar.fullBarObject.activeSelf);
    }

    [Fact]
    public void CooldownBarFillsBetweenItsMarginsAndTweensBackOverTime()
    {
        GameSession.Start();
        CooldownProgressBar bar = new GameObject("Cooldown").AddComponent<CooldownProgressBar>();
        Assert.Equal(0.97f, bar.clippedSpriteBar.clipTopRight.y, 4);

        bar.UpdateProgressBar(0.5f);
        // The fill spans 0.07 to 0.97, so 0.5 gives 0.07 + 0.45 = 0.52; a new bar starts at the
        // full 0.97.
        Assert.Equal(0.07f + 0.9f * 0.5f, bar.clippedSpriteBar.clipTopRight.y, 4);

        Tween tween = bar.ResetCooldownTween(1f, 1f);
        GameSession.Wait(0.5f);
        float halfway = bar.clippedSpriteBar.clipTopRight.y;
        // Half a second into the one-second tween, the clip lies between the 0.52 set above and
        // the 0.97 it returns to.
        Assert.InRange(halfway, 0.53f, 0.96f);
        GameSession.Wait(0.6f);
        Assert.Equal(0.97f, bar.clippedSpriteBar.clipTopRight.y, 4);
    }

    [Fact]
    public void MultipleProgressBarSplitsItsValueOverItsBars()
    {
        GameSession.Start();
        tk2dUIMultipleProgressBar bar = new GameObject("Multiple").AddComponent<tk2dUIMultipleProgressBar>();
        bar.progressBars = new[] { new GameObject("top").AddComponent<tk2dUIProgressBar>(), new GameObject("bottom").AddComponent<tk2dUIProgressBar>() };

        bar.Value = 0.75f;
        // 0.75 over two bars is 1.5 bars' worth: the bottom bar fills and the top gets the
        // remaining 0.5; a value above 1 is clamped to 1.
        Assert.Equal(0.5f, bar.progressBars[0].Value, 4);
        Assert.Equal(1f, bar.progressBars[1].Value, 4);

        bar.Value = 2f;
        Assert.Equal(1f, bar.Value);
        Assert.Equal(1f, bar.progressBars[0].Value, 4);
    }
}
