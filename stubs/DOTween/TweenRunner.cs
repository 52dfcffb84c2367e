// Stand-in for DOTween (DG.Tweening): the runner that moves every live tween in the Unity stand-in's tween
// phase, and the ease curves.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenRunner
    {
        static readonly List<Tweener> live = new List<Tweener>();

        static TweenRunner()
        {
            Host.TweenPhase += Tick;
            Host.Resetting += Clear;
        }

        internal static void Add(Tweener t) { live.Add(t); }

        internal static void Remove(Tweener t)
        {
            if (!t.active) return;
            t.active = false;
            live.Remove(t);
        }

        internal static int KillTarget(object target)
        {
            int n = 0;
            foreach (var t in live.ToArray())
            {
                if (!ReferenceEquals(t.target, target)) continue;
                Remove(t);
                n++;
            }
            return n;
        }

        static void Clear()
        {
            foreach (var t in live) t.active = false;
            live.Clear();
        }

        static void Tick()
        {
            if (live.Count == 0) return;
            float dt = Time.deltaTime;
            foreach (var t in live.ToArray())
            {
                if (!t.active) continue;
                if (t.target == null) { Remove(t); continue; }
                bool done;
                try { done = t.Step(dt); }
                catch (Exception e) { Debug.LogException(e); Remove(t); continue; }
                if (!done) continue;
                Remove(t);
                var cb = t.onComplete;
                if (cb == null) continue;
                try { cb(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    internal static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutBack:
                {
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return 1f + (s + 1f) * u * u * u + s * u * u;
                }
                case Ease.InOutBack:
                {
                    const float s = 1.70158f * 1.525f;
                    float u = 2f * t;
                    if (u < 1f) return 0.5f * u * u * ((s + 1f) * u - s);
                    u -= 2f;
                    return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                }
                case Ease.OutBounce: return Bounce(t);
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((10 * t - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return t * (2f - t);
            }
        }

        static float Bounce(float t)
        {
            const float k = 7.5625f, d = 2.75f;
            if (t < 1f / d) return k * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return k * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return k * t * t + 0.9375f; }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
