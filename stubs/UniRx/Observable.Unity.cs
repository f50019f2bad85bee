// Stand-in for UniRx's frame-loop observables (Timer, Interval, TimerFrame, EveryUpdate, FromCoroutine) and AddTo used by src/.
using System;
using System.Collections;
using System.Reactive.Disposables;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>One value (0) after dueTime of game time, then completion.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, FrameScheduler.Instance).Wrap();

        /// <summary>0, 1, 2... every period of game time.</summary>
        public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, FrameScheduler.Instance).Wrap();

        /// <summary>Frame counter (from 0) on every Update after subscription.</summary>
        public static IObservable<long> EveryUpdate() => Rx.Select(Updates(), (_, i) => (long)i).Wrap();

        /// <summary>One value (0) after the given number of Updates, then completion.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount) =>
            Rx.Select(Rx.Take(Rx.Skip(Updates(), Math.Max(dueTimeFrameCount - 1, 0)), 1), _ => 0L).Wrap();

        /// <summary>Runs the coroutine on the dispatcher; one Unit when it ends, then completion. Disposing stops it.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine) =>
            Rx.Create<Unit>(observer =>
            {
                var cancel = new BooleanDisposable();
                MainThreadDispatcher.Instance.StartCoroutine(Run(coroutine(), observer, cancel));
                return cancel;
            }).Wrap();

        private static System.IObservable<Unit> Updates() => Rx.Defer(() => MainThreadDispatcher.Instance.Updates);

        private static IEnumerator Run(IEnumerator routine, System.IObserver<Unit> observer, BooleanDisposable cancel)
        {
            while (!cancel.IsDisposed)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                if (!more)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    yield break;
                }
                yield return routine.Current;
            }
        }
    }

    public static partial class DisposableExtensions
    {
        /// <summary>Disposes when the GameObject is destroyed (at once when it is gone already).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableTriggerExtensions.GetOrAdd<ObservableDestroyTrigger>(gameObject).AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable =>
            AddTo(disposable, gameObjectComponent == null ? null : gameObjectComponent.gameObject);
    }
}
