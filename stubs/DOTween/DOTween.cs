// Stand-in for DOTween: tweens and sequences on engine scaled time, linear easing, killed with their target.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist in this stub, while DOTween's Ease enum has many more, such as Linear
    /// and OutQuad.
    /// </summary>
    public enum Ease { InExpo, OutCirc, InOutCirc, InOutQuart }

    public abstract class Tween
    {
        internal float duration;
        internal float time;
        internal bool done;
        internal TweenCallback onComplete;

        internal Tween()
        {
            DOTween.Play(this);
        }

        /// <summary>Moves to local time t; past the duration the tween ends and calls back.</summary>
        internal void Step(float t)
        {
            if (done) return;
            if (!Goto(Math.Min(t, duration))) { done = true; return; }
            if (t < duration) return;
            done = true;
            onComplete?.Invoke();
        }

        /// <summary>False when the target is gone.</summary>
        internal abstract bool Goto(float t);
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Action<float>> startup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
        }

        /// <summary>
        /// Progress goes out as plain t / duration, so every tween here runs linear, even without
        /// SetEase; DOTween eases a tween by OutQuad unless told otherwise.
        /// </summary>
        internal override bool Goto(float t)
        {
            if (target == null) return false;
            (apply ??= startup())(duration > 0 ? t / duration : 1);
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        float lastAt;

        public Sequence Append(Tween t) => Insert(duration, t);

        public Sequence Join(Tween t) => Insert(lastAt, t);

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Insert(duration, new Callback { onComplete = callback });

        Sequence Insert(float at, Tween t)
        {
            DOTween.running.Remove(t);
            items.Add((at, t));
            lastAt = at;
            duration = Math.Max(duration, at + t.duration);
            return this;
        }

        internal override bool Goto(float t)
        {
            foreach (var (at, tween) in items)
                if (t >= at) tween.Step(t - at);
            return true;
        }

        sealed class Callback : Tween
        {
            internal override bool Goto(float t) => true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> running = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        internal static void Play(Tween t)
        {
            Host.Frame -= Tick;
            Host.Frame += Tick;
            Host.Resetting -= running.Clear;
            Host.Resetting += running.Clear;
            running.Add(t);
        }

        static void Tick()
        {
            foreach (var t in running.ToArray())
            {
                if (!running.Contains(t)) continue;
                t.time += Time.deltaTime;
                try { t.Step(t.time); }
                catch (Exception e) { Debug.LogException(e); t.done = true; }
                if (t.done) running.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Easing is linear here; the ease is accepted and ignored.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}
