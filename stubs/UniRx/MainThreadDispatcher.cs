// Stand-in for UniRx's MainThreadDispatcher and main-thread scheduler: time-based UniRx work runs on the engine's frame loop in game time.
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    /// <summary>Hidden DontDestroyOnLoad behaviour: advances game time (Time.deltaTime) each Update and runs what is due.</summary>
    public sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher _instance;
        private readonly List<FrameScheduler.Work> _work = new List<FrameScheduler.Work>();
        private long _sequence;

        internal readonly System.Reactive.Subjects.Subject<Unit> Updates = new System.Reactive.Subjects.Subject<Unit>();

        /// <summary>Game seconds since the dispatcher was made; stands still while Time.timeScale is 0.</summary>
        internal double Clock { get; private set; }

        static MainThreadDispatcher()
        {
            EngineLoop.Resetting += () => _instance = null;
        }

        internal static MainThreadDispatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<MainThreadDispatcher>();
                }
                return _instance;
            }
        }

        internal void Enqueue(FrameScheduler.Work work)
        {
            work.Sequence = _sequence++;
            _work.Add(work);
        }

        private void Update()
        {
            Clock += Time.deltaTime;
            var due = _work.FindAll(w => w.Due <= Clock);
            _work.RemoveAll(w => w.Due <= Clock);
            due.Sort((a, b) => a.Due != b.Due ? a.Due.CompareTo(b.Due) : a.Sequence.CompareTo(b.Sequence));
            foreach (var work in due)
            {
                if (!work.Cancelled) work.Run();
            }
            Updates.OnNext(Unit.Default);
        }

        private void OnDestroy()
        {
            if (_instance == this) _instance = null;
        }
    }

    /// <summary>System.Reactive scheduler over the dispatcher's game-time clock.</summary>
    internal sealed class FrameScheduler : IScheduler, ISchedulerPeriodic, IServiceProvider
    {
        private static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        public static readonly FrameScheduler Instance = new FrameScheduler();

        internal sealed class Work : IDisposable
        {
            public double Due;
            public long Sequence;
            public Action Run;
            public bool Cancelled;
            public void Dispose() => Cancelled = true;
        }

        public DateTimeOffset Now => Epoch + TimeSpan.FromSeconds(MainThreadDispatcher.Instance.Clock);

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, TimeSpan.Zero, action);

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) =>
            Schedule(state, dueTime - Now, action);

        /// <summary>Runs in the first Update whose game time reaches the due time (never in the scheduling call).</summary>
        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var dispatcher = MainThreadDispatcher.Instance;
            var inner = new System.Reactive.Disposables.SingleAssignmentDisposable();
            var work = new Work { Due = dispatcher.Clock + Math.Max(dueTime.TotalSeconds, 0) };
            work.Run = () => inner.Disposable = action(this, state);
            dispatcher.Enqueue(work);
            return System.Reactive.Disposables.Disposable.Create(() =>
            {
                work.Cancelled = true;
                inner.Dispose();
            });
        }

        /// <summary>Fires every period of game time without drift (catching up when a frame spans several periods).</summary>
        public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
        {
            var dispatcher = MainThreadDispatcher.Instance;
            var seconds = Math.Max(period.TotalSeconds, 0);
            var work = new Work { Due = dispatcher.Clock + seconds };
            work.Run = () =>
            {
                do
                {
                    state = action(state);
                    work.Due += seconds;
                }
                while (seconds > 0 && work.Due <= dispatcher.Clock && !work.Cancelled);
                if (!work.Cancelled) dispatcher.Enqueue(work);
            };
            dispatcher.Enqueue(work);
            return work;
        }

        public object GetService(Type serviceType) => serviceType == typeof(ISchedulerPeriodic) ? this : null;
    }
}
