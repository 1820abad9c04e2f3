/*
 * Shows a newly won monthly skill as a full-screen reveal, then flies its icon back to the item's
 * place on the board. A caller sets it up with SetBingoItem, may add DOTween sequences with
 * SetCustomSequences, and starts it with PlayEffect. PlayEffect builds the opening: an optional
 * seal moves in, shakes and breaks, then the glow, icon and texts fade in and the state becomes
 * WAITFORCLICK. A click on the overlay in that state runs StopEffect, which fades the texts, moves
 * the icon, then re-enables the back button, reports completion and deactivates the object. While
 * animState and isAnimSkippable allow it, the skip button jumps the current sequence to its end.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class NewBingoItemEffect : VisualEffect
{
    [SerializeField]
    private tk2dUIItem overlay;

    [SerializeField]
    private tk2dBaseSprite skillIconSprite;

    [SerializeField]
    private tk2dTextMesh skillDescriptionText;

    [SerializeField]
    private tk2dTextMesh skillTitleText;

    [SerializeField]
    private tk2dTextMesh[] multiLevelStatNameTexts;

    [SerializeField]
    private tk2dTextMesh[] multiLevelStatDescTexts;

    [SerializeField]
    private tk2dBaseSprite sealedItem;

    [SerializeField]
    private ParticleSystem burstEffect;

    [SerializeField]
    private ParticleSystem glowEffect;

    [SerializeField]
    private RotatingGlowEffect rotatingGlow;

    [Header("GlowSpritesData"), Space(5f)]
    [SerializeField]
    private tk2dSpriteData purpleGlowData;

    [SerializeField]
    private tk2dSpriteData greenGlowData;

    [SerializeField]
    private tk2dSpriteData redGlowData;

    [SerializeField]
    private tk2dSpriteData goldGlowData;

    [SerializeField]
    private tk2dSpriteData blueGlowData;

    [SerializeField]
    private tk2dSpriteData legendaryGlowData;

    /// <summary>
    /// The sequence now playing; PlayEffect and StopEffect each replace it, and SkipEffect
    /// completes whichever one it holds.
    /// </summary>
    private Sequence sequence;

    /// <summary>
    /// True only while SkipEffect jumps a sequence to its end, so the final callback of StopEffect
    /// returns instead of completing the effect.
    /// </summary>
    private bool isSkippingAnim;

    public tk2dUIItem skipButton;

    /// <summary>
    /// Gates the skip button: set true 0.5 s into a sealed opening or a sealed rune flight, and
    /// cleared at the end of each sequence and on any skip.
    /// </summary>
    private bool isAnimSkippable;

    private AnimState animState;

    private MonthlySkillManager.MonthlySkill monthlySkill;

    private Vector3 itemPosition;

    /// <summary>
    /// World position the seal starts from; sealEnd is computed in PlayEffect from the icon's
    /// position.
    /// </summary>
    private Vector3 sealStart;

    private Vector3 sealEnd;

    private bool hasFadeOut;

    private bool isSealed;

    private bool hasAddDesc;

    /// <summary>
    /// Optional sequences from SetCustomSequences: startSequence runs before the opening, and
    /// endSequence replaces DefaultRuneMove in StopEffect.
    /// </summary>
    private Sequence startSequence;

    private Sequence endSequence;

    /// <summary>
    /// Enlarged icon scale during the reveal; 1 / 0.59 ≈ 1.6949, the same factor PlayEffect uses
    /// for the seal's end scale, so the seal grows to the icon's size.
    /// </summary>
    private const float BIG_SCALE = 1.6949f;

    public tk2dBaseSprite overlaySprite;

    public tk2dBaseSprite IconSprite { get { return skillIconSprite; } }

    public tk2dUIItem Overlay { get { return overlay; } }

    private void Awake()
    {
        // Overlay clicks only close the effect once the opening has finished; see
        // OverlayClickHandler.
        overlay.OnClick += OverlayClickHandler;
        if (skipButton != null)
        {
            skipButton.OnClick += SkipEffect;
        }
    }

    /// <summary>
    /// During OPENING a skip leaves the reveal on screen and waits for a click; during RUNEFLYING
    /// it completes the effect 0.5 s later.
    /// </summary>
    private void SkipEffect()
    {
        if (!isAnimSkippable) return;
        isAnimSkippable = false;
        // Set before the jump so the end callback of StopEffect, which runs during Complete,
        // returns early; the delayed call below then calls OnEffectComplete instead.
        isSkippingAnim = true;

        // Clearing OnComplete first means that jumping to the end does not set the state
        // immediately. The state changes only through the delayed calls below, 0.5 s after the
        // skip. The sequence's own callbacks still run on the jump, so the seal breaks and hides.
        if (sequence.IsPlaying())
        {
            sequence.OnComplete(null);
            sequence.Complete(true);
        }

        if (animState == AnimState.OPENING)
        {
            DOVirtual.DelayedCall(0.5f, () =>
            {
                animState = AnimState.WAITFORCLICK;
                isAnimSkippable = false;
            });
        }
        else if (animState == AnimState.RUNEFLYING)
        {
            float tweenDuration = 0.5f;
            var delaySequence = DOTween.Sequence();
            delaySequence.InsertCallback(tweenDuration, () => OnEffectComplete());
        }

        // Cleared right after the jump; the delayed calls run later and do not read this flag.
        isSkippingAnim = false;
    }

    private void OverlayClickHandler()
    {
        if (animState == AnimState.WAITFORCLICK)
        {
            StopEffect();
        }
    }

    /// <summary>
    /// Must be called before PlayEffect. Unless hasCustomSeq is true it clears earlier custom
    /// sequences, so SetCustomSequences must come after it. fadeout adds an overlay and icon fade
    /// at the end of StopEffect; hasAddDesc swaps the single description for the per-stat texts.
    /// </summary>
    public void SetBingoItem(MonthlySkillManager.MonthlySkill monthlySkill, Vector3 itemPosition, Vector3 start,
        bool fadeout = false, bool isSealed = true, bool hasCustomSeq = false, bool hasAddDesc = false)
    {
        this.monthlySkill = monthlySkill;
        this.itemPosition = itemPosition;
        sealStart = start;
        hasFadeOut = fadeout;
        rotatingGlow.SetGlowSprites(GetGlowSpriteData(monthlySkill.ColorType));

        if (!hasCustomSeq)
        {
            startSequence = null;
            endSequence = null;
        }

        this.isSealed = isSealed;
        sealedItem.gameObject.SetActiveWithCheck(isSealed);

        this.hasAddDesc = hasAddDesc;
    }

    public void SetCustomSequences(Sequence startSequence = null, Sequence endSequence = null)
    {
        this.startSequence = startSequence;
        this.endSequence = endSequence;
    }

    /// <summary>
    /// Color types not listed fall back to the purple glow.
    /// </summary>
    private tk2dSpriteData GetGlowSpriteData(MonthlySkillSettings.ColorType colorType)
    {
        switch (colorType)
        {
            case MonthlySkillSettings.ColorType.Purple:
                return purpleGlowData;
            case MonthlySkillSettings.ColorType.Green:
                return greenGlowData;
            case MonthlySkillSettings.ColorType.Red:
                return redGlowData;
            case MonthlySkillSettings.ColorType.Gold:
                return goldGlowData;
            case MonthlySkillSettings.ColorType.Blue:
                return blueGlowData;
            case MonthlySkillSettings.ColorType.Legendary:
                return legendaryGlowData;
            default:
                return purpleGlowData;
        }
    }

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        // Not skippable until the seal step sets it 0.5 s in, so an unsealed opening never becomes
        // skippable.
        isAnimSkippable = false;
        animState = AnimState.OPENING;

        overlaySprite.SetAlpha(0.5f);
        // Re-enabled only in OnEffectComplete.
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = false;
        rotatingGlow.ResetEffects();

        // Everything that fades in starts fully transparent so the sequence below can bring it to
        // alpha 1.
        skillIconSprite.SetAlpha(0f);
        skillTitleText.SetAlpha(0f);
        skillDescriptionText.SetAlpha(0f);

        for (int i = 0; i < multiLevelStatNameTexts.Length; i++)
        {
            multiLevelStatNameTexts[i].SetAlpha(0f);
        }

        for (int i = 0; i < multiLevelStatDescTexts.Length; i++)
        {
            multiLevelStatDescTexts[i].SetAlpha(0f);
        }

        //SEAL
        if (isSealed)
        {
            // Reset on each play because the previous run moved, scaled and faded the seal.
            sealedItem.transform.position = sealStart;
            sealedItem.SetAlpha(1f);
            sealedItem.scale = Vector3.one;
        }

        skillIconSprite.SetSprite(monthlySkill.Icon);
        skillTitleText.SetText(monthlySkill.Name);

        if (hasAddDesc)
        {
            // Memory skills are read as multi-level skills; text slot i is filled from
            // SkillStats[i] and emptied when the skill has fewer stats than slots.
            if (monthlySkill.SkillType == MonthlySkillSettings.SkillType.Memory)
            {
                var skill = monthlySkill as MonthlySkillManager.MonthlyMultiLevelSkill;

                for (int i = 0; i < multiLevelStatNameTexts.Length; i++)
                {
                    if (skill.SkillStats.HasIndex(i))
                    {
                        var stat = skill.SkillStats[i];
                        var amount = skill.SkillStats[i].amount;
                        var statName = stat.GetName();
                        // Builds the stat name, a space, the UI name color code, "+amount%", then
                        // the white color code; an amount of 5 shows the name followed by a
                        // colored +5%.
                        multiLevelStatNameTexts[i].SetText(string.Format("{0} {2}+{1}%{3}", statName, amount,
                            MonoSingleton<ColorSettingManager>.Instance.uiNameColor.ToTk2dTextColorCode(),
                            Color.white.ToTk2dTextColorCode()));
                    }
                    else
                    {
                        multiLevelStatNameTexts[i].SetText(string.Empty);
                    }
                }

                for (int i = 0; i < multiLevelStatDescTexts.Length; i++)
                {
                    if (skill.SkillStats.HasIndex(i))
                    {
                        // The level amount is cast to int before formatting, so 12.8 shows as 12;
                        // the format also receives two white color codes.
                        var statAmount = (int) skill.GetLevelStatAmounts()[i];
                        var descFormat = Stat.GetDescriptionFormat(skill.SkillStats[i].type);
                        multiLevelStatDescTexts[i].SetText(string.Format(descFormat, statAmount,
                            Color.white.ToTk2dTextColorCode(), Color.white.ToTk2dTextColorCode()));
                    }
                    else
                    {
                        multiLevelStatDescTexts[i].SetText(string.Empty);
                    }
                }
            }
        }
        else
        {
            skillDescriptionText.SetText(monthlySkill.Description);
        }

        // The icon is centered, set slightly forward and enlarged; its world position then becomes
        // the seal's target, with z one unit less than the overlay's z.
        skillIconSprite.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        skillIconSprite.scale = Vector3.one * BIG_SCALE;
        sealEnd = skillIconSprite.transform.position;
        sealEnd.z = overlay.transform.position.z - 1f;
        // 1 / 0.59 ≈ 1.6949, equal to BIG_SCALE; the seal later shrinks to 0.9 of that, about
        // 1.525, before it breaks.
        Vector3 endScale = Vector3.one / 0.59f;
        sequence = DOTween.Sequence();

        if (startSequence != null)
        {
            // Prepend puts the custom start sequence ahead of everything appended below.
            sequence.Prepend(startSequence);
        }

        if (isSealed)
        {
            sequence
                .Append(sealedItem.transform.DOMove(sealEnd, 0.3f))
                .AppendInterval(0.2f)
                .Join(sealedItem.transform.DOScale(endScale, 0.3f))
                .Join(sealedItem.transform.DOShakePosition(1f, new Vector3(25f, 25f, 0.0f), 30, 90f, false, true))
                .Append(sealedItem.transform.DOScale(endScale * 0.9f, 1f))
                .AppendCallback(() =>
                {
                    burstEffect.Play();
                    MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.RUNE_BREAK, false);
                })
                .AppendInterval(0.1f)
                .AppendCallback(() => sealedItem.SetAlpha(0f));

            // Inserted at 0.5 s into the whole sequence, counting any prepended start sequence.
            sequence.InsertCallback(0.5f, () =>
            {
                isAnimSkippable = true;
            });
        }

        // Glow, icon and texts fade in after the seal breaks, or straight away when there is no
        // seal.
        sequence
            .Append(DOTween.To(rotatingGlow.GetGlowSpritesAlpha, rotatingGlow.SetGlowSpritesAlpha, 1f, 0.1f))
            .Join(skillIconSprite.DOToAlpha(1f, 0.3f))
            .AppendInterval(0.1f)
            .Append(skillTitleText.DOToAlpha(1f, 0.1f));

        if (hasAddDesc)
        {
            for (int i = 0; i < multiLevelStatNameTexts.Length; i++)
            {
                sequence.Join(multiLevelStatNameTexts[i].DOToAlpha(1f, 0.1f));
            }

            for (int i = 0; i < multiLevelStatDescTexts.Length; i++)
            {
                sequence.Join(multiLevelStatDescTexts[i].DOToAlpha(1f, 0.1f));
            }
        }
        else
        {
            sequence.Join(skillDescriptionText.DOToAlpha(1f, 0.1f));
        }

        if (!isSealed)
        {
            // Without a seal, the reveal is held 0.5 s longer before clicks are accepted.
            sequence.AppendInterval(0.5f);
        }

        // Only the end of the opening moves to WAITFORCLICK; SkipEffect clears this callback and
        // sets the state itself.
        sequence.OnComplete(() =>
        {
            animState = AnimState.WAITFORCLICK;
            isAnimSkippable = false;
        });

        gameObject.SetActiveWithCheck(true);
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ARTIFACT_BOUGHT, false);
    }

    public override void StopEffect()
    {
        base.StopEffect();

        // Overlay clicks are ignored from here on, since only WAITFORCLICK is handled.
        animState = AnimState.RUNEFLYING;

        sequence = DOTween.Sequence()
            .Append(DOTween.To(rotatingGlow.GetGlowSpritesAlpha, rotatingGlow.SetGlowSpritesAlpha, 0f, 0.2f))
            .Append(skillTitleText.DOToAlpha(0f, 0.3f))
            .Join(skillDescriptionText.DOToAlpha(0f, 0.3f));

        if (hasAddDesc)
        {
            for (int i = 0; i < multiLevelStatNameTexts.Length; i++)
            {
                sequence.Join(multiLevelStatNameTexts[i].DOToAlpha(0f, 0.3f));
            }

            for (int i = 0; i < multiLevelStatDescTexts.Length; i++)
            {
                sequence.Join(multiLevelStatDescTexts[i].DOToAlpha(0f, 0.3f));
            }
        }

        // A sealed rune can be skipped 0.5 s into its flight; an unsealed one cannot.
        sequence.InsertCallback(0.5f, () => { isAnimSkippable = isSealed; });

        //End rune movement
        if (endSequence != null)
        {
            sequence.Append(endSequence);
        }
        else
        {
            sequence.Append(DefaultRuneMove());
        }

        // With fade-out, the overlay vanishes first, then after 0.5 s the icon fades too.
        if (hasFadeOut)
        {
            sequence.AppendCallback(() =>
            {
                overlaySprite.SetAlpha(0f);
            })
            .AppendInterval(0.5f)
            .Append(skillIconSprite.DOToAlpha(0f, 0.3f));
        }

        sequence.AppendCallback(() =>
        {
            isAnimSkippable = false;
        });

        //End Rune
        sequence.AppendCallback(() =>
            {
                if (isSkippingAnim) return;
                OnEffectComplete();
            });
    }

    /// <summary>
    /// Reached from the end of StopEffect's sequence or from SkipEffect's delayed call.
    /// </summary>
    private void OnEffectComplete()
    {
        MonoSingleton<UIManager>.Instance.IsBackButtonEnabled = true;
        InvokeCompleteEvent();
        gameObject.SetActiveWithCheck(false);
        animState = AnimState.ENDED;
    }

    private Sequence DefaultRuneMove()
    {
        // The icon keeps its own z, so only x and y move to the item position while its scale
        // returns from BIG_SCALE to 1 over 0.5 s.
        var itemPos = new Vector3(itemPosition.x, itemPosition.y, skillIconSprite.transform.position.z);
        return DOTween.Sequence()
            .Append(skillIconSprite.transform.DOMove(itemPos, 0.5f))
            .Join(skillIconSprite.DOToScale(Vector3.one, 0.5f));
    }

    /// <summary>
    /// States in the order they occur: OPENING, WAITFORCLICK after the reveal, RUNEFLYING after the
    /// click, ENDED after completion.
    /// </summary>
    private enum AnimState
    {
        OPENING,
        RUNEFLYING,
        ENDED,
        WAITFORCLICK
    }
}
