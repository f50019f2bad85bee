// Stand-in for UniRx's ReactiveProperty family used by src/, on System.Reactive's BehaviorSubject.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
        new T Value { get; set; }
    }

    /// <summary>Holds a value; subscribers get the current value at once, then every change (equal values are not notified).</summary>
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        private readonly BehaviorSubject<T> _subject;

        public ReactiveProperty() : this(default(T))
        {
        }

        public ReactiveProperty(T initialValue)
        {
            _subject = new BehaviorSubject<T>(initialValue);
        }

        public T Value
        {
            get { return _subject.Value; }
            set
            {
                // After Dispose the subject has completed, so this stub drops a later set and
                // Value keeps the old value, whereas UniRx still stores the new value, only
                // without notifying.
                if (!EqualityComparer<T>.Default.Equals(_subject.Value, value)) _subject.OnNext(value);
            }
        }

        public void SetValueAndForceNotify(T value) => _subject.OnNext(value);

        public IDisposable Subscribe(System.IObserver<T> observer) => _subject.Subscribe(observer);

        /// <summary>Completes every subscriber.</summary>
        public void Dispose() => _subject.OnCompleted();

        public override string ToString() => Value == null ? "null" : Value.ToString();
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty()
        {
        }

        public BoolReactiveProperty(bool initialValue) : base(initialValue)
        {
        }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty()
        {
        }

        public IntReactiveProperty(int initialValue) : base(initialValue)
        {
        }
    }
}
