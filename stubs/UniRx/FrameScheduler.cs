// Replacement for UniRx's main-thread scheduler, over System.Reactive: the clock is the engine's scaled Time.time, due work runs on Host.Ticked.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    internal sealed class FrameScheduler : IScheduler
    {
        public static readonly FrameScheduler Instance = new FrameScheduler();
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly List<Item> _Queue = new List<Item>();
        internal event Action EveryFrame;

        FrameScheduler()
        {
            Host.Ticked += Run;
            Host.Resetting += () => { _Queue.Clear(); EveryFrame = null; };
        }

        /// <summary>
        /// Unlike UniRx's MainThreadScheduler, whose Now is the wall clock (DateTimeOffset.UtcNow),
        /// Now here is a fixed epoch plus Time.time, so due times are measured in engine time
        /// rather than real time.
        /// </summary>
        public DateTimeOffset Now => Epoch.AddTicks((long)((double)Time.time * TimeSpan.TicksPerSecond));

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => Schedule(state, Now, action);

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action) => Schedule(state, Now + dueTime, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var item = new Item { Due = dueTime };
            item.Work = () => item.Inner = action(this, state);
            _Queue.Add(item);
            return item;
        }

        void Run()
        {
            if (EveryFrame != null) foreach (Action poll in EveryFrame.GetInvocationList()) Debug.Catch(poll);
            for (var now = Now; ;)
            {
                Item next = null;
                foreach (var i in _Queue) if (i.Due <= now && (next == null || i.Due < next.Due)) next = i;
                if (next == null) return;
                _Queue.Remove(next);
                if (!next.Cancelled) Debug.Catch(next.Work);
            }
        }

        sealed class Item : IDisposable
        {
            public DateTimeOffset Due;
            public Action Work;
            public IDisposable Inner;
            public bool Cancelled;
            public void Dispose() { Cancelled = true; Inner?.Dispose(); }
        }
    }
}
