// Replaces the DOTween library (DG.Tweening), written from the game's calls: tweens and sequences played on the
// engine stand-in's frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only eight of DOTween's eases, in another order, so their numeric values are not the
    /// library's.
    /// </summary>
    public enum Ease { OutQuad, InQuad, OutCubic, InCubic, InOutQuart, OutBack, OutBounce, OutElastic }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        // A tween plays by itself from the frame after it was made; one whose object was destroyed is dropped quietly.
        internal static void Update(float deltaTime)
        {
            foreach (var t in active.ToList())
            {
                if (t.killed || t.bornFrame >= Engine.frame) continue;
                if (t.TargetGone) { t.killed = true; active.Remove(t); continue; }
                Engine.Call(() => t.Advance(deltaTime));
            }
        }
    }

    public abstract class Tween
    {
        public float timeScale = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, killed, started, finished;
        internal int loops = 1, loopsDone;
        internal readonly int bornFrame = Engine.frame;
        internal float delay, delayLeft, position;
        internal TweenCallback onKill;

        internal Tween() => DOTween.active.Add(this);

        internal abstract float Duration { get; }
        internal abstract bool TargetGone { get; }
        internal abstract void Begin();
        internal abstract void Goto(float time);
        internal abstract void Rewind();

        internal void Advance(float deltaTime)
        {
            if (finished) return;
            deltaTime *= timeScale;
            if (delayLeft > 0)
            {
                delayLeft -= deltaTime;
                if (delayLeft > 0) return;
                deltaTime = -delayLeft;
            }
            if (!started) { started = true; Begin(); }
            position += deltaTime;
            while (position >= Duration)
            {
                Goto(Duration);
                if (killed) return;
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops || Duration <= 0)
                {
                    finished = true;
                    if (autoKill) this.Kill();
                    return;
                }
                position -= Duration;
                Rewind();
            }
            Goto(position);
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        // setup reads the start value when the tween starts, and gives what sets the value at an eased progress.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override float Duration => duration;
        internal override bool TargetGone => target == null;
        internal override void Begin() => apply = setup();
        internal override void Goto(float time) => apply(Eased(duration > 0 ? time / duration : 1));
        internal override void Rewind() => apply?.Invoke(0);

        float Eased(float p)
        {
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.InQuad: return p * p;
                case Ease.OutCubic: return 1 - (1 - p) * (1 - p) * (1 - p);
                case Ease.InCubic: return p * p * p;
                case Ease.InOutQuart: return p < 0.5f ? 8 * p * p * p * p : 1 - (float)Math.Pow(2 - 2 * p, 4) / 2;
                case Ease.OutBack: return 1 + (back + 1) * (p - 1) * (p - 1) * (p - 1) + back * (p - 1) * (p - 1);
                case Ease.OutElastic: return p <= 0 || p >= 1 ? p : (float)(Math.Pow(2, -10 * p) * Math.Sin((10 * p - 0.75) * 2 * Math.PI / 3) + 1);
                case Ease.OutBounce:
                    if (p < 1 / 2.75f) return 7.5625f * p * p;
                    if (p < 2 / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
                    if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
                    p -= 2.625f / 2.75f;
                    return 7.5625f * p * p + 0.984375f;
                default: return p * (2 - p);
            }
        }
    }

    // Plays its tweens alone: a tween put in a sequence leaves the list of tweens that play by themselves.
    public class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float duration;

        internal override float Duration => duration;
        internal override bool TargetGone => items.Any(i => i.tween != null && i.tween.TargetGone);

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        // A sequence that has started is locked, as in DOTween: a tween given to it then is refused (it does not play)
        // and an error is logged.
        public Sequence Insert(float atPosition, Tween t)
        {
            if (started) { t.Kill(); Engine.Errors.Add("a started sequence takes no more tweens"); return this; }
            DOTween.active.Remove(t);
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.Duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            items.Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Begin() { }

        /// <summary>
        /// Time reaches the items without easing, so SetEase on a sequence has no effect in this
        /// stub, while DOTween eases a whole sequence's timeline.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach (var item in items.OrderBy(i => i.at).ToList())
            {
                if (killed) return;
                if (item.done || time < item.at) continue;
                if (item.callback != null) { item.done = true; Engine.Call(() => item.callback()); continue; }
                Tween t = item.tween;
                if (!t.started) { t.started = true; t.Begin(); }
                // A nested tween plays one loop only here, while DOTween counts a nested tween's
                // finite loops into the sequence.
                float local = Math.Min(time - item.at, t.Duration);
                t.Goto(local);
                item.done = local >= t.Duration;
            }
        }

        // Back to the start, the later tweens first.
        internal override void Rewind()
        {
            foreach (var item in items.OrderBy(i => i.at).Reverse())
            {
                item.done = false;
                if (item.tween != null && item.tween.started) item.tween.Rewind();
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

        // Safe on a null tween: the scripts call it before any tween exists.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && !t.finished)
            {
                if (!t.started) { t.started = true; t.Begin(); }
                t.Goto(t.Duration);
            }
            t.killed = true;
            DOTween.active.Remove(t);
            if (t.onKill != null) Engine.Call(() => t.onKill());
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (t == null || t.killed) return;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            if (t.started) t.Rewind();
            t.position = 0;
            t.loopsDone = 0;
            t.finished = false;
            t.delayLeft = includeDelay ? t.delay : 0;
        }
    }
}
