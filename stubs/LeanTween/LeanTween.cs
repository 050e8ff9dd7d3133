// Replacement for LeanTween (no engine here): the tweens the game makes, advanced on Host.Ticked by Time.deltaTime (scaled, as LeanTween's default).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal GameObject Target;
    internal float Duration, Delay, Passed;
    internal int Loops, Frame = Time.frameCount;
    internal bool Cancelled;
    internal Func<Action<float>> Setup;
    Func<float, float> _Ease = t => t;
    Action<float> _Apply;
    Action _OnStart, _OnComplete;

    public LTDescr setDelay(float delay) { Delay = delay; return this; }
    public LTDescr setEaseLinear() { _Ease = t => t; return this; }
    public LTDescr setEaseInQuint() { _Ease = t => t * t * t * t * t; return this; }
    public LTDescr setOnStart(Action onStart) { _OnStart = onStart; return this; }
    public LTDescr setOnComplete(Action onComplete) { _OnComplete = onComplete; return this; }

    /// <summary>Goes to the end and back, loops times; then completes at the start value.</summary>
    public LTDescr setLoopPingPong(int loops) { Loops = loops; return this; }

    /// <summary>One frame; false once it has completed, or its object is gone.</summary>
    internal bool Step()
    {
        if (Cancelled || Target == null) return false;
        if (Frame == Time.frameCount) return true;
        Passed += Time.deltaTime;
        if (Passed < Delay) return true;
        if (_Apply == null)
        {
            _Apply = Setup();
            _OnStart?.Invoke();
        }
        // In LeanTween, a loop count of -1 ping-pongs forever; here a negative Loops gives one
        // plain run. With Loops 2 there are 4 halves: at p 2.5, i is 2 and r is 0.5, so the value
        // moves forward. At p 4, i is 3 and r is 1, and the odd half runs backward to 0, ending on
        // the start value.
        var halves = Loops > 0 ? Loops * 2 : 1;
        var p = Duration > 0 ? Math.Min(halves, (Passed - Delay) / Duration) : halves;
        var i = Math.Min((int)p, halves - 1);
        var r = p - i;
        _Apply(_Ease(i % 2 == 0 ? r : 1 - r));
        if (p < halves) return true;
        Cancelled = true;
        _OnComplete?.Invoke();
        return false;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> Tweens = new List<LTDescr>();

    static LeanTween()
    {
        Host.Ticked += () =>
        {
            foreach (var d in Tweens.ToArray())
            {
                try { if (d.Step()) continue; }
                catch (Exception e) { Host.Report(e); }
                Tweens.Remove(d);
            }
        };
        Host.Resetting += Tweens.Clear;
    }

    static LTDescr Add(GameObject target, float time, Func<Action<float>> setup)
    {
        var d = new LTDescr { Target = target, Duration = time, Setup = setup };
        Tweens.Add(d);
        return d;
    }

    static Action<float> Lerp(Func<Vector3> get, Action<Vector3> set, Vector3 to)
    {
        var from = get();
        return t => set(Vector3.LerpUnclamped(from, to, t));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, () => Lerp(() => gameObject.transform.localScale, v => gameObject.transform.localScale = v, to));

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Add(rectTrans.gameObject, time, () => Lerp(() => rectTrans.anchoredPosition, v => rectTrans.anchoredPosition = v, to));

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) =>
        Add(gameObject, time, () => Lerp(() => gameObject.transform.localPosition, v => gameObject.transform.localPosition = v, to));

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
    {
        var tr = gameObject.transform;
        var from = tr.localPosition.y;
        return t => { var p = tr.localPosition; p.y = from + (to - from) * t; tr.localPosition = p; };
    });

    /// <summary>Fades the object's SpriteRenderer, or else its Graphic.</summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time) => Add(gameObject, time, () =>
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        var graphic = gameObject.GetComponent<Graphic>();
        var from = sprite != null ? sprite.color.a : graphic != null ? graphic.color.a : 1f;
        return t =>
        {
            var a = from + (to - from) * t;
            if (sprite != null) { var c = sprite.color; c.a = a; sprite.color = c; }
            else if (graphic != null) { var c = graphic.color; c.a = a; graphic.color = c; }
        };
    });

    public static LTDescr alpha(RectTransform rectTrans, float to, float time) => alpha(rectTrans.gameObject, to, time);

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time) => Add(canvasGroup.gameObject, time, () =>
    {
        var from = canvasGroup.alpha;
        return t => canvasGroup.alpha = from + (to - from) * t;
    });

    public static void cancel(GameObject gameObject) => Tweens.RemoveAll(d => d.Target == gameObject && (d.Cancelled = true));
}
