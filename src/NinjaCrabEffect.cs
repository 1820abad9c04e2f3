/*
 * Plays the NinjaCrab animator state when started and offers a method that kills the monster
 * system's active monster.
 */
using System;
using UnityEngine;

public class NinjaCrabEffect : VisualEffect
{
    public Animator animator;

    public override void PlayEffect(Action onCompleteHandler, Action onTriggerHandler)
    {
        base.PlayEffect(onCompleteHandler, onTriggerHandler);
        this.animator.Play("NinjaCrab");
    }

    public void KillMonster()
    {
        MonsterSystem.Instance.ActiveMonster.Kill();
    }
}
