/*
 * Tracks hover for one object. Pointer enter starts a real-time timer that Update advances each
 * frame, and once it reaches HoverDelay the enter stream fires once. Leave, called on pointer exit
 * or on disable, stops the timer and fires exit only if enter had fired. The streams are created
 * lazily through Stream and completed when the object is destroyed.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galdelio.Assets.Code.Unity.Extensions.RX
{
    /// <summary>
    /// Fires enter once the pointer has rested on the object for HoverDelay seconds of real time
    /// (so it works while the game is paused), and exit when that pointer leaves or the object is
    /// disabled. A pointer that leaves sooner fires nothing.
    /// </summary>
    public class ObservableLongHoverTrigger : ObservableTriggerBase, IPointerEnterHandler, IPointerExitHandler
    {
        public float HoverDelay = 0.5f;

        private Subject<PointerEventData> _onLongHoverEnter;
        private Subject<PointerEventData> _onLongHoverExit;
        private PointerEventData _eventData;
        private bool _hovering;
        private bool _entered;
        private float _hoverTime;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _eventData = eventData;
            _hovering = true;
            // Resetting here restarts the delay when the pointer leaves and re-enters before it
            // elapsed.
            _hoverTime = 0f;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _eventData = eventData;
            Leave();
        }

        private void Update()
        {
            if (!_hovering || _entered)
            {
                return;
            }

            // Unscaled time keeps counting while timeScale is zero; for example, HoverDelay 0.5 at
            // 60 frames per second fires at around the thirtieth frame.
            _hoverTime += Time.unscaledDeltaTime;
            if (_hoverTime >= HoverDelay)
            {
                _entered = true;
                // Subjects stay null until someone asks for a stream, so with no subscribers
                // firing is skipped.
                if (_onLongHoverEnter != null) _onLongHoverEnter.OnNext(_eventData);
            }
        }

        private void OnDisable()
        {
            Leave();
        }

        private void Leave()
        {
            _hovering = false;
            if (!_entered)
            {
                return;
            }

            _entered = false;
            if (_onLongHoverExit != null) _onLongHoverExit.OnNext(_eventData);
        }

        public IObservable<PointerEventData> OnLongHoverEnterAsObservable()
        {
            return Stream(ref _onLongHoverEnter);
        }

        public IObservable<PointerEventData> OnLongHoverExitAsObservable()
        {
            return Stream(ref _onLongHoverExit);
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            return ObservableTriggerExtensions.OnDestroyAsObservable(this);
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            Complete(_onLongHoverEnter);
            Complete(_onLongHoverExit);
        }
    }
}
