// Stand-in for DOTween (DG.Tweening): a working tween engine. Every live tween is stepped once a
// frame from Engine.Updating by Time.deltaTime (Time.unscaledDeltaTime with SetUpdate(true)). A tween
// plays at once; after its delay it reads its start value, moves its target's value from start to
// end over its duration (eased, looped), then calls OnComplete and is killed. A tween whose target
// object was destroyed is killed silently. Engine.Reset clears all tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>Sets the tweened value (the "virtual" tween of DOTween.To).</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Numbers as in the engine's scene data. Linear is exact, OutBack overshoots, any other ease is one smooth ease-out.</summary>
    public enum Ease { Unset = 0, Linear = 1, OutQuad = 6, OutBack = 27 }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear }

    public abstract class Tween
    {
        internal object target;
        readonly float duration;
        /// <summary>Reads the start values (given whether the end is relative) and returns what sets the value for a factor (0 start, 1 end).</summary>
        readonly Func<bool, Action<float>> startup;
        Action<float> apply;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, unscaled, paused, killed;
        internal TweenCallback onComplete, onUpdate, onPlay;
        bool started, running, complete;
        float waited, elapsed;

        internal Tween(object target, float duration, Func<bool, Action<float>> startup)
        {
            this.target = target; this.duration = duration; this.startup = startup;
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal void Step(float dt)
        {
            if (!running)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                running = true;
                if (!Begin()) return;
                Call(onPlay);
                if (killed || !running) return;
            }
            elapsed += dt;
            bool end = duration <= 0 || (loops > 0 && elapsed >= duration * loops);
            int cycle = end ? Math.Max(loops, 1) - 1 : (int)(elapsed / duration);
            float p = end ? 1 : (elapsed - cycle * duration) / duration;
            if (!Apply(cycle, p)) return;
            Call(onUpdate);
            if (!end || killed) return;
            complete = true;
            Call(onComplete);
            if (complete) killed = true; // OnComplete may have restarted it
        }

        /// <summary>Reads the start values the first time the tween starts; false if the target failed.</summary>
        bool Begin()
        {
            if (started) return true;
            started = true;
            try { apply = startup(relative); return true; }
            catch (Exception e) { Fail(e); return false; }
        }

        bool Apply(int cycle, float p)
        {
            float f = Eval(ease, loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - p : p);
            if (loopType == LoopType.Incremental) f += cycle;
            try { apply(f); return true; }
            catch (Exception e) { Fail(e); return false; }
        }

        // DOTween's safe mode: a target that throws kills its tween.
        void Fail(Exception e)
        {
            killed = true;
            Debug.LogWarning("DOTween: a tween's target failed and the tween was killed: " + e.Message);
        }

        static float Eval(Ease ease, float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.OutBack: { const float s = 1.70158f; p -= 1; return p * p * ((s + 1) * p + s) + 1; }
                default: return p * (2 - p);
            }
        }

        static void Call(TweenCallback c)
        {
            if (c == null) return;
            try { c(); } catch (Exception e) { Engine.Report(e); }
        }

        internal void DoKill(bool complete)
        {
            if (killed) return;
            bool done = complete && Begin() && Apply(Math.Max(loops, 1) - 1, 1);
            killed = true;
            if (done) Call(onComplete);
        }

        internal void DoRestart(bool includeDelay)
        {
            if (killed) return;
            elapsed = 0;
            waited = includeDelay ? 0 : delay;
            running = complete = paused = false;
            if (started) Apply(0, 0);
        }

        internal bool Pause() { if (paused) return false; paused = true; return true; }

        internal bool Play()
        {
            if (!paused) return false;
            paused = false;
            if (running && !complete) Call(onPlay);
            return true;
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<bool, Action<float>> startup) : base(target, duration, startup) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Updating += Update;
            Engine.Resetting += () => tweens.Clear();
        }

        internal static Tweener Add(object target, float duration, Func<bool, Action<float>> startup)
        {
            var t = new Tweener(target, duration, startup);
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.killed = true; continue; }
                if (!t.paused) t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>Tweens the value handed to the setter from startValue to endValue; its target is the setter's target.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Add(setter.Target, duration, rel =>
            {
                float e = rel ? startValue + endValue : endValue;
                return p => setter(startValue * (1 - p) + e * p);
            });

        static int ForTarget(object target, Func<Tween, bool> action)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, target) && action(t)) n++;
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false) => ForTarget(targetOrId, t => { t.DoKill(complete); return true; });
        internal static int Pause(object target) => ForTarget(target, t => t.Pause());
        internal static int Play(object target) => ForTarget(target, t => t.Play());

        /// <summary>True while a tween with this target is alive (and, if asked, not paused).</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) =>
            tweens.Exists(t => !t.killed && ReferenceEquals(t.target, targetOrId) && (!alsoCheckIfIsPlaying || !t.paused));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        /// <summary>loops is the number of cycles; -1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween; with complete, it first jumps to the end value, and OnComplete is called.</summary>
        public static void Kill(this Tween t, bool complete = false) => t.DoKill(complete);
        /// <summary>Rewinds to the start values and plays again (after the delay, by default).</summary>
        public static void Restart(this Tween t, bool includeDelay = true) => t.DoRestart(includeDelay);
    }
}
