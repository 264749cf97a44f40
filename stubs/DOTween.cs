// Stand-in for the tween library (DG.Tweening): the tweens the scripts start on transforms, UI
// graphics and materials, advanced by the engine's frames and ending exactly on their end value.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutBack, OutElastic }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal bool started;
        internal Ease ease = Ease.OutQuad;
        internal Action begin;
        internal Action<float> apply;
        Action _onStart, _onComplete;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetEase(Ease ease, float amplitude, float period) => SetEase(ease);
        public Tween SetDelay(float delay) { this.delay = delay; return this; }
        public Tween OnStart(Action action) { _onStart = action; return this; }
        public Tween OnComplete(Action action) { _onComplete = action; return this; }

        void Begin()
        {
            started = true;
            begin?.Invoke();
            _onStart?.Invoke();
        }

        /// <summary>Advances the tween; true once it has ended.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (!started)
            {
                if (elapsed < delay) return false;
                Begin();
            }
            float t = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            apply(t >= 1 ? 1 : Eased(t));
            return t >= 1;
        }

        internal void Complete()
        {
            if (!started) Begin();
            apply(1);
            _onComplete?.Invoke();
        }

        internal void Finish() => _onComplete?.Invoke();

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack:
                    const float c1 = 1.70158f, c3 = c1 + 1;
                    return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
                case Ease.OutElastic:
                    return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3)) + 1);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static readonly System.Random _shake = new System.Random(7);

        internal static Tween Add(object target, float duration, Action begin, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            _tweens.Add(tween);
            return tween;
        }

        public static void KillAll() => _tweens.Clear();

        internal static void Step(float dt)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!_tweens.Contains(tween)) continue;
                if (tween.target is UnityEngine.Object o && !o) { _tweens.Remove(tween); continue; }
                if (tween.Advance(dt))
                {
                    _tweens.Remove(tween);
                    tween.Finish();
                }
            }
        }

        internal static int Kill(object target, bool complete)
        {
            var killed = _tweens.Where(t => ReferenceEquals(t.target, target)).ToList();
            foreach (var t in killed) _tweens.Remove(t);
            if (complete) foreach (var t in killed) t.Complete();
            return killed.Count;
        }

        internal static float Lerp(float a, float b, float t) => t >= 1 ? b : a + (b - a) * t;
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => t >= 1 ? b : a + (b - a) * t;
        internal static Vector3 Shake(float strength) =>
            new Vector3((float)_shake.NextDouble() * 2 - 1, (float)_shake.NextDouble() * 2 - 1, (float)_shake.NextDouble() * 2 - 1) * strength;
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);

        static Tween Vector(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end)
        {
            Vector3 from = default, to = default;
            return DOTween.Add(target, duration, () => { from = get(); to = end(from); }, t => set(DOTween.Lerp(from, to, t)));
        }

        public static Tween DOMove(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.position, v => t.position = v, _ => endValue);

        public static Tween DOMoveY(this Transform t, float endValue, float duration) =>
            Vector(t, duration, () => t.position, v => t.position = v, from => new Vector3(from.x, endValue, from.z));

        public static Tween DOLocalMove(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localPosition, v => t.localPosition = v, _ => endValue);

        public static Tween DOScale(this Transform t, Vector3 endValue, float duration) =>
            Vector(t, duration, () => t.localScale, v => t.localScale = v, _ => endValue);

        public static Tween DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tween DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false) =>
            Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, _ => endValue);

        public static Tween DOAnchorPosX(this RectTransform t, float endValue, float duration) =>
            Vector(t, duration, () => t.anchoredPosition, v => t.anchoredPosition = v, from => new Vector3(endValue, from.y));

        public static Tween DOLocalJump(this Transform t, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            Vector3 from = default;
            return DOTween.Add(t, duration, () => from = t.localPosition, k =>
            {
                var pos = DOTween.Lerp(from, endValue, k);
                float phase = k * numJumps % 1;
                if (k < 1) pos.y += jumpPower * 4 * phase * (1 - phase);
                t.localPosition = pos;
            });
        }

        static Tween Rotate(Transform t, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            Func<Vector3> get = () => local ? t.localEulerAngles : t.eulerAngles;
            Action<Vector3> set = v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; };
            if (mode == RotateMode.LocalAxisAdd) { get = () => t.localEulerAngles; set = v => t.localEulerAngles = v; }
            return Vector(t, duration, get, set, from =>
            {
                if (mode == RotateMode.LocalAxisAdd) return from + endValue;
                if (mode == RotateMode.FastBeyond360) return endValue;
                var to = endValue;
                for (int i = 0; i < 3; i++) to[i] = from[i] + Mathf.Repeat(endValue[i] - from[i] + 180, 360) - 180;
                return to;
            });
        }

        public static Tween DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, endValue, duration, mode, false);

        public static Tween DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, endValue, duration, mode, true);

        static Tween Shake(Transform t, float duration, float strength, Func<Vector3> get, Action<Vector3> set)
        {
            Vector3 from = default;
            return DOTween.Add(t, duration, () => from = get(), k => set(k >= 1 ? from : from + DOTween.Shake(strength * (1 - k))));
        }

        public static Tween DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, strength, () => t.localScale, v => t.localScale = v);

        public static Tween DOShakeRotation(this Transform t, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(t, duration, strength, () => t.localEulerAngles, v => t.localEulerAngles = v);

        public static Tween DOFade(this Graphic g, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(g, duration, () => from = g.color.a, k => { var c = g.color; c.a = DOTween.Lerp(from, endValue, k); g.color = c; });
        }

        public static Tween DOColor(this Material m, Color endValue, float duration)
        {
            Color from = default;
            return DOTween.Add(m, duration, () => from = m.color, k => m.color = k >= 1 ? endValue : Color.Lerp(from, endValue, k));
        }
    }
}
