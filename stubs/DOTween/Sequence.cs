// Stand-in for DOTween's Sequence: a timeline of nested tweens and callbacks, played as one tween. Nested tweens
// read their start values when the timeline first reaches them. Once a sequence has started playing, nothing more
// can be added to it (the tween offered stays on its own), as in DOTween.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        // A nested tween, or a callback, at a time on the timeline.
        private sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
        }

        private readonly List<Item> items = new List<Item>();
        private float lastTweenInsertTime;
        // Where the timeline was last shown; below 0 before the first time, so callbacks at 0 run.
        private float lastTime = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void NestAt(float time, Tween tween)
        {
            if (!CanNest(tween))
            {
                return;
            }
            items.Add(new Item { time = time, tween = tween });
            lastTweenInsertTime = time;
            duration = Math.Max(duration, time + tween.Span);
        }

        internal void NestAtEnd(Tween tween)
        {
            NestAt(duration, tween);
        }

        // At the start of the last tween nested (or of the last interval added).
        internal void NestWithLast(Tween tween)
        {
            NestAt(lastTweenInsertTime, tween);
        }

        // Puts the tween at the start and moves everything else later by its length.
        internal void NestFirst(Tween tween)
        {
            if (!CanNest(tween))
            {
                return;
            }
            foreach (Item item in items)
            {
                item.time += tween.Span;
            }
            items.Insert(0, new Item { time = 0f, tween = tween });
            lastTweenInsertTime = 0f;
            duration += tween.Span;
        }

        internal void AddCallback(float time, TweenCallback callback)
        {
            if (started)
            {
                return;
            }
            items.Add(new Item { time = time, callback = callback });
            duration = Math.Max(duration, time);
        }

        internal void AddInterval(float interval)
        {
            if (started)
            {
                return;
            }
            lastTweenInsertTime = duration;
            duration += interval;
        }

        private bool CanNest(Tween tween)
        {
            if (started || tween == null || tween == this || !tween.active || tween.sequenceParent != null)
            {
                return false;
            }
            DOTween.Remove(tween);
            tween.sequenceParent = this;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            return true;
        }

        internal override void Startup()
        {
        }

        internal override void Render(float fraction, bool callbacks)
        {
            float time = Math.Max(0f, Math.Min(fraction * duration, duration));
            bool forward = time >= lastTime;
            for (int n = 0; n < items.Count && active; n++)
            {
                // Backwards, the last added is undone first.
                Item item = items[forward ? n : items.Count - 1 - n];
                if (item.tween != null)
                {
                    float local = time - item.time;
                    if (local >= 0f || item.tween.started)
                    {
                        item.tween.GotoNested(Math.Max(0f, Math.Min(local, item.tween.Span)), callbacks);
                    }
                }
                else if (callbacks && forward && item.time > lastTime && item.time <= time)
                {
                    Send(item.callback);
                }
            }
            lastTime = time;
        }

        internal override void StartNewLoop()
        {
            if (loopType == LoopType.Restart)
            {
                for (int n = items.Count - 1; n >= 0; n--)
                {
                    if (items[n].tween != null && items[n].tween.started)
                    {
                        items[n].tween.GotoNested(0f, false);
                    }
                }
                lastTime = -1f;
            }
            else if (loopType == LoopType.Incremental)
            {
                Increment();
            }
        }

        internal override void Increment()
        {
            foreach (Item item in items)
            {
                if (item.tween != null && item.tween.started)
                {
                    item.tween.Increment();
                    // Its values now stand at its new start.
                    item.tween.nestedTime = 0f;
                }
            }
            lastTime = -1f;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in items)
            {
                item.tween?.Deactivate();
            }
        }
    }
}
