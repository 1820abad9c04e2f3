// Stand-in for DOTween's Tween: the base of tweeners and sequences. It keeps the settings (ease, loops, delay, id,
// target, callbacks) and moves the tween along its time, driven by DOTween each frame or by the sequence it is in.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal UnityEngine.AnimationCurve customEase;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal float delay;
        internal bool isRelative;
        internal bool isSpeedBased;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        // A path tween that turns its target: how far ahead, as a fraction of the path, it looks; below 0 it does not.
        internal float lookAhead = -1f;

        // One loop, in seconds (units per second for a speed-based tweener until it starts).
        internal float duration;
        // The sequence that plays this tween, once nested.
        internal Sequence sequenceParent;
        internal bool active = true;
        internal bool started;
        internal bool complete;
        // Seconds played since the delay, across loops.
        internal float position;
        // The time its sequence last sent it to, delay included.
        internal float nestedTime = -1f;
        private float delayElapsed;
        private int completedLoops;

        // Reads the start values; runs once, when the tween first plays after its delay.
        internal abstract void Startup();

        // Shows the tween at the eased fraction of one loop.
        internal abstract void Render(float fraction, bool callbacks);

        // Incremental loops: the next loop starts where this one ended.
        internal abstract void Increment();

        // Before each loop after the first.
        internal abstract void StartNewLoop();

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        // The time it takes in a sequence, where infinite loops play once.
        internal float Span
        {
            get { return delay + duration * Math.Max(loops, 1); }
        }

        internal bool Matches(object idOrTarget)
        {
            return Same(id, idOrTarget) || Same(target, idOrTarget);
        }

        private static bool Same(object value, object idOrTarget)
        {
            if (value == null || idOrTarget == null)
            {
                return false;
            }
            // Engine objects by identity: a destroyed one compares equal to every other destroyed one.
            return value is UnityEngine.Object ? ReferenceEquals(value, idOrTarget) : value.Equals(idOrTarget);
        }

        internal bool IsTargetDestroyed()
        {
            return target is UnityEngine.Object engineObject && engineObject == null;
        }

        // A frame of a tween that DOTween plays itself (not nested).
        internal void Update(float deltaTime)
        {
            if (IsTargetDestroyed())
            {
                Deactivate();
                DOTween.Remove(this);
                return;
            }
            if (delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return;
                }
                deltaTime = delayElapsed - delay;
            }
            Goto(position + deltaTime, true, true);
            if (active && complete)
            {
                KillTween(false);
            }
        }

        // Its sequence sends it to a time from its start in the sequence, delay included.
        internal void GotoNested(float time, bool callbacks)
        {
            if (time == nestedTime || !active || IsTargetDestroyed())
            {
                return;
            }
            nestedTime = time;
            if (time >= delay)
            {
                Goto(time - delay, callbacks, callbacks);
            }
            else if (started)
            {
                Goto(0f, callbacks, callbacks);
            }
        }

        // Sends the tween to a time after its delay; own callbacks are OnStart/OnUpdate/OnComplete, inner ones
        // those of a sequence's callbacks and nested tweens.
        internal void Goto(float time, bool ownCallbacks, bool innerCallbacks)
        {
            if (!started)
            {
                started = true;
                Startup();
                if (ownCallbacks)
                {
                    Send(onStart);
                }
            }
            time = Math.Max(0f, Math.Min(time, FullDuration));
            int loop;
            float loopTime;
            if (duration <= 0f)
            {
                loop = Math.Max(loops, 1) - 1;
                loopTime = 0f;
            }
            else
            {
                loop = (int)(time / duration);
                loopTime = time - loop * duration;
                if (loops > 0 && loop >= loops)
                {
                    loop = loops - 1;
                    loopTime = duration;
                }
            }
            completedLoops = Math.Min(completedLoops, loop);
            while (completedLoops < loop && active)
            {
                RenderLoop(completedLoops, duration, innerCallbacks);
                completedLoops++;
                StartNewLoop();
            }
            if (!active)
            {
                return;
            }
            position = time;
            RenderLoop(loop, loopTime, innerCallbacks);
            if (!active)
            {
                return;
            }
            if (ownCallbacks)
            {
                Send(onUpdate);
            }
            bool wasComplete = complete;
            complete = time >= FullDuration;
            if (complete && !wasComplete && ownCallbacks)
            {
                Send(onComplete);
            }
        }

        private void RenderLoop(int loop, float loopTime, bool callbacks)
        {
            float fraction = duration > 0f ? loopTime / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            Render(customEase != null ? customEase.Evaluate(fraction) : EaseManager.Evaluate(ease, fraction, overshoot), callbacks);
        }

        // Jumps to the end and sends OnComplete; nothing for infinite loops or nested tweens, as in DOTween.
        internal void CompleteTween(bool innerCallbacks)
        {
            if (!active || sequenceParent != null || loops < 0)
            {
                return;
            }
            delayElapsed = delay;
            // Past any end: a speed-based tween knows its length only once it starts.
            Goto(float.MaxValue, true, innerCallbacks);
            if (active)
            {
                KillTween(false);
            }
        }

        // Nested tweens are killed with their sequence only, as in DOTween.
        internal void KillTween(bool completeFirst)
        {
            if (!active || sequenceParent != null)
            {
                return;
            }
            if (completeFirst)
            {
                CompleteTween(false);
            }
            Deactivate();
            DOTween.Remove(this);
        }

        internal virtual void Deactivate()
        {
            active = false;
        }

        internal static void Send(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
