// Stand-in for DOTween (DG.Tweening): the shortcut extensions that tween a component's value
// (transform position, scale and path, colour alpha, CanvasGroup alpha, a 2D body's x) and that
// kill, pause or play the tweens of a target. Each tween's target is the component it was made on.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static float Lerp(float a, float b, float p) => a * (1 - p) + b * p;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p) => a * (1 - p) + b * p;

        /// <summary>A tween of one float read by get and written by set; the end is relative to the start with SetRelative.</summary>
        internal static Tweener Float(object target, float end, float duration, Func<float> get, Action<float> set) =>
            DOTween.Add(target, duration, rel =>
            {
                float s = get(), e = rel ? s + end : end;
                return p => set(Lerp(s, e, p));
            });

        internal static Tweener Vector(object target, Vector3 end, float duration, Func<Vector3> get, Action<Vector3> set) =>
            DOTween.Add(target, duration, rel =>
            {
                Vector3 s = get(), e = rel ? s + end : end;
                return p => set(Lerp(s, e, p));
            });

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vector(t, endValue, duration, () => t.position, v => t.position = v);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, endValue, duration, () => t.position.x, x => { var v = t.position; v.x = x; t.position = v; });

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, endValue, duration, () => t.position.y, y => { var v = t.position; v.y = y; t.position = v; });

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, endValue, duration, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Float(t, endValue, duration, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, endValue, duration, () => t.localScale, v => t.localScale = v);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        /// <summary>Shakes the scale by punch, vibrato swings that die down (the far side scaled by elasticity), back to the start scale at the end.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            DOTween.Add(t, duration, rel =>
            {
                Vector3 s = t.localScale;
                return p =>
                {
                    float w = (float)Math.Sin(Math.PI * p * (Math.Max(vibrato, 0) + 1));
                    if (w < 0) w *= elasticity;
                    t.localScale = s + punch * ((1 - p) * w);
                };
            });

        /// <summary>Moves along straight lines from the current position through the points, at an even speed.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear) =>
            DOTween.Add(t, duration, rel =>
            {
                var pts = new Vector3[path.Length + 1];
                pts[0] = t.position;
                for (int i = 0; i < path.Length; i++) pts[i + 1] = rel ? pts[0] + path[i] : path[i];
                var at = new float[pts.Length];
                for (int i = 1; i < pts.Length; i++) at[i] = at[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                float total = at[at.Length - 1];
                return p =>
                {
                    float d = Math.Max(0, Math.Min(1, p)) * total;
                    int i = 1;
                    while (i < pts.Length - 1 && at[i] < d) i++;
                    float seg = at[i] - at[i - 1];
                    t.position = seg <= 0 || p >= 1 ? pts[i] : Lerp(pts[i - 1], pts[i], (d - at[i - 1]) / seg);
                };
            });

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Float(r, endValue, duration, () => r.color.a, a => { var c = r.color; c.a = a; r.color = c; });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOPause(this Component target) => DOTween.Pause(target);
        public static int DOPlay(this Component target) => DOTween.Play(target);
    }

    public static class ShortcutExtensionsUI
    {
        /// <summary>Fades the alpha of an Image, a Text or any other graphic.</summary>
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            ShortcutExtensions.Float(g, endValue, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; });

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            ShortcutExtensions.Float(g, endValue, duration, () => g.alpha, a => g.alpha = a);
    }

    public static class DOTweenModulePhysics2D
    {
        /// <summary>Moves the body along x, a step at a time (as MovePosition does), so that what stops it on the way
        /// (a wall) keeps it stopped.</summary>
        public static Tweener DOMoveX(this Rigidbody2D rb, float endValue, float duration, bool snapping = false) =>
            DOTween.Add(rb, duration, rel =>
            {
                float s = rb.transform.position.x, e = rel ? s + endValue : endValue, done = s;
                return p =>
                {
                    float x = ShortcutExtensions.Lerp(s, e, p);
                    rb.transform.position += new Vector3(x - done, 0, 0);
                    done = x;
                };
            });
    }
}
