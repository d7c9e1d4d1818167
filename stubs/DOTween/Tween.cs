// Replaces DOTween's Tween and Tweener: a value animation that the hidden updater moves each frame.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only three of DOTween's eases exist here, so the numbers of Linear and the two quad eases
    /// differ from DOTween's enum.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad }

    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// WorldAxisAdd is missing, so LocalAxisAdd is 2 here rather than 3 as in DOTween.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>
    /// A running animation. Its start value is read when it first runs (after the delay); a tween
    /// whose target object is destroyed dies quietly.
    /// </summary>
    public class Tween
    {
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;
        internal bool active = true, playing = true;
        readonly UnityEngine.Object target;
        readonly bool hasTarget;
        readonly Func<Action<float>> setup;
        Action<float> apply;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            this.duration = duration;
            this.setup = setup;
            TweenRunner.Add(this);
        }

        /// <summary>
        /// complete: first sends it to its end (a Yoyo without end back to its start) and runs OnComplete.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            active = false;
            if (complete && !TargetGone())
            {
                Set(EndPosition());
                onComplete?.Invoke();
            }
        }

        public void Play() { playing = true; }

        public void Pause() { playing = false; }

        internal void Update(float dt)
        {
            if (!playing) return;
            if (TargetGone()) { active = false; return; }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return;
                dt = -delay;
                delay = 0;
            }
            elapsed += dt;
            if (loops >= 0 && elapsed >= duration * loops)
            {
                active = false;
                Set(EndPosition());
                onUpdate?.Invoke();
                onComplete?.Invoke();
                return;
            }
            int loop = duration > 0 ? (int)(elapsed / duration) : 0;
            float t = duration > 0 ? elapsed / duration - loop : 1;
            Set(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
            onUpdate?.Invoke();
        }

        bool TargetGone() { return hasTarget && target == null; }

        float EndPosition() { return loopType == LoopType.Yoyo && (loops < 0 || loops % 2 == 0) ? 0 : 1; }

        void Set(float t)
        {
            if (apply == null) apply = setup();
            switch (ease)
            {
                case Ease.InQuad: t = t * t; break;
                case Ease.OutQuad: t = t * (2 - t); break;
            }
            apply(t);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup) : base(target, duration, setup) { }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
