// Stand-in for DOTween (DG.Tweening): the tween object, its callback, ease and loop types, and its settings.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween's Ease has many more curves. Only these are here, and Eases.Evaluate uses OutQuad
    /// for any value it does not match.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, OutBack, InOutBack, OutBounce, OutElastic }

    public enum LoopType { Restart, Yoyo }

    public class Tweener
    {
        public TweenCallback onComplete;
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool started, active = true;
        internal float elapsed;
        internal int doneLoops;
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
            TweenRunner.Add(this);
        }

        // Moves the tween by dt scaled seconds; returns true when it has finished all its loops.
        internal bool Step(float dt)
        {
            if (!started) { started = true; begin(); }
            if (duration <= 0f)
            {
                if (loops < 0) { apply(1f); return false; }
                doneLoops = loops;
                apply(EndFraction(loops - 1));
                return true;
            }
            elapsed += dt;
            while (elapsed >= duration && (loops < 0 || doneLoops < loops)) { elapsed -= duration; doneLoops++; }
            if (loops >= 0 && doneLoops >= loops)
            {
                apply(EndFraction(loops - 1));
                return true;
            }
            float f = elapsed / duration;
            bool back = loopType == LoopType.Yoyo && doneLoops % 2 == 1;
            apply(Eases.Evaluate(ease, back ? 1f - f : f));
            return false;
        }

        // Where loop i ends: a Yoyo's odd loops run back to the start.
        float EndFraction(int i) { return loopType == LoopType.Yoyo && i % 2 == 1 ? 0f : 1f; }
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener t, Ease ease)
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType = LoopType.Restart)
        {
            if (t == null) return t;
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            t.loopType = loopType;
            return t;
        }

        public static void Kill(this Tweener t)
        {
            // DOTween's Kill takes a complete flag; here there is none, so the tween stops where
            // it is and onComplete is not called.
            if (t != null) TweenRunner.Remove(t);
        }
    }
}
