// Replacement for UniRx's triggers, over System.Reactive: small components whose engine calls (Update, LateUpdate, OnDisable, OnDestroy) feed streams.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    /// <summary>
    /// Each trigger holds a single stream; UniRx's ObservableTriggerBase also offers Awake, Start
    /// and OnDestroy streams on every trigger, which this stub lacks.
    /// </summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        [NonSerialized] Subject<Unit> _Stream;
        [NonSerialized] internal bool Destroyed;
        internal Subject<Unit> Stream => _Stream ?? (_Stream = new Subject<Unit>());
        protected void Raise() => _Stream?.OnNext(Unit.Default);
        protected void Finish()
        {
            Destroyed = true;
            _Stream?.OnCompleted();
        }
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        void Update() => Raise();
        void OnDestroy() => Finish();
    }

    public class ObservableLateUpdateTrigger : ObservableTriggerBase
    {
        void LateUpdate() => Raise();
        void OnDestroy() => Finish();
    }

    public class ObservableDisableTrigger : ObservableTriggerBase
    {
        void OnDisable() => Raise();
        void OnDestroy() => Finish();
    }

    public class ObservableDestroyTrigger : ObservableTriggerBase
    {
        void OnDestroy()
        {
            Raise();
            Finish();
        }
    }

    public static class ObservableTriggerExtensions
    {
        static IObservable<Unit> Of<T>(GameObject go) where T : ObservableTriggerBase
        {
            if (go == null) return Rx.Empty<Unit>();
            var t = go.GetComponent<T>();
            if (t == null) t = go.AddComponent<T>();
            return t.Destroyed ? Rx.Empty<Unit>() : t.Stream;
        }

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject) => Of<ObservableUpdateTrigger>(gameObject);
        public static IObservable<Unit> UpdateAsObservable(this Component component) => Of<ObservableUpdateTrigger>(component == null ? null : component.gameObject);
        public static IObservable<Unit> LateUpdateAsObservable(this GameObject gameObject) => Of<ObservableLateUpdateTrigger>(gameObject);
        public static IObservable<Unit> LateUpdateAsObservable(this Component component) => Of<ObservableLateUpdateTrigger>(component == null ? null : component.gameObject);
        public static IObservable<Unit> OnDisableAsObservable(this Component component) => Of<ObservableDisableTrigger>(component == null ? null : component.gameObject);

        /// <summary>Emits once when the object is destroyed; at once if it already is.</summary>
        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            if (gameObject == null) return Rx.Return(Unit.Default);
            var t = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (t == null) t = gameObject.AddComponent<ObservableDestroyTrigger>();
            return t.Destroyed ? Rx.Return(Unit.Default) : t.Stream;
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component) =>
            (component == null ? null : component.gameObject).OnDestroyAsObservable();
    }
}
