using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A flash along a line of the bingo board that has just been completed: the line sweeps out from its middle, holds,
/// and fades; then it completes.
/// </summary>
public class BingoLineCompleteEffect : VisualEffect
{
    public tk2dSlicedSprite lineSprite;

    public void SetLength(float length)
    {
        lineSprite.dimensions = new Vector2(length, lineSprite.dimensions.y);
    }

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        gameObject.SetActive(true);
        lineSprite.SetAlpha(1f);
        lineSprite.transform.localScale = new Vector3(0f, 1f, 1f);
        DOTween.Sequence()
            .Append(lineSprite.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutCubic))
            .AppendInterval(0.2f)
            .Append(lineSprite.DOToAlpha(0f, 0.3f))
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                InvokeCompleteEvent();
            })
            .SetTarget(this);
    }
}
