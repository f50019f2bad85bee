// Stand-in for UniRx's core types (IObservable, Unit, Subject, Disposable, CompositeDisposable) used by src/, on System.Reactive.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>UniRx's own observable interface (from before .NET 4); every UniRx member returns it.</summary>
    public interface IObservable<out T> : System.IObservable<T>
    {
    }

    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override bool Equals(object obj) => obj is Unit;
        public override int GetHashCode() => 0;
        public override string ToString() => "()";
        public static bool operator ==(Unit a, Unit b) => true;
        public static bool operator !=(Unit a, Unit b) => false;
    }

    /// <summary>Wraps a System.Reactive observable as a UniRx.IObservable.</summary>
    internal sealed class ObservableAdapter<T> : IObservable<T>
    {
        private readonly System.IObservable<T> _source;

        public ObservableAdapter(System.IObservable<T> source)
        {
            _source = source;
        }

        public IDisposable Subscribe(System.IObserver<T> observer) => _source.Subscribe(observer);
    }

    public sealed class Subject<T> : IObservable<T>, System.IObserver<T>, IDisposable
    {
        private readonly System.Reactive.Subjects.Subject<T> _inner = new System.Reactive.Subjects.Subject<T>();

        public bool HasObservers => _inner.HasObservers;
        public void OnNext(T value) => _inner.OnNext(value);
        public void OnError(Exception error) => _inner.OnError(error);
        public void OnCompleted() => _inner.OnCompleted();
        public IDisposable Subscribe(System.IObserver<T> observer) => _inner.Subscribe(observer);
        public void Dispose() => _inner.Dispose();
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
        public static IDisposable Create(Action disposeAction) => System.Reactive.Disposables.Disposable.Create(disposeAction);
    }

    /// <summary>Disposes every item with itself; items added after disposal are disposed at once.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        private readonly List<IDisposable> _items = new List<IDisposable>();

        public CompositeDisposable(params IDisposable[] disposables)
        {
            _items.AddRange(disposables);
        }

        public bool IsDisposed { get; private set; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;

        /// <summary>
        /// This stub stores a null item and fails only when it later disposes that item, whereas
        /// UniRx's Add throws ArgumentNullException at once.
        /// </summary>
        public void Add(IDisposable item)
        {
            if (IsDisposed)
            {
                item.Dispose();
                return;
            }
            _items.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (!_items.Remove(item)) return false;
            item.Dispose();
            return true;
        }

        /// <summary>Disposes and removes the items; the composite stays usable.</summary>
        public void Clear()
        {
            var items = _items.ToArray();
            _items.Clear();
            foreach (var item in items) item.Dispose();
        }

        public void Dispose()
        {
            if (IsDisposed) return;
            IsDisposed = true;
            Clear();
        }

        public bool Contains(IDisposable item) => _items.Contains(item);
        public void CopyTo(IDisposable[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);
        public IEnumerator<IDisposable> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
