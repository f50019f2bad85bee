// Stand-in for UniRx's UnityEvent and uGUI extensions (OnClickAsObservable, OnValueChangedAsObservable) used by src/.
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        /// <summary>A listener a subscription; as in UniRx, a subscriber's exception reaches the invoker and leaves it subscribed.</summary>
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent) => new ListenerObservable<Unit>(observer =>
        {
            UnityAction call = () => observer.OnNext(Unit.Default);
            unityEvent.AddListener(call);
            return Disposable.Create(() => unityEvent.RemoveListener(call));
        });

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent) =>
            Rx.FromEvent<UnityAction<T>, T>(h => x => h(x), unityEvent.AddListener, unityEvent.RemoveListener).Wrap();
    }

    internal sealed class ListenerObservable<T> : IObservable<T>
    {
        private readonly System.Func<System.IObserver<T>, System.IDisposable> _subscribe;

        public ListenerObservable(System.Func<System.IObserver<T>, System.IDisposable> subscribe)
        {
            _subscribe = subscribe;
        }

        public System.IDisposable Subscribe(System.IObserver<T> observer) => _subscribe(observer);
    }

    public static class UnityUIComponentExtensions
    {
        public static IObservable<Unit> OnClickAsObservable(this Button button) => button.onClick.AsObservable();

        /// <summary>The current isOn at subscription, then each change.</summary>
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle) =>
            Rx.Defer(() => Rx.StartWith(toggle.onValueChanged.AsObservable(), toggle.isOn)).Wrap();

        /// <summary>The current value at subscription, then each change.</summary>
        public static IObservable<float> OnValueChangedAsObservable(this Slider slider) =>
            Rx.Defer(() => Rx.StartWith(slider.onValueChanged.AsObservable(), slider.value)).Wrap();
    }
}
