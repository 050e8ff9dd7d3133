// Replacement for UniRx's Observable, over System.Reactive: the operators, Subscribe and AddTo that the game calls; time runs on the frame clock.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;
using RxSubscribe = System.ObservableExtensions;

namespace UniRx
{
    public static class Observable
    {
        public static IObservable<Unit> ReturnUnit() => Rx.Return(Unit.Default);

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
        public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) => Rx.Select(source, selector);
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip) => Rx.Buffer(source, count, skip);
        public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.SkipUntil(source, other);
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, FrameScheduler.Instance);

        public static IObservable<TimeInterval<T>> TimeInterval<T>(this IObservable<T> source) =>
            Rx.Select(Rx.TimeInterval(source, FrameScheduler.Instance), x => new TimeInterval<T>(x.Interval));

        /// <summary>Passes a value, then drops values until dueTime has passed on the frame clock.</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
        {
            var open = true;
            return Rx.Where(source, _ =>
            {
                if (!open) return false;
                open = false;
                FrameScheduler.Instance.Schedule(dueTime, () => open = true);
                return true;
            });
        });

        /// <summary>Subscribes again each time the source completes; stops if a fresh subscription completes at once.</summary>
        public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Create<T>(o =>
        {
            var serial = new SerialDisposable();
            Action next = null;
            next = () =>
            {
                bool sync = true, ended = false;
                var d = new SingleAssignmentDisposable();
                serial.Disposable = d;
                d.Disposable = RxSubscribe.Subscribe(source, o.OnNext, o.OnError, () => { if (sync) ended = true; else next(); });
                sync = false;
                // UniRx's Repeat keeps resubscribing to a source that completes at once; here that
                // case ends the stream instead.
                if (ended) o.OnCompleted();
            };
            next();
            return serial;
        });

        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target) =>
            Rx.TakeUntil(source.Repeat(), target.OnDestroyAsObservable());

        /// <summary>Polls the value each frame: emits it at once, then whenever it changes.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class => Rx.Create<TProperty>(o =>
        {
            var last = propertySelector(source);
            Action poll = () =>
            {
                // UniRx completes this stream once a UnityEngine.Object source is destroyed. This
                // poll keeps running until the subscription is disposed.
                var v = propertySelector(source);
                if (!EqualityComparer<TProperty>.Default.Equals(v, last)) o.OnNext(last = v);
            };
            FrameScheduler.Instance.EveryFrame += poll;
            o.OnNext(last);
            return () => FrameScheduler.Instance.EveryFrame -= poll;
        });

        public static IDisposable Subscribe<T>(this IObservable<T> source) => RxSubscribe.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => RxSubscribe.Subscribe(source, onNext);

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes when the object is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            RxSubscribe.Subscribe(gameObject.OnDestroyAsObservable(), _ => disposable.Dispose());
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            RxSubscribe.Subscribe(component.OnDestroyAsObservable(), _ => disposable.Dispose());
            return disposable;
        }
    }
}
