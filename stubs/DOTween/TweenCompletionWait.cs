// Stand-in for DOTween's WaitForCompletion instruction: a coroutine waits while the tween is alive and not
// complete (a killed tween ends the wait too).
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class TweenCompletionWait : CustomYieldInstruction
    {
        private readonly Tween tween;

        public TweenCompletionWait(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween != null && tween.active && !tween.complete; }
        }
    }
}
