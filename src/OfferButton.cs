using UnityEngine;

/// <summary>
/// A HUD button for a timed offer: it shows while its promotion runs, with the time left, and opens the offer's
/// pop-up.
/// </summary>
public class OfferButton : SpriteButton
{
    public string promotionId;
    public tk2dTextMesh timeText;
    public PopUp offerPopUp;

    protected override void Awake()
    {
        base.Awake();
        OnClick += () => offerPopUp.ShowPopUp();
    }

    protected override void Start()
    {
        CheckRemainingTime();
    }

    /// <summary>Shows the button while the offer runs, and hides it once it ends.</summary>
    public void CheckRemainingTime()
    {
        gameObject.SetActiveWithCheck(MonoSingleton<PromotionManager>.Instance.IsPromotionActive(promotionId));
    }

    private void Update()
    {
        float remaining = MonoSingleton<PromotionManager>.Instance.GetPromotionRemainingTime(promotionId);
        timeText.SetText(DateTimeEx.SecondsToHourMinutesString(remaining));
        if (remaining <= 0f)
        {
            CheckRemainingTime();
        }
    }
}
