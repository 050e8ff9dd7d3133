// Replacement for DOTween (no engine here): the tweens the game makes, advanced on Host.Ticked by the frame's delta time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InCubic, OutCubic, InBack, OutBack }

    public class Tween
    {
        internal object Target;
        internal float Duration, Delay, Passed;
        internal bool IgnoreTimeScale, Relative, Killed;
        internal int Frame = Time.frameCount;
        internal Ease EaseType = Ease.OutQuad;
        internal Func<bool, Action<float>> Setup;
        Action<float> _Apply;
        Action _OnUpdate, _OnComplete;

        public Tween SetEase(Ease ease) { EaseType = ease; return this; }
        public Tween SetDelay(float delay) { Delay = delay; return this; }
        public Tween SetRelative(bool isRelative = true) { Relative = isRelative; return this; }
        public Tween OnUpdate(Action action) { _OnUpdate = action; return this; }
        public Tween OnComplete(Action action) { _OnComplete = action; return this; }

        /// <summary>One frame; false once it has completed or was killed.</summary>
        internal bool Step()
        {
            if (Killed || Target is UnityEngine.Object o && o == null) return false;
            if (Frame == Time.frameCount) return true;
            Passed += IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (Passed < Delay) return true;
            _Apply ??= Setup(Relative);
            var r = Duration > 0 ? Math.Min(1f, (Passed - Delay) / Duration) : 1f;
            _Apply(Evaluate(r));
            _OnUpdate?.Invoke();
            if (r < 1) return true;
            Killed = true;
            _OnComplete?.Invoke();
            return false;
        }

        float Evaluate(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            var u = t - 1;
            return EaseType switch
            {
                Ease.InCubic => t * t * t,
                Ease.OutCubic => u * u * u + 1,
                Ease.InBack => c3 * t * t * t - c1 * t * t,
                Ease.OutBack => 1 + c3 * u * u * u + c1 * u * u,
                _ => t * (2 - t),
            };
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> Tweens = new List<Tween>();

        static DOTween()
        {
            Host.Ticked += () =>
            {
                foreach (var t in Tweens.ToArray())
                {
                    try { if (t.Step()) continue; }
                    catch (Exception e) { Host.Report(e); }
                    Tweens.Remove(t);
                }
            };
            Host.Resetting += Tweens.Clear;
        }

        internal static Tween Add(object target, float duration, Func<bool, Action<float>> setup)
        {
            var t = new Tween { Target = target, Duration = duration, Setup = setup };
            Tweens.Add(t);
            return t;
        }

        internal static int Kill(object target)
        {
            var n = 0;
            foreach (var t in Tweens) if (t.Target == target && !t.Killed) { t.Killed = true; n++; }
            return n;
        }

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration) => Add(null, duration, rel =>
        {
            var a = getter();
            var b = rel ? a + endValue : endValue;
            return t => setter(a + (b - a) * t);
        });

        public static Tween To(Func<int> getter, Action<int> setter, int endValue, float duration) => Add(null, duration, rel =>
        {
            var a = getter();
            var b = rel ? a + endValue : endValue;
            return t => setter((int)Math.Round(a + (b - a) * t));
        });
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, Action callback, bool ignoreTimeScale = true)
        {
            var t = DOTween.Add(null, 0, _ => _ => { }).SetDelay(delay).OnComplete(callback);
            t.IgnoreTimeScale = ignoreTimeScale;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween's DOKill, this takes no complete option: matching tweens always stop
        /// where they are, and their OnComplete never runs.
        /// </summary>
        public static int DOKill(this Component target) => DOTween.Kill(target);

        public static Tween DOScale(this Transform target, float endValue, float duration) => DOTween.Add(target, duration, rel =>
        {
            var a = target.localScale;
            var b = rel ? a + Vector3.one * endValue : Vector3.one * endValue;
            return t => target.localScale = Vector3.LerpUnclamped(a, b, t);
        });

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration) => DOTween.Add(target, duration, rel =>
        {
            var a = target.anchoredPosition.y;
            var b = rel ? a + endValue : endValue;
            return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, a + (b - a) * t);
        });

        public static Tween DOFade(this Graphic target, float endValue, float duration) => DOTween.Add(target, duration, rel =>
        {
            var a = target.color.a;
            var b = rel ? a + endValue : endValue;
            return t => { var c = target.color; c.a = a + (b - a) * t; target.color = c; };
        });
    }
}
