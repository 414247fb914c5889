// Stand-in for DOTween's shortcut extensions (DG.Tweening), not its code: each builds a Tweener
// on the component it is called on (the tween's target) from a getter and a setter.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>A tween from the value the getter gives when the tween starts to end.</summary>
        internal static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            var t = new Tweener(target, duration);
            t.begin = () => start = get();
            t.set = e => set(lerp(start, end, e));
            return t;
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;

        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            To(t, () => t.localScale, v => t.localScale = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), endValue, duration, Lerp);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            To(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue, duration, Lerp);

        /// <summary>
        /// The snapping flag is ignored here and in the other move, jump, anchor, size and scroll
        /// shortcuts that take it, whereas DOTween rounds each value it sets to a whole number.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            To(t, () => t.position, v => t.position = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            To(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Vector3.LerpUnclamped);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false) =>
            To(t, () => t.localPosition.x, v => t.localPosition = new Vector3(v, t.localPosition.y, t.localPosition.z), endValue, duration, Lerp);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, mode);

        /// <summary>
        /// Fast: the shorter way round on each axis; FastBeyond360: straight to the angles given;
        /// LocalAxisAdd: by the angles given.
        /// </summary>
        static Tweener Rotate(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 from = default, to = default;
            var t = new Tweener(target, duration);
            t.begin = () =>
            {
                from = get();
                // LocalAxisAdd adds endValue to the Euler angles, whereas DOTween turns the object
                // by those angles about its own local axes.
                to = mode == RotateMode.LocalAxisAdd ? from + endValue : endValue;
                if (mode == RotateMode.Fast)
                    to = from + new Vector3(Wrap(to.x - from.x), Wrap(to.y - from.y), Wrap(to.z - from.z));
            };
            t.set = e => set(Vector3.LerpUnclamped(from, to, e));
            return t;
        }

        static float Wrap(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle <= -180 ? angle + 360 : angle;
        }

        /// <summary>
        /// Moves the world position from where it is through the waypoints at an even speed
        /// (CatmullRom: a smooth curve through them, sampled `resolution` times per segment).
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            var points = new List<Vector3>();
            var lengths = new List<float>();
            var tween = new Tweener(t, duration);
            tween.begin = () =>
            {
                var wp = new List<Vector3> { t.position };
                wp.AddRange(path);
                points.Clear();
                if (pathType == PathType.Linear) points.AddRange(wp);
                else
                {
                    for (int i = 0; i < wp.Count - 1; i++)
                    {
                        Vector3 p0 = wp[Math.Max(i - 1, 0)], p1 = wp[i], p2 = wp[i + 1], p3 = wp[Math.Min(i + 2, wp.Count - 1)];
                        for (int j = 0; j < resolution; j++)
                        {
                            float s = (float)j / resolution;
                            points.Add(0.5f * (2 * p1 + (p2 - p0) * s + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (s * s)
                                + (3 * p1 - p0 - 3 * p2 + p3) * (s * s * s)));
                        }
                    }
                    points.Add(wp[wp.Count - 1]);
                }
                lengths.Clear();
                lengths.Add(0);
                for (int i = 1; i < points.Count; i++) lengths.Add(lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]));
            };
            tween.set = e =>
            {
                float total = lengths[lengths.Count - 1], d = e * total;
                if (total <= 0)
                {
                    t.position = points[points.Count - 1];
                    return;
                }
                int i = 1;
                while (i < points.Count - 1 && lengths[i] < d) i++;
                float seg = lengths[i] - lengths[i - 1];
                t.position = Vector3.LerpUnclamped(points[i - 1], points[i], seg > 0 ? (d - lengths[i - 1]) / seg : 1);
            };
            return tween;
        }

        /// <summary>Moves to endValue while jumping numJumps times jumpPower high.</summary>
        public static Tweener DOJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // A single Tweener is returned here, whereas DOTween's DOJump returns a Sequence, and
            // the snapping flag is ignored.
            Vector3 start = default;
            var tween = new Tweener(t, duration);
            tween.begin = () => start = t.position;
            tween.set = e =>
            {
                float f = e * numJumps % 1;
                t.position = Vector3.LerpUnclamped(start, endValue, e) + Vector3.up * (jumpPower * 4 * f * (1 - f));
            };
            return tween;
        }

        /// <summary>
        /// The randomness argument is ignored here and in the other shake shortcuts, whereas
        /// DOTween uses it to vary each shake direction at random.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(t, () => t.localPosition, v => t.localPosition = v, duration, strength, vibrato, snapping, fadeOut);

        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool fadeOut = true) =>
            Shake(t, () => t.localEulerAngles, v => t.localEulerAngles = v, duration, strength, vibrato, false, fadeOut);

        /// <summary>
        /// Shakes around the start value through vibrato-per-second points of alternating direction
        /// (shrinking when fadeOut), and ends back on the start value. Repeatable: no randomness.
        /// </summary>
        internal static Tweener Shake(Component target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3 strength,
            int vibrato, bool snapping, bool fadeOut)
        {
            int steps = Math.Max(2, (int)(vibrato * duration));
            Vector3 start = default;
            Vector3 Point(int k)
            {
                if (k <= 0 || k >= steps) return Vector3.zero;
                float a = k * 2.5f, amount = fadeOut ? 1 - (float)k / steps : 1;
                return new Vector3(strength.x * (float)Math.Cos(a), strength.y * (float)Math.Sin(a), strength.z * (k % 2 == 0 ? 1 : -1)) * amount;
            }
            var t = new Tweener(target, duration) { ease = Ease.Linear };
            t.begin = () => start = get();
            t.set = e =>
            {
                float x = Mathf.Clamp01(e) * steps;
                int k = Math.Min((int)x, steps - 1);
                var v = start + Vector3.LerpUnclamped(Point(k), Point(k + 1), x - k);
                set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
            };
            return t;
        }
    }

    /// <summary>The shortcuts on UI components.</summary>
    public static class ShortcutExtensions46
    {
        static Color LerpColor(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            ShortcutExtensions.To(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue, duration, ShortcutExtensions.Lerp);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            ShortcutExtensions.To(g, () => g.alpha, v => g.alpha = v, endValue, duration, ShortcutExtensions.Lerp);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            ShortcutExtensions.To(g, () => g.color, v => g.color = v, endValue, duration, LerpColor);
        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            ShortcutExtensions.To(image, () => image.fillAmount, v => image.fillAmount = v, endValue, duration, ShortcutExtensions.Lerp);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.To(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration, Vector2.LerpUnclamped);
        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.To(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), endValue, duration, ShortcutExtensions.Lerp);
        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.To(t, () => t.anchoredPosition.y, v => t.anchoredPosition = new Vector2(t.anchoredPosition.x, v), endValue, duration, ShortcutExtensions.Lerp);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.To(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, Vector2.LerpUnclamped);
        public static Tweener DOShakeAnchorPos(this RectTransform t, float duration, float strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            ShortcutExtensions.Shake(t, () => t.anchoredPosition, v => t.anchoredPosition = v, duration, new Vector3(strength, strength, 0), vibrato, snapping, fadeOut);

        public static Tweener DOHorizontalNormalizedPos(this ScrollRect s, float endValue, float duration, bool snapping = false) =>
            ShortcutExtensions.To(s, () => s.horizontalNormalizedPosition, v => s.horizontalNormalizedPosition = v, endValue, duration, ShortcutExtensions.Lerp);

        /// <summary>Writes endValue over the text from the left as the tween goes.</summary>
        public static Tweener DOText(this Text text, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // richTextEnabled, scrambleMode and scrambleChars are ignored, so rich-text tags count
            // as visible characters and no scramble characters appear, unlike DOTween, which skips
            // tags and can fill the unrevealed part with scrambled characters.
            string start = "";
            var t = new Tweener(text, duration);
            t.begin = () => start = text.text;
            t.set = e =>
            {
                int n = Mathf.Clamp((int)Math.Round(endValue.Length * e), 0, endValue.Length);
                text.text = endValue.Substring(0, n) + (start.Length > n ? start.Substring(n) : "");
            };
            return t;
        }
    }
}
