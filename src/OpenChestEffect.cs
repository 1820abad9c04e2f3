/*
 * Plays a chest opening: the chest shakes and bursts, its parts fly out to set positions, and they
 * are revealed one by one. PlayEffect builds a single DOTween sequence, and the skip button can
 * jump to its end once it has run 0.5 s. Completion is reported either by the sequence's
 * OnComplete or, after a skip, by a delayed call from SkipEffect, with isSkippingAnim keeping
 * OnComplete from reporting it as well.
 */
using UnityEngine;
using System;
using System.Linq;
using DG.Tweening;

public class OpenChestEffect : VisualEffect
{
    public tk2dBaseSprite chestSprite;
    public ParticleSystem chestFragmentsParticleSystem;
    public AlphaLoopTween glowLoopTween;
    public tk2dBaseSprite glowSprite;
    public ChestCustomCreaturePartUI[] parts;
    public Transform[] partPositions;
    public tk2dUIItem skipButton;

    private Sequence sequence;
    private bool isAnimSkippable;
    private bool isSkippingAnim;

    private void Awake()
    {
        if (skipButton != null)
        {
            skipButton.OnClick += SkipEffect;
            // Hidden until PlayEffect shows it, and hidden again in OnEffectComplete.
            skipButton.gameObject.SetActive(false);
        }
    }

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);

        for (int i = 0; i < parts.Length; ++i)
        {
            // Parts start stacked at the effect's local position with transparent text, ready to
            // fly out.
            parts[i].transform.localPosition = transform.localPosition;
            parts[i].SetTextAlpha(0);
        }

        sequence = DOTween.Sequence();

        DOTween.Kill(glowLoopTween, false);

        if (skipButton != null)
        {
            skipButton.gameObject.SetActive(true);
        }

        sequence.InsertCallback(0.5f, () =>
        {
            isAnimSkippable = true;
        });

        sequence.AppendCallback(() => MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CHEST_SHAKE, false));
        sequence.Append(chestSprite.transform.DOShakePosition(1, new Vector3(40, 40, 0), 30, 90, false, true));
        sequence.Join(chestSprite.transform.DOScale(new Vector3(0.9f, 0.9f, 1), 1f));
        sequence.Join(glowSprite.DOToAlpha(0, 1));

        sequence.AppendCallback(() =>
        {
            chestSprite.transform.localScale = Vector3.zero;
            chestFragmentsParticleSystem.Play();
            MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CHEST_BURST, false);
        });

        // The duration so far marks the burst. Every part is inserted at that time, so all fly out
        // together over 0.3 s, each to the partPositions entry with the same index, which needs at
        // least as many entries as parts.
        var burstTime = sequence.Duration();
        for (int i = 0; i < parts.Length; ++i)
        {
            var part = parts[i];
            Vector3 endPos = partPositions[i].localPosition;
            sequence.InsertCallback(burstTime, () =>
            {
                part.gameObject.SetActiveWithCheck(true);
                part.HideItem();
            });
            sequence.Insert(burstTime, part.transform.DOLocalMove(endPos, 0.3f).SetEase(Ease.OutQuad));
        }

        sequence.AppendInterval(0.5f);

        // Parts are then revealed in turn, each taking 0.7 s for item and text plus a 0.3 s pause;
        // three parts add 3 s.
        for (int i = 0; i < parts.Length; ++i)
        {
            var item = parts[i];
            sequence.AppendCallback(() => MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.CHEST_ITEM, false));
            sequence.Append(item.RevealItem(0.7f));
            sequence.Join(item.FadeInText(0.7f, 0.3f));
            sequence.AppendInterval(0.3f);
        }

        sequence.AppendCallback(() =>
        {
            isAnimSkippable = false;
        });

        // Complete also fires this, so after a skip it returns and the delayed call in SkipEffect
        // reports completion instead.
        sequence.OnComplete(() =>
        {
            if (isSkippingAnim) return;
            OnEffectComplete();
        });
    }

    private void OnEffectComplete()
    {
        base.InvokeCompleteEvent();
        if (skipButton != null)
        {
            skipButton.gameObject.SetActive(false);
        }
    }

    private void SkipEffect()
    {
        if (!isAnimSkippable) return;
        isAnimSkippable = false;
        isSkippingAnim = true;

        if (sequence.IsPlaying())
        {
            // Called without withCallbacks, so DOTween jumps to the end without firing the
            // inserted and appended callbacks, while OnComplete still fires and returns early.
            sequence.Complete();
        }

        var endSequence = DOTween.Sequence();
        float tweenDuration = 0.5f;
        // Completion is reported 0.5 s after the skip.
        endSequence.InsertCallback(tweenDuration, () => OnEffectComplete());

        isSkippingAnim = false;
    }
}
