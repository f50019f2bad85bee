// Stand-in for UniRx.Triggers (ObservableXxxTrigger components and their On...AsObservable extensions) used by src/.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
    /// <summary>Base of the trigger components: completes their streams when the GameObject is destroyed.</summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
        }

        protected abstract void RaiseOnCompletedOnDestroy();

        /// <summary>Lazily made subject, completed on destroy.</summary>
        protected static IObservable<T> Stream<T>(ref Subject<T> subject) => subject ?? (subject = new Subject<T>());

        protected static void Complete<T>(Subject<T> subject) => subject?.OnCompleted();
    }

    public class ObservableDestroyTrigger : MonoBehaviour
    {
        private Subject<Unit> _onDestroy;
        private CompositeDisposable _disposables;

        public bool IsCalled { get; private set; }

        /// <summary>One Unit when the GameObject is destroyed, then completion (at once when it was destroyed already).</summary>
        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || IsCalled) return Rx.Return(Unit.Default).Wrap();
            return _onDestroy ?? (_onDestroy = new Subject<Unit>());
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (IsCalled)
            {
                disposable.Dispose();
                return;
            }
            (_disposables ?? (_disposables = new CompositeDisposable())).Add(disposable);
        }

        private void OnDestroy()
        {
            if (IsCalled) return;
            IsCalled = true;
            _disposables?.Dispose();
            _onDestroy?.OnNext(Unit.Default);
            _onDestroy?.OnCompleted();
        }
    }

    public class ObservablePointerEnterTrigger : ObservableTriggerBase, IPointerEnterHandler
    {
        private Subject<PointerEventData> _onPointerEnter;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => _onPointerEnter?.OnNext(eventData);
        public IObservable<PointerEventData> OnPointerEnterAsObservable() => Stream(ref _onPointerEnter);
        protected override void RaiseOnCompletedOnDestroy() => Complete(_onPointerEnter);
    }

    /// <summary>Each extension adds (or reuses) the trigger component on the GameObject.</summary>
    public static class ObservableTriggerExtensions
    {
        internal static T GetOrAdd<T>(GameObject gameObject) where T : Component
        {
            var trigger = gameObject.GetComponent<T>();
            return trigger != null ? trigger : gameObject.AddComponent<T>();
        }

        private static bool Gone(Component component) => component == null || component.gameObject == null;

        public static IObservable<Unit> OnDestroyAsObservable(this Component component) =>
            Gone(component) ? Rx.Return(Unit.Default).Wrap() : GetOrAdd<ObservableDestroyTrigger>(component.gameObject).OnDestroyAsObservable();

        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this UIBehaviour component) =>
            Gone(component) ? Rx.Empty<PointerEventData>().Wrap() : GetOrAdd<ObservablePointerEnterTrigger>(component.gameObject).OnPointerEnterAsObservable();
    }
}
