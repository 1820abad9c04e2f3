/*
 * Shows monthly level experience as a clipped bar whose visible width lies between two margins. It
 * redraws whenever MonthlyLevelManager reports initialisation, an experience change or a level up.
 * ClearNewLevels clears the manager's pending level count and then redraws through an overridable
 * tween hook.
 */
using UnityEngine;

public class AncientJadeProgressBar : ClippedProgressBar
{
    // Local value for update
    protected float actualClipWidth;
    /// <summary>
    /// The margins are fractions of the full clip width. Only the span between them represents 0 to
    /// 100 percent.
    /// </summary>
    public float leftMarginClip = 0.03f;
    public float rightMarginClip = 0.07f;

    protected virtual void Awake()
    {
        // With the default margins this gives 1 - 0.03 - 0.07 = 0.9.
        actualClipWidth = (1 - leftMarginClip - rightMarginClip);

        // The same redraw handler serves all three events, since each one only needs the current
        // fraction read again.
        MonoSingleton<MonthlyLevelManager>.Instance.OnInit += OnExpChangedHandler;
        MonoSingleton<MonthlyLevelManager>.Instance.OnExpChanged += OnExpChangedHandler;
        MonoSingleton<MonthlyLevelManager>.Instance.OnLevelUp += OnExpChangedHandler;
    }

    /// <summary>
    /// The manager outlives the bar, so the bar leaves its handlers when destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (MonoSingleton<MonthlyLevelManager>.isInstanceReady)
        {
            MonoSingleton<MonthlyLevelManager>.Instance.OnInit -= OnExpChangedHandler;
            MonoSingleton<MonthlyLevelManager>.Instance.OnExpChanged -= OnExpChangedHandler;
            MonoSingleton<MonthlyLevelManager>.Instance.OnLevelUp -= OnExpChangedHandler;
        }
    }

    public void UpdateProgressBar(float ratio)
    {
        // Ratios are rounded to two decimals, so 0.456 becomes 0.46 before scaling.
        ratio = (float)System.Math.Round(ratio, 2);

        float actualRatioWidth = actualClipWidth * ratio;
        // Width is the margin plus the scaled ratio. With the defaults, 0.5 gives 0.03 + 0.9 *
        // 0.5 = 0.48.
        SetBarValueWidth(leftMarginClip + actualRatioWidth);
    }

    protected virtual void OnExpChangedHandler()
    {
        var expFraction = MonoSingleton<MonthlyLevelManager>.Instance.GetExpFraction();

        UpdateProgressBar(expFraction);
    }

    public void InitProgressBar()
    {
        OnExpChangedHandler();


    }

    /// <summary>
    /// The manager's count is cleared before the tween so that subclasses reading NewLevelCount see
    /// zero.
    /// </summary>
    public void ClearNewLevels()
    {
        MonoSingleton<MonthlyLevelManager>.Instance.ClearNewLevelCount();
        PlayClearNewLevelsTween();

    }

    public virtual void PlayClearNewLevelsTween()
    {
        OnExpChangedHandler();

    }
}
