/*
 * Extends the jade progress bar with a "current/required" text. While levels are pending, it holds
 * the bar full, and when they are cleared it tweens the bar back to the real fraction. The cached
 * requirement, lastRequiredExp, links the two states: every normal update and every clear
 * refreshes it, and the pending state displays it.
 */
using DG.Tweening;
using UnityEngine;

public class AncientJadeProgressBarUi : AncientJadeProgressBar
{
    public tk2dTextMesh progressText;

    private const string FORMAT = "{0}/{1}";

    /// <summary>
    /// Required experience from the last normal update or clear. A value of 0 means it has not been
    /// filled yet.
    /// </summary>
    private float lastRequiredExp;

    protected override void Awake()
    {
        // This replaces the base Awake without calling it, so each manager event gets exactly one
        // subscription.
        actualClipWidth = (1 - leftMarginClip - rightMarginClip);

        MonoSingleton<MonthlyLevelManager>.Instance.OnInit += OnExpChangedHandler;
        MonoSingleton<MonthlyLevelManager>.Instance.OnExpChanged += OnExpChangedHandler;
        MonoSingleton<MonthlyLevelManager>.Instance.OnLevelUp += OnExpChangedHandler;
    }

    protected override void OnExpChangedHandler()
    {
        // While levels are pending, the bar stays full and shows the last cached requirement on
        // both sides. Before the first normal update that cache is filled with the current one.
        if (MonoSingleton<MonthlyLevelManager>.Instance.NewLevelCount > 0)
        {
            if (lastRequiredExp == 0)
            {
                lastRequiredExp = MonoSingleton<MonthlyLevelManager>.Instance.RequiredExpForNextLevel;
            }
            UpdateProgressBar(1);
            UpdateProgressText(lastRequiredExp, lastRequiredExp);
        }
        else
        {
            var expFraction = MonoSingleton<MonthlyLevelManager>.Instance.GetExpFraction();
            
            UpdateProgressBar(expFraction);

            lastRequiredExp = MonoSingleton<MonthlyLevelManager>.Instance.RequiredExpForNextLevel;
            UpdateProgressText(MonoSingleton<MonthlyLevelManager>.Instance.CurrentExp, lastRequiredExp);
        }
    }

    private void UpdateProgressText(float currentExp, float requiredExp)
    {
        if (progressText != null)
        {
            progressText.SetText(string.Format(FORMAT, currentExp, requiredExp), true);
        }
    }

    /// <summary>
    /// Called after the base class clears the pending levels. The bar tweens while the text jumps
    /// to the new values immediately.
    /// </summary>
    public override void PlayClearNewLevelsTween()
    {
        var expFraction = MonoSingleton<MonthlyLevelManager>.Instance.GetExpFraction();
        // The tween lasts 0.5 seconds and starts from the bar's current, full width.
        TweenProgressBar(expFraction, .5f);

        lastRequiredExp = MonoSingleton<MonthlyLevelManager>.Instance.RequiredExpForNextLevel;
        UpdateProgressText(MonoSingleton<MonthlyLevelManager>.Instance.CurrentExp, lastRequiredExp);
    }

    public void TweenProgressBar(float targetRatio, float duration)
    {
        // Uses the same rounding and margin mapping as UpdateProgressBar, so a target of 0.5 also
        // ends at 0.48 with the default margins, eased with InCubic.
        targetRatio = (float)System.Math.Round(targetRatio, 2);

        float actualTargetWidth = actualClipWidth * targetRatio;
        TweenBarValueWidth(leftMarginClip + actualTargetWidth, duration, Ease.InCubic);
    }


}
