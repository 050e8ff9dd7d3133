// Replacement for UniRx's core types, over System.Reactive: Unit, Subject, ReactiveProperty, CompositeDisposable, TimeInterval.
using System;
using System.Collections.Generic;
using Rs = System.Reactive.Subjects;

namespace UniRx
{
    public struct Unit : IEquatable<Unit>
    {
        public static readonly Unit Default = new Unit();
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
    }

    /// <summary>
    /// Holds only Interval, with no Value, unlike UniRx's TimeInterval, which also carries the
    /// element.
    /// </summary>
    public struct TimeInterval<T>
    {
        public TimeInterval(TimeSpan interval) { Interval = interval; }
        public TimeSpan Interval { get; }
    }

    /// <summary>
    /// There is no OnError here, unlike UniRx's Subject.
    /// </summary>
    public class Subject<T> : IObservable<T>
    {
        readonly Rs.Subject<T> _S = new Rs.Subject<T>();
        public void OnNext(T value) => _S.OnNext(value);
        public void OnCompleted() => _S.OnCompleted();
        public IDisposable Subscribe(IObserver<T> observer) => _S.Subscribe(observer);
    }

    /// <summary>Emits only distinct values; a new subscriber gets the current value at once.</summary>
    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly Rs.BehaviorSubject<T> _S = new Rs.BehaviorSubject<T>(default);
        public T Value
        {
            get => _S.Value;
            set { if (!EqualityComparer<T>.Default.Equals(_S.Value, value)) _S.OnNext(value); }
        }
        public IDisposable Subscribe(IObserver<T> observer) => _S.Subscribe(observer);
    }

    public sealed class CompositeDisposable : IDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable _D = new System.Reactive.Disposables.CompositeDisposable();
        public void Add(IDisposable item) => _D.Add(item);
        public void Dispose() => _D.Dispose();
    }
}
