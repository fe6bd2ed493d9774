// Replacement for DOTween (DG.Tweening): tweens, their settings and the frame-clock driver.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // OutQuad is DOTween's default ease for tweens that never call SetEase.
    public enum Ease { Linear, InSine, OutSine, InOutSine, OutQuad, OutCubic, InQuint, InOutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>A running animation. Start values are read at its first update.</summary>
    public class Tween
    {
        internal object target;
        internal object id;
        internal float duration;          // seconds per loop (speed in units/second while speedBased and not started)
        internal float position;          // time inside the current loop
        internal int loops = 1;           // -1 = forever
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal bool speedBased, started, killed;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal TweenCallback onComplete;

        internal Action begin;            // reads the start value
        internal Action<float> apply;     // sets the value at an eased fraction (1 = exactly the end)
        internal Func<float> distance;    // units between start and end, for speed-based tweens

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal float Eased(float t) => curve != null ? curve.Evaluate(t) : EaseMath.Evaluate(ease, t);

        internal void Advance(float dt)
        {
            if (TargetGone) { killed = true; return; }
            if (!started)
            {
                started = true;
                begin();
                if (speedBased) duration = duration > 0f ? distance() / duration : 0f;
            }
            position += dt;
            while (position >= duration)
            {
                completedLoops++;
                if (loops != -1 && completedLoops >= loops) { Finish(); return; }
                if (duration <= 0f) { position = 0f; break; }
                position -= duration;
            }
            float t = duration > 0f ? position / duration : 1f;
            bool backwards = loopType == LoopType.Yoyo && (completedLoops & 1) == 1;
            apply(Eased(backwards ? 1f - t : t));
        }

        // Sets the value of the last loop's end, stops, then calls OnComplete.
        internal void Finish()
        {
            if (!started) { started = true; begin(); }
            bool backwards = loopType == LoopType.Yoyo && loops != -1 && (loops & 1) == 0;
            apply(Eased(backwards ? 0f : 1f));
            killed = true;
            onComplete?.Invoke();
        }
    }

    /// <summary>A tween that animates one value of one target.</summary>
    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { EngineHost.FrameTick += Tick; }

        static void Tick()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed) continue;
                try { t.Advance(dt); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static Tweener Add(object target, float duration, Action begin, Action<float> apply, Func<float> distance)
        {
            var t = new Tweener { target = target, duration = duration, begin = begin, apply = apply, distance = distance };
            tweens.Add(t);
            return t;
        }

        internal static int KillWhere(Predicate<Tween> match, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.killed || !match(t)) continue;
                n++;
                if (complete && !t.TargetGone) t.Finish();
                t.killed = true;
            }
            return n;
        }

        /// <summary>Stops every tween with this id (strings and numbers compare by value) without completing it.</summary>
        public static int Kill(object id, bool complete = false) => KillWhere(t => SameId(t.id, id), complete);

        static bool SameId(object a, object b)
        {
            if (a == null || b == null) return false;
            if (a is string || b is string) return Equals(a, b);
            if (a is IConvertible && b is IConvertible && !(a is bool) && !(b is bool))
                return Convert.ToDouble(a) == Convert.ToDouble(b);
            return Equals(a, b);
        }
    }

    /// <summary>Settings for a tween; each returns the tween for chaining.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }

        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }

        /// <summary>-1 loops forever; 0 plays once.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t.started) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The duration given to the shortcut becomes a speed in units per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (!t.started) t.speedBased = isSpeedBased;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }

        /// <summary>Called once after the last loop; a later call replaces the earlier callback.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    static class EaseMath
    {
        const float HalfPi = Mathf.PI / 2f;

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * HalfPi);
                case Ease.OutSine: return Mathf.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
                case Ease.OutQuad: return 1f - (1f - t) * (1f - t);
                case Ease.OutCubic: { float u = 1f - t; return 1f - u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InOutBounce:
                    return t < 0.5f ? 0.5f * (1f - OutBounce(1f - 2f * t)) : 0.5f * (1f + OutBounce(2f * t - 1f));
                default: return t;
            }
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
