// Stand-in for DOTween (DG.Tweening): the DO... shortcut methods that start tweens on Unity objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform: position, localPosition, scale, rotation, punches.
        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            // DOTween's DOMove also takes a snapping flag; it is absent here, so positions are
            // never rounded to whole numbers.
            return To(t, duration, () => t.position, v => t.position = v, end);
        }

        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            return To(t, duration, () => t.position.x, v => { var p = t.position; p.x = v; t.position = p; }, end);
        }

        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            return To(t, duration, () => t.position.y, v => { var p = t.position; p.y = v; t.position = p; }, end);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () => t.localPosition, v => t.localPosition = v, end);
        }

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration)
        {
            return To(t, duration, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, end);
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return To(t, duration, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, end);
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, new Vector3(end, end, end));
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () => t.localScale, v => t.localScale = v, end);
        }

        // Takes the short way round on each axis, and ends exactly on the given angles.
        public static Tweener DORotate(this Transform t, Vector3 end, float duration)
        {
            // DOTween's DORotate takes a RotateMode argument; here only the default fast,
            // shortest-way behaviour exists.
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return new Tweener(t, duration,
                () =>
                {
                    from = t.eulerAngles;
                    to = new Vector3(from.x + Turn(from.x, end.x), from.y + Turn(from.y, end.y), from.z + Turn(from.z, end.z));
                },
                k => t.eulerAngles = k == 1f ? end : Lerp(from, to, k));
        }

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(t, duration, () => t.localPosition, v => t.localPosition = v, punch, vibrato, elasticity);
        }

        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(t, duration, () => t.localScale, v => t.localScale = v, punch, vibrato, elasticity);
        }

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Punch(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, vibrato, elasticity);
        }

        // RectTransform
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration)
        {
            return To(t, duration, () => t.anchoredPosition.x, v => { var p = t.anchoredPosition; p.x = v; t.anchoredPosition = p; }, end);
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            return To(t, duration, () => t.anchoredPosition.y, v => { var p = t.anchoredPosition; p.y = v; t.anchoredPosition = p; }, end);
        }

        // Alpha only
        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return To(g, duration, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, end);
        }

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        {
            return To(r, duration, () => r.color.a, v => { var c = r.color; c.a = v; r.color = c; }, end);
        }

        public static Tweener DOFade(this Material m, float end, float duration)
        {
            return To(m, duration, () => m.color.a, v => { var c = m.color; c.a = v; m.color = c; }, end);
        }

        public static Tweener DOFillAmount(this Image g, float end, float duration)
        {
            return To(g, duration, () => g.fillAmount, v => g.fillAmount = v, end);
        }

        public static Tweener DOFieldOfView(this Camera c, float end, float duration)
        {
            return To(c, duration, () => c.fieldOfView, v => c.fieldOfView = v, end);
        }

        // Kills, without callbacks, every tween whose target is this object; returns how many.
        public static int DOKill(this Component target)
        {
            // DOTween's DOKill also takes a complete flag that first sends the tweens to their end
            // values; here there is no such flag, so a killed tween stays where it is.
            return TweenRunner.KillTarget(target);
        }

        static Tweener To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = get(), k => set(Lerp(from, end, k)));
        }

        static Tweener To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = get(), k => set(Lerp(from, end, k)));
        }

        // An oscillation around the start with an amplitude that falls to nothing; elasticity scales the swings
        // back past the start (0: none, 1: as far as the punch itself). Linear unless set, so the first swing
        // goes the punch's way.
        static Tweener Punch(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set,
            Vector3 punch, int vibrato, float elasticity)
        {
            Vector3 from = Vector3.zero;
            float swings = Math.Max(1, vibrato);
            float back = Math.Clamp(elasticity, 0f, 1f);
            var tw = new Tweener(target, duration, () => from = get(), k =>
            {
                if (k <= 0f || k >= 1f) { set(from); return; }
                float s = (1f - k) * (float)Math.Sin(Math.PI * swings * k);
                if (s < 0f) s *= back;
                set(new Vector3(from.x + punch.x * s, from.y + punch.y * s, from.z + punch.z * s));
            });
            tw.ease = Ease.Linear;
            return tw;
        }

        // Exact at both ends; unclamped between (for overshooting eases).
        static float Lerp(float a, float b, float k)
        {
            if (k == 0f) return a;
            if (k == 1f) return b;
            return a + (b - a) * k;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float k)
        {
            return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k));
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }
    }
}
