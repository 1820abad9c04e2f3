using System;
using DG.Tweening;
using Evmevan;
using UnityEngine;

/// <summary>
/// A chest's reward shown where it came out: its icon pops up with its amount, stays a moment and fades; then it
/// completes.
/// </summary>
public class BingoChestRewardItemEffect : VisualEffect
{
    public tk2dSprite iconSprite;
    public tk2dTextMesh amountText;
    public float holdDuration = 1.2f;

    /// <summary>The reward's amount as the effect shows it, such as "x50".</summary>
    public string GetMultiplyFormat(int amount)
    {
        return string.Format(Language.Get("ui_textformat_multiply"), amount);
    }

    public void SetParams(Vector3 position, tk2dSpriteData iconSpriteData, string amount)
    {
        transform.position = position;
        iconSprite.SetSprite(iconSpriteData);
        amountText.SetText(amount);
    }

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        gameObject.SetActive(true);
        iconSprite.SetAlpha(1f);
        amountText.SetAlpha(1f);
        transform.localScale = Vector3.zero;
        DOTween.Sequence()
            .Append(transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic))
            .AppendInterval(holdDuration)
            .Append(iconSprite.DOToAlpha(0f, 0.3f))
            .Join(amountText.DOToAlpha(0f, 0.3f))
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                InvokeCompleteEvent();
            })
            .SetTarget(this);
    }
}
