// Working replacement for the DOTween package: tweens change their target frame by frame over game
// time (run by a hidden "[DOTween]" object, as the package does), with delays, eases, loops,
// blendable and punch tweens, sequences, and the shortcuts the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, OutQuad, InOutQuad, InOutQuint, OutBack, InBack, InExpo }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal object target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Action<float, int>> start;
        internal bool complete, killed, nested;
        Action<float, int> apply;

        /// <summary>Delay plus every loop; infinite for endless loops.</summary>
        internal virtual float Length => delay + (loops < 0 ? float.PositiveInfinity : duration * loops);

        /// <summary>Puts the tween at time t since it began; true once it has ended.</summary>
        internal virtual bool Goto(float t)
        {
            if (target is Object o && !o) { killed = true; return true; }
            float local = t - delay;
            if (local < 0) return false;
            if (apply == null) apply = start();
            bool done = local >= Length - delay;
            int loop = done ? Math.Max(loops - 1, 0) : duration <= 0 ? 0 : (int)(local / duration);
            float k = done || duration <= 0 ? 1 : (local - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) k = 1 - k;
            // Only Blend's setter uses the loop index; Float, Vector, DOPunchScale and DOTween.To
            // drop it, so LoopType.Incremental replays those tweens from their start as Restart
            // does, whereas in DOTween each incremental loop carries on from where the last one
            // ended.
            apply(Eval(ease, k), loopType == LoopType.Incremental ? loop : 0);
            return done;
        }

        internal void Advance(float dt)
        {
            elapsed += dt;
            if (Goto(elapsed) && !killed) Complete();
        }

        internal void Complete() { complete = true; onComplete?.Invoke(); }

        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween t) { tween = t; }
            public override bool keepWaiting => !tween.complete && !tween.killed;
        }

        static float Eval(Ease ease, float k)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InOutQuad: return k < 0.5f ? 2 * k * k : 1 - MathF.Pow(-2 * k + 2, 2) / 2;
                case Ease.InOutQuint: return k < 0.5f ? 16 * MathF.Pow(k, 5) : 1 - MathF.Pow(-2 * k + 2, 5) / 2;
                case Ease.OutBack: return 1 + c3 * MathF.Pow(k - 1, 3) + c1 * MathF.Pow(k - 1, 2);
                case Ease.InBack: return c3 * k * k * k - c1 * k * k;
                case Ease.InExpo: return k == 0 ? 0 : MathF.Pow(2, 10 * k - 10);
                default: return 1 - (1 - k) * (1 - k);
            }
        }
    }

    public class Tweener : Tween { }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();
        float lastStart;

        internal override float Length => delay + duration;

        public Sequence Append(Tween t) { lastStart = duration; return Join(t); }
        public Sequence Join(Tween t)
        {
            t.nested = true;
            items.Add((lastStart, t, null));
            duration = Math.Max(duration, lastStart + t.Length);
            return this;
        }
        public Sequence AppendInterval(float interval) { lastStart = duration; duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { items.Add((duration, null, callback)); return this; }

        /// <summary>
        /// Loops and ease set on a Sequence are not used here: it plays its items once, each with
        /// its own timing, while DOTween repeats and eases a sequence as a whole.
        /// </summary>
        internal override bool Goto(float t)
        {
            float local = t - delay;
            if (local < 0) return false;
            for (int i = 0; i < items.Count; i++)
            {
                var (at, tween, callback) = items[i];
                if (local < at) continue;
                if (callback != null) { if (fired.Add(i)) callback(); }
                else if (!tween.complete && !tween.killed && tween.Goto(local - at) && !tween.killed) tween.Complete();
            }
            return local >= duration;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!runner)
            {
                tweens.Clear();
                runner = new GameObject("[DOTween]", typeof(DOTweenComponent));
                Object.DontDestroyOnLoad(runner);
            }
            tweens.Add(t);
            return t;
        }

        internal static Tweener Make(object target, float duration, Func<Action<float, int>> start) =>
            Add(new Tweener { target = target, duration = duration, start = start });

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) =>
            Make(null, duration, () => (k, _) => setter(startValue + (endValue - startValue) * k));

        internal static void Update()
        {
            foreach (var t in tweens.ToList())
                if (!t.nested && !t.complete && !t.killed) t.Advance(Time.deltaTime);
            tweens.RemoveAll(t => t.nested || t.complete || t.killed);
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops; t.loopType = loopType; return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration) =>
            DOTween.Make(target, duration, () => { float s = get(); return (k, _) => set(s + (end - s) * k); });

        static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration) =>
            DOTween.Make(target, duration, () => { Vector3 s = get(), e = end(s); return (k, _) => set(s + (e - s) * k); });

        /// <summary>Adds its change to what other tweens do to the same value.</summary>
        static Tweener Blend(object target, Vector3 by, float duration, Action<Vector3> add) =>
            DOTween.Make(target, duration, () =>
            {
                Vector3 last = Vector3.zero;
                return (k, loop) => { Vector3 now = by * (k + loop); add(now - last); last = now; };
            });

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) => Vector(t, () => t.localScale, v => t.localScale = v, _ => end, duration);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);
        public static Tweener DOMove(this Transform t, Vector3 end, float duration) => Vector(t, () => t.position, v => t.position = v, _ => end, duration);
        public static Tweener DOMoveY(this Transform t, float end, float duration) =>
            Float(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, duration);

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast) =>
            Vector(t, () => t.eulerAngles, v => t.eulerAngles = v, s =>
            {
                // WorldAxisAdd and LocalAxisAdd treat end as absolute angles here; in DOTween
                // these modes rotate by end, around world or local axes, from the current
                // rotation.
                if (mode != RotateMode.Fast) return end;
                Vector3 e = end;
                for (int i = 0; i < 3; i++) e[i] = s[i] + ((e[i] - s[i]) % 360 + 540) % 360 - 180;
                return e;
            }, duration);

        /// <summary>Shakes by punch, dying away, and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            DOTween.Make(t, duration, () =>
            {
                Vector3 s = t.localScale;
                // elasticity is ignored and vibrato sets the number of sine half-swings; in
                // DOTween elasticity sets how far the shake swings back past the starting scale.
                return (k, _) => t.localScale = s + punch * (k >= 1 ? 0 : MathF.Sin(k * MathF.PI * vibrato) * (1 - k));
            }).SetEase(Ease.Linear);

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float duration) => Blend(t, by, duration, d => t.position += d);
        /// <summary>
        /// mode is ignored in this stub, unlike in DOTween, which applies it.
        /// </summary>
        public static Tweener DOBlendableRotateBy(this Transform t, Vector3 by, float duration, RotateMode mode = RotateMode.Fast) =>
            Blend(t, by, duration, d => t.rotation = Quaternion.Euler(d) * t.rotation);
        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 by, float duration, RotateMode mode = RotateMode.Fast) =>
            Blend(t, by, duration, d => t.localRotation = t.localRotation * Quaternion.Euler(d));

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) =>
            Float(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), end, duration);
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration) =>
            Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end, duration);

        public static Tweener DOFade(this CanvasGroup g, float end, float duration) => Float(g, () => g.alpha, a => g.alpha = a, end, duration);
        public static Tweener DOFade(this AudioSource s, float end, float duration) => Float(s, () => s.volume, v => s.volume = v, end, duration);
        public static Tweener DOSetFloat(this AudioMixer m, string name, float end, float duration) =>
            Float(m, () => m.GetFloat(name, out var v) ? v : 0, v => m.SetFloat(name, v), end, duration);
        /// <summary>
        /// snapping is ignored here; DOTween rounds the value to whole numbers when snapping is
        /// true.
        /// </summary>
        public static Tweener DOValue(this Slider s, float end, float duration, bool snapping = false) => Float(s, () => s.value, v => s.value = v, end, duration);
        public static Tweener DOFade(this TMP_Text t, float end, float duration) => Float(t, () => t.alpha, a => t.alpha = a, end, duration);
        public static Tweener DOScale(this TMP_Text t, float end, float duration) => t.transform.DOScale(end, duration);
    }
}
