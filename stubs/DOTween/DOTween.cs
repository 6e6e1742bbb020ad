// Stand-in for the DOTween tweening library (DG.Tweening): the tweens the game's scripts start, run by EngineHost each frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum LoopType { Yoyo }
    public enum Ease { OutQuad, Linear }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Sidescroller2D }

    public class Tweener
    {
        internal Object target;
        internal bool paused;
        readonly Func<(float length, Action<float> apply)> init;
        Action<float> apply;
        float duration, elapsed;
        int loops = 1;
        bool unscaled, speedBased;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;

        internal Tweener(Object target, float duration, Func<(float, Action<float>)> init)
        {
            this.target = target; this.duration = duration; this.init = init;
        }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        // Every loop type asked for is Yoyo: odd loops run backwards.
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener SetSpeedBased(bool isSpeedBased) { speedBased = isSpeedBased; return this; }

        // Returns true when the tween is over (completed or its target gone).
        internal bool Step()
        {
            if (target == null) return true;
            if (paused) return false;
            if (apply == null)
            {
                var (length, a) = init();
                apply = a;
                if (speedBased) duration = duration > 0 ? length / duration : 0;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            bool done = loops > 0 && elapsed >= duration * loops - 1e-4f; // frame times add up with rounding
            int loop; float f;
            if (duration <= 0 || done) { loop = Math.Max(loops, 1) - 1; f = 1; }
            else { loop = (int)(elapsed / duration); f = elapsed / duration - loop; }
            if (loop % 2 == 1) f = 1 - f;
            apply(ease == Ease.Linear ? f : 1 - (1 - f) * (1 - f));
            if (done && onComplete != null) onComplete();
            return done;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>
        /// Init does nothing in this stub; DOTween's Init sets the library up and returns an object
        /// for chaining its global settings.
        /// </summary>
        public static void Init() { }

        // Called by EngineHost.Reset: drops every tween.
        internal static void Clear() { tweens.Clear(); }

        internal static Tweener Add(Object target, float duration, Func<(float, Action<float>)> init)
        {
            var t = new Tweener(target, duration, init);
            tweens.Add(t);
            return t;
        }

        internal static void SetPaused(Object target, bool paused)
        {
            foreach (var t in tweens) if (ReferenceEquals(t.target, target)) t.paused = paused;
        }

        internal static void Kill(Object target) { tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }

        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (tweens.Contains(t) && t.Step()) tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(Object target, float duration, Func<float> get, Action<float> set, float end) =>
            DOTween.Add(target, duration, () =>
            {
                float start = get();
                return (Math.Abs(end - start), f => set(start + (end - start) * f));
            });

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, endValue);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Float(t, duration, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            DOTween.Add(t, duration, () =>
            {
                Vector3 start = t.localScale, end = new Vector3(endValue, endValue, endValue);
                return (Vector3.Distance(start, end), f => t.localScale = start + (end - start) * f);
            });

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Float(g, duration, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue);

        /// <summary>
        /// pathMode, resolution and gizmoColor are ignored here, and a CatmullRom path is always
        /// sampled ten times per segment, while DOTween takes that sampling from resolution.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color gizmoColor) =>
            Path(t, path, duration, pathType, false);

        public static Tweener DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color gizmoColor) =>
            Path(t, path, duration, pathType, true);

        /// <summary>
        /// DOPause and DOPlay return nothing here, unlike DOTween's, which return how many tweens
        /// they affected.
        /// </summary>
        public static void DOPause(this Transform t) { DOTween.SetPaused(t, true); }
        public static void DOPlay(this Transform t) { DOTween.SetPaused(t, false); }
        /// <summary>
        /// DOKill here has no complete flag and returns nothing; DOTween's DOKill can first send
        /// its tweens to their end and returns how many it killed.
        /// </summary>
        public static void DOKill(this Component c) { DOTween.Kill(c); }

        // Moves from the current position through the points in order, at even speed along the way.
        static Tweener Path(Transform t, Vector3[] path, float duration, PathType pathType, bool local) =>
            DOTween.Add(t, duration, () =>
            {
                var pts = new List<Vector3> { local ? t.localPosition : t.position };
                pts.AddRange(path);
                if (pathType == PathType.CatmullRom) pts = CatmullRom(pts);
                var cum = new float[pts.Count];
                for (int i = 1; i < pts.Count; i++) cum[i] = cum[i - 1] + Vector3.Distance(pts[i - 1], pts[i]);
                float total = cum[pts.Count - 1];
                return (total, f =>
                {
                    float d = f * total;
                    int i = 1;
                    while (i < pts.Count - 1 && cum[i] < d) i++;
                    float seg = cum[i] - cum[i - 1];
                    Vector3 p = seg > 0 ? Vector3.Lerp(pts[i - 1], pts[i], (d - cum[i - 1]) / seg) : pts[i];
                    if (local) t.localPosition = p; else t.position = p;
                });
            });

        // A curve through every point, sampled ten times per segment.
        static List<Vector3> CatmullRom(List<Vector3> p)
        {
            var r = new List<Vector3> { p[0] };
            for (int i = 0; i + 1 < p.Count; i++)
            {
                Vector3 p0 = p[Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[Math.Min(i + 2, p.Count - 1)];
                for (int k = 1; k <= 10; k++)
                {
                    float s = k / 10f, s2 = s * s, s3 = s2 * s;
                    r.Add(0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * s2 + (3f * p1 - p0 - 3f * p2 + p3) * s3));
                }
            }
            return r;
        }
    }
}
