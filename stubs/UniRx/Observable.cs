// Stand-in for UniRx's Observable operators and Subscribe overloads used by src/; System.Reactive does the work.
using System;
using System.Collections.Generic;
using System.Linq;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        internal static IObservable<T> Wrap<T>(this System.IObservable<T> source) =>
            source as IObservable<T> ?? new ObservableAdapter<T>(source);

        public static IObservable<T> AsObservable<T>(this System.IObservable<T> source) => new ObservableAdapter<T>(Rx.AsObservable(source));
        public static IObservable<Unit> AsUnitObservable<T>(this System.IObservable<T> source) => Rx.Select(source, _ => Unit.Default).Wrap();
        public static IObservable<T> Where<T>(this System.IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate).Wrap();
        public static IObservable<TR> Select<T, TR>(this System.IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector).Wrap();

        public static IObservable<TR> SelectMany<T, TR>(this System.IObservable<T> source, Func<T, System.IObservable<TR>> selector) =>
            Rx.SelectMany(source, selector).Wrap();

        /// <summary>The first value, then completion; an error if the source completes empty.</summary>
        public static IObservable<T> First<T>(this System.IObservable<T> source) => Rx.FirstAsync(source).Wrap();
        public static IObservable<T> First<T>(this System.IObservable<T> source, Func<T, bool> predicate) => Rx.FirstAsync(source, predicate).Wrap();
        public static IObservable<T> Take<T>(this System.IObservable<T> source, int count) => Rx.Take(source, count).Wrap();
        public static IObservable<T> Skip<T>(this System.IObservable<T> source, int count) => Rx.Skip(source, count).Wrap();
        public static IObservable<T> TakeUntil<T, TOther>(this System.IObservable<T> source, System.IObservable<TOther> other) => Rx.TakeUntil(source, other).Wrap();
        public static IObservable<IList<T>> Buffer<T>(this System.IObservable<T> source, int count) => Rx.Buffer(source, count).Wrap();

        /// <summary>Buffers over windows of game time.</summary>
        public static IObservable<IList<T>> Buffer<T>(this System.IObservable<T> source, TimeSpan timeSpan) =>
            Rx.Buffer(source, timeSpan, FrameScheduler.Instance).Wrap();

        public static IObservable<T> Switch<T>(this System.IObservable<System.IObservable<T>> sources) => Rx.Switch(sources).Wrap();
        public static IObservable<T> Merge<T>(this System.IObservable<T> first, params System.IObservable<T>[] others) =>
            Rx.Merge(others.Prepend(first)).Wrap();

        public static IObservable<TR> CombineLatest<TL, TRight, TR>(this System.IObservable<TL> left, System.IObservable<TRight> right, Func<TL, TRight, TR> selector) =>
            Rx.CombineLatest(left, right, selector).Wrap();

        public static IObservable<T> DistinctUntilChanged<T>(this System.IObservable<T> source) => Rx.DistinctUntilChanged(source).Wrap();
        public static IObservable<T> Throttle<T>(this System.IObservable<T> source, TimeSpan dueTime) => Rx.Throttle(source, dueTime, FrameScheduler.Instance).Wrap();
        public static IObservable<T> Delay<T>(this System.IObservable<T> source, TimeSpan dueTime) => Rx.Delay(source, dueTime, FrameScheduler.Instance).Wrap();
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source) => System.ObservableExtensions.Subscribe(source);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) =>
            System.ObservableExtensions.Subscribe(source, onNext, onError);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) =>
            System.ObservableExtensions.Subscribe(source, onNext, onCompleted);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
    }

    public static partial class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}
