/*
 * Builds a custom crab from the player's chosen parts and loops its claw animations. Init
 * subscribes to the manager's update event, caches the part anchor points and assembles once; each
 * later update reassembles. Assembling stops the claw loop, places claws and legs by body family,
 * mirrored on x for the second side, then swaps sprites and clips. It then starts a new loop that
 * plays the left claw, pauses, plays the right claw and pauses, forever.
 */
using DG.Tweening;
using UnityEngine;

public class KingMountKingCrab : MonoBehaviour
{
    public tk2dBaseSprite bodySprite;
    public tk2dSpriteAnimator leftClawAnimator;
    public tk2dSpriteAnimator rightClawAnimator;
    public tk2dBaseSprite leftLegSprite;
    public tk2dBaseSprite rightLegSprite;

    public Transform[] clawTransforms;
    public Transform[] legTransforms;

    public float legsAnimationTime = 0.1f;

    private bool isAnimating;
    private CustomCreatureManager.CustomCrabPoint customCrabPoint;

    private Sequence crabClawSequence;
    
    /// <summary>
    /// Claw clips play at this rate, and loop timings are derived from it; a 10-frame clip lasts 10
    /// / 5 = 2 s.
    /// </summary>
    private float overridedFPS = 5f;

    public void Init()
    {
        MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureUpdated += PlayerCustomCreatureUpdateHandler;
        // AssembleCustomCreature reads these anchor points, so Init must cache them before the
        // first assemble.
        customCrabPoint = MonoSingleton<CustomCreatureManager>.Instance.GetCustomCrabPoint;
        PlayerCustomCreatureUpdateHandler();
    }

    private void PlayerCustomCreatureUpdateHandler()
    {
        AssembleCustomCreature(MonoSingleton<CustomCreatureManager>.Instance.PlayerCustomCreatureData);
    }

    public void AssembleCustomCreature(CustomCreatureData customCreatureData)
    {
        if (customCreatureData == null) return;
        DisableAnimation();
        Vector3 clawPoint = customCrabPoint.amethystClawsPosition;
        Vector3 legPoint = customCrabPoint.amethystLegsPosition;
        // Any family not listed keeps the amethyst anchors set above.
        switch (customCreatureData.bodyPartSettings.family)
        {
            case Creature.Family.Krill:
                clawPoint = customCrabPoint.amethystClawsPosition;
                legPoint = customCrabPoint.amethystLegsPosition;
                break;
            case Creature.Family.Crab:
                clawPoint = customCrabPoint.emeraldClawsPosition;
                legPoint = customCrabPoint.emeraldLegsPosition;

                break;
            case Creature.Family.Lobster:
                clawPoint = customCrabPoint.garnetClawsPosition;
                legPoint = customCrabPoint.garnetLegsPosition;
                break;
        }
        clawTransforms[0].localPosition = clawPoint;
        // The second claw and leg mirror the first across the crab's local y axis by negating x.
        clawTransforms[1].localPosition = new Vector3(-(clawPoint.x), clawPoint.y, clawPoint.z);

        legTransforms[0].transform.localPosition = legPoint;
        legTransforms[1].transform.localPosition = new Vector3(-(legPoint.x), legPoint.y, legPoint.z);


        bodySprite.SetSprite(customCreatureData.bodyPartSettings.sprite);

        leftLegSprite.SetSprite(customCreatureData.legsPartSettings.sprite);
        rightLegSprite.SetSprite(customCreatureData.legsPartSettings.sprite);

        leftClawAnimator.Play(customCreatureData.leftClawPartSettings.animationClip);
        rightClawAnimator.Play(customCreatureData.rightClawPartSettings.animationClip);

        // DisableAnimation above always clears isAnimating, so this always builds a fresh loop,
        // which picks up the clips just assigned.
        if (!isAnimating) EnableAnimation();
    }

    public void EnableAnimation()
    {
        isAnimating = true;
        crabClawSequence = CrabClawSequence();
    }
    public void DisableAnimation()
    {
        isAnimating = false;
        crabClawSequence.Kill();

        if (leftClawAnimator != null)
        {
            leftClawAnimator.StopAndResetFrame();
        }

        if (rightClawAnimator != null)
        {
            rightClawAnimator.StopAndResetFrame();
        }
    }

    /// <summary>
    /// Clip durations are read once, when the sequence is built, from the clips current at that
    /// moment; a later clip change needs a rebuild. With 10-frame clips one cycle is 2 + 0.5 + 2 +
    /// 0.5 = 5 s.
    /// </summary>
    private Sequence CrabClawSequence()
    {
        float intervalTime = .5f;

        return DOTween.Sequence()
            .AppendCallback(() => PlayLeftClawAnim())
            .AppendInterval(GetClipTime(leftClawAnimator.CurrentClip))
            .AppendCallback(() => { leftClawAnimator.StopAndResetFrame(); })
            .AppendInterval(intervalTime)
            .AppendCallback(() => PlayRightClawAnim())
            .AppendInterval(GetClipTime(rightClawAnimator.CurrentClip))
            .AppendCallback(() => { rightClawAnimator.StopAndResetFrame(); })
            .AppendInterval(intervalTime)
            .SetLoops(-1);
    }


    private float GetClipTime(tk2dSpriteAnimationClip clip)
    {
        return clip.frames.Length / overridedFPS;
    }

    private void PlayLeftClawAnim()
    {
        if (leftClawAnimator != null)
        {
            // Restarts the clip from time 0 at the overridden frame rate, so it matches the
            // interval that follows it in the sequence.
            leftClawAnimator.Play(leftClawAnimator.CurrentClip, 0, overridedFPS);
        }
    }
    
    private void PlayRightClawAnim()
    {
        if (rightClawAnimator != null)
        {
            rightClawAnimator.Play(rightClawAnimator.CurrentClip, 0, overridedFPS);
        }
    }
}
