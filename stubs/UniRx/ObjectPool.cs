// Replacement for UniRx's Toolkit.ObjectPool, over System.Reactive: pooled components, activated on Rent and deactivated on Return.
using System;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> : IDisposable where T : Component
    {
        readonly Queue<T> _Q = new Queue<T>();

        protected abstract T CreateInstance();

        /// <summary>
        /// UniRx's pool lets subclasses override OnBeforeRent and OnBeforeReturn. This stub has no
        /// such hooks and only toggles the object's active state.
        /// </summary>
        public T Rent()
        {
            var instance = _Q.Count > 0 ? _Q.Dequeue() : CreateInstance();
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Return(T instance)
        {
            instance.gameObject.SetActive(false);
            _Q.Enqueue(instance);
        }

        /// <summary>Creates up to threshold instances a frame until the pool holds preloadCount; then emits and completes.</summary>
        public IObservable<Unit> PreloadAsync(int preloadCount, int threshold) => Rx.Create<Unit>(o =>
        {
            Action step = null;
            step = () =>
            {
                for (var i = 0; i < threshold && _Q.Count < preloadCount; i++) Return(CreateInstance());
                if (_Q.Count < preloadCount) return;
                FrameScheduler.Instance.EveryFrame -= step;
                o.OnNext(Unit.Default);
                o.OnCompleted();
            };
            FrameScheduler.Instance.EveryFrame += step;
            step();
            return () => FrameScheduler.Instance.EveryFrame -= step;
        });

        public void Dispose()
        {
            while (_Q.Count > 0)
            {
                var instance = _Q.Dequeue();
                if (instance != null) UnityEngine.Object.Destroy(instance.gameObject);
            }
        }
    }
}
